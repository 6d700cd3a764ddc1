/*
 * Builds and runs one pause-menu grid of item buttons for the item types it holds. InitItems
 * creates a button for each owned item of those types, three per row, and wires controller links
 * between the buttons and back to the section's tab. It also selects a first button.
 * SelectItemButton highlights a button, shows its name and description, and scrolls the grid to
 * keep that row in view.
 */
using UnityEngine;
using System.Collections.Generic;

public class Items_Section : MonoBehaviour {
    // Static members
    public static bool selectionAllowed = true;
    /// <summary>
    /// Awake clears this flag, so a flag raised before a section first wakes is dropped.
    /// </summary>
    public static bool forceRefresh = false;
    // Counts the refreshes asked for, so each section rebuilds once for every change however many
    // sections share the flag.
    private static int refreshCount = 0;
    /// <summary>
    /// The refreshCount value at this section's last build; a mismatch in OnEnable triggers a
    /// rebuild.
    /// </summary>
    private int builtAtRefresh;

    // Defaults
    private static Vector3 dragPanelOrig;
    /// <summary>
    /// Top-left button position. Each column adds 160.5 to x and each row subtracts 168.4 from y,
    /// so grid cell (2,1) sits at (158.5, 10.1, -5).
    /// </summary>
    private static Vector3 firstItemPosition = new Vector3(-162.5f, 178.5f, -5.0f); // NGUI coords
    private static Vector3 itemPositionOffset = new Vector3(160.5f, 168.4f, 0.0f);

    // Colors
    private static Color SELECTED_CONTAINER_COLOR = new Color(0.12156863f, 0.7529412f, 0.8f);
    private static Color UNSELECTED_CONTAINER_COLOR = new Color(0.6784314f, 0.61960787f, 0.5254902f);

	// Member declaration
    private Vector3 itemsDragPanelPrevPos;
    [HideInInspector]
	public Item_Button currentItemButton;
    private List<ControllerSelection> buttons;
	public List<string> itemTypes; // An item section holds one or more item types
	public GameObject itemsDragPanel;
	public GameObject itemButtonPrefab;
	public UILabel itemNameLabel;
	public UILabel itemDescriptionLabel;
    public UIDraggablePanel itemDescriptionPanel;
    private bool isCostumesSection;
    private ControllerSelection tabSelection;

    public void Awake()
    {
        forceRefresh = false;
        // Only itemTypes[0] decides costumes mode, and an empty list throws here. The mode picks
        // Tab4 over Tab3, the equipped outfit as first selection, and the Equip button as the
        // inside target.
        isCostumesSection = itemTypes[0] == "outfit";
        if (isCostumesSection)
            tabSelection = GameObject.Find("Tab4").GetComponent<ControllerSelection>();
        else
            tabSelection = GameObject.Find("Tab3").GetComponent<ControllerSelection>();
		// dragPanelOrig is static, so the last section to wake sets the origin every section
		// springs back to.
		dragPanelOrig = itemsDragPanel.transform.localPosition;
        itemsDragPanelPrevPos = dragPanelOrig;
        InitItems();
    }

    public void Update()
    {
        // When the panel has moved since last frame and the controller is on this section's
        // selected button, the highlight graphic is repositioned to follow the scroll.
        if (itemsDragPanelPrevPos != itemsDragPanel.transform.position &&
            ControllerSelectionManager.instance.currentSelection != null &&
            currentItemButton != null &&
            currentItemButton.gameObject == ControllerSelectionManager.instance.currentSelection.gameObject)
        {
            ControllerSelectionManager.instance.UpdateSelectionGraphicPosition();
        }
        itemsDragPanelPrevPos = itemsDragPanel.transform.position;
    }
	
	public virtual void OnEnable()
	{
		// Set from outside to rebuild the grid when the section is shown again, for example after
		// items change; the first section shown turns the flag into a count for the others.
		if (forceRefresh) refreshCount++;
		// Example: two sections are built at count 0 and forceRefresh is raised. The first one
		// enabled bumps the count to 1, rebuilds and clears the flag. The second one then sees 1 ≠
		// 0 and rebuilds without incrementing again.
		if (builtAtRefresh != refreshCount)
		{
			// Destroy takes effect at the end of the frame, so old and new buttons coexist until
			// then.
			foreach (Item_Button itemButton in itemsDragPanel.GetComponentsInChildren<Item_Button>())
			{
				Destroy(itemButton.gameObject);
			}
			InitItems();
            forceRefresh = false;
		}
	}

    private void InitItems()
    {
        int x = 0;
        int y = 0;
        Vector3 pos = firstItemPosition;

        buttons = new List<ControllerSelection>();
        // Marks this build as current, so OnEnable skips rebuilding until the count moves again.
        builtAtRefresh = refreshCount;

        itemNameLabel.text = string.Empty;
        itemDescriptionLabel.text = string.Empty;

        foreach (var kv in GM.SG.ItemList)
        {
            SGItem sg_item = kv.Value;
            // Only owned items (quantity above zero) of this section's types are shown, and never
            // the "stars" item.
            if (itemTypes.Contains(sg_item.type) && sg_item.quantity > 0 && sg_item.id != "stars")
            {
                // In costumes mode, the first selection is the button whose id is the equipped
                // costume plus "_outfit". Otherwise it is the first grid cell.
                if (isCostumesSection)
                    AddItem(sg_item, pos, GM.SG.SelectedCostumeList["Niko"] + "_outfit" == sg_item.id, x, y);
                else
                    AddItem(sg_item, pos, x == 0 && y == 0, x, y);

				// Row-major layout: after the third column x wraps to 0 and y grows, so the fifth
				// item lands at x=1, y=1.
				x++;
				if (x > 2) { x = 0; y++; }
				pos = firstItemPosition;
				pos.x += itemPositionOffset.x * x;
				pos.y -= itemPositionOffset.y * y;
			}
		}

        ControllerSelection buttonSelection, itemDescriptionSelection = null;
        if (isCostumesSection)
            itemDescriptionSelection = GameObject.Find("EquipButton").GetComponent<ControllerSelection>();
        else
            itemDescriptionSelection = itemDescriptionPanel.GetComponent<ControllerSelection>();

        // Links follow list index in rows of three. The i%3 checks stop left/right from wrapping
        // between rows, and up/down step by three. With 5 buttons, index 4 gets left 3 and up 1
        // but no right or down.
        for (int i = 0; i < buttons.Count; i++)
        {
            buttonSelection = buttons[i];
            if (i - 1 >= 0 && i % 3 != 0)
                buttonSelection.left = buttons[i - 1];
            if (i + 1 < buttons.Count && i % 3 != 2)
                buttonSelection.right = buttons[i + 1];
            if (i - 3 >= 0)
                buttonSelection.up = buttons[i - 3];
            if (i + 3 < buttons.Count)
                buttonSelection.down = buttons[i + 3];
            if (itemDescriptionSelection != null)
                buttonSelection.inside = itemDescriptionSelection;
        }

        // Reset drag panel position
		SpringPanel.Begin(itemsDragPanel, dragPanelOrig, 100f);
    }

    /// <summary>
    /// A first button also becomes the tab's inside target, so entering the grid from the tab lands
    /// on it. Every button's back leads to the tab, and first-column buttons lead there on left
    /// too.
    /// </summary>
    private void AddItem(SGItem sg_item, Vector3 pos, bool first, int gridX, int gridY)
    {
        // Instantiate new item button from prefab
        GameObject new_button = NGUITools.AddChild(itemsDragPanel, itemButtonPrefab);
        new_button.name = itemButtonPrefab.name;
        new_button.transform.localPosition = pos;

        // Fill in button dat
        ControllerSelection sel = new_button.GetComponent<ControllerSelection>();
        Item_Button item_button = new_button.GetComponent<Item_Button>();
        item_button.itemsSection = this;
        item_button.Init(sg_item);
        item_button.gridX = gridX;
        item_button.gridY = gridY;
        if (first)
        {
            SelectItemButton(item_button, false);
            tabSelection.inside = sel;
        }

        sel.back = tabSelection;
        if (gridX == 0) sel.left = tabSelection;

        buttons.Add(new_button.GetComponent<ControllerSelection>());
    }
	
	// Sets the item button container to a Selected state, sets the description, resets panel position
	public virtual void SelectItemButton(Item_Button itemButton, bool resetPos)
    {
        // Do not select anything while costumes are being equipped
        if (!selectionAllowed) return;

        // Set container graphics
        if (currentItemButton != null) currentItemButton.container.color = UNSELECTED_CONTAINER_COLOR;
        currentItemButton = itemButton;
        currentItemButton.container.color = SELECTED_CONTAINER_COLOR;

        // Set item name and description
		itemNameLabel.text = currentItemButton.item.name;
		itemDescriptionLabel.text = currentItemButton.item.description;

		// Reset panel position if asked
        if (resetPos)
        {
            itemDescriptionPanel.ResetPosition();

            // offset is 168.4 per row below the first row (negative) and diff is how far the panel
            // is scrolled. A row above the view springs to the top; a row more than 3.1 rows down
            // springs to fourth place. Example: gridY 5 with diff 0 gives 842 > 522, so the panel
            // springs up 336.8.
            float offset = itemButton.transform.localPosition.y - firstItemPosition.y;
            float diff = itemsDragPanel.transform.localPosition.y - dragPanelOrig.y;
            if (-offset < diff - itemPositionOffset.y * 0.1f)
                SpringPanel.Begin(itemsDragPanel, dragPanelOrig + Vector3.up * itemPositionOffset.y * itemButton.gridY, 5.0f);
            else if (-offset > diff + itemPositionOffset.y * 3.1f)
                SpringPanel.Begin(itemsDragPanel, dragPanelOrig + Vector3.up * itemPositionOffset.y * (itemButton.gridY - 3.0f), 5.0f);
        }
	}
}
