using UnityEngine;

public class Item_Button : MonoBehaviour {
	// Member declaration
    [HideInInspector]
    public Items_Section itemsSection;
    [HideInInspector]
	public SGItem item;
	public UISprite icon;
	public UILabel quantity;
    public UISprite container;
    public int gridX;
    public int gridY;
	
	// Initialization (whenever an item is equipped, re-instantiate every item button)
	public void Init(SGItem sg_item)
	{	
		item = sg_item;
		icon.spriteName = item.icon;
		icon.MakePixelPerfect();
		
		if (sg_item.type == "outfit")
		{
			// Scale up costume icons
			icon.transform.localScale = icon.transform.localScale * 1.2f;
		}
		
		UpdateQuantity();
	}
	
	// Update the quantity amount to reflect changes
	private void UpdateQuantity()
	{
		// Shows a count only for stackable items or when more than one is held, so single items
		// have no number.
		if (item.quantity > 1 || item.max > 1)
            quantity.text = item.quantity.ToString();
        else
            quantity.text = string.Empty;
	}

    // Update quantity value when enable
    public void OnEnable()
    {
        // Hack to avoid executing before initialization
        if (item != null) UpdateQuantity();
    }
	
	// Clicking on an item button will display its item data in the description panel
	public void OnClick() {
        // Selecting a new item
        if (itemsSection.currentItemButton != this)
        {
            // Play click sound
            GM.SM.PlayEffectOnceAllowOverlap("UI_Click", false, 1.0f);
            itemsSection.SelectItemButton(this, true);
        }
    }
}
