/*
 * Opens and closes the costume equip confirmation panel. While the panel is open, item selection
 * and pause-menu switching are blocked and controller focus sits on the No button. HideConfirm
 * lifts both locks and gives focus back to this button.
 */
using UnityEngine;

public class Equip_Button : MonoBehaviour {
    // Public members
    public GameObject confirmPanel;
    public ControllerSelection noButtonSelection;
    private ControllerSelection sel;

    // Initialize
    public void Awake()
    {
        sel = GetComponent<ControllerSelection>();
    }

    // Button behaviours
    public void HideConfirm ()
    {
        ControllerSelectionManager.instance.Deselect();
        NGUITools.SetActive(confirmPanel, false);
        Items_Section.selectionAllowed = true;
        Pause_Menu.switchingAllowed = true;
        ControllerSelectionManager.instance.Select(sel, Input.GetMouseButtonUp(0));
    }
	
	public void OnClick ()
	{
        // Show alert panel if costume is not equipped
        if (GM.SG.SelectedCostumeList["Niko"] != Costumes_Section.selectedCostume)
        {
            ControllerSelectionManager.instance.Deselect();
            GM.SM.PlayEffectOnceAllowOverlap("UI_Click", false, 1.0f);
            NGUITools.SetActive(confirmPanel, true);
            Items_Section.selectionAllowed = false;
            Pause_Menu.switchingAllowed = false;
            ControllerSelectionManager.instance.Select(noButtonSelection, Input.GetMouseButtonUp(0));
        }
	}
}
