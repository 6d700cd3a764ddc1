using UnityEngine;

public class Costumes_Section : Items_Section {
    // Members
    public static string selectedCostume = "normal";
    public UILabel equipLabel;
    public ControllerSelection equipButtonSelection;

    // Initialization
    public override void OnEnable()
    {
        // Do nothing as to not refresh and mess with
        // what selected item is to be compared to to equip
    }

    public override void SelectItemButton(Item_Button itemButton, bool resetPos)
    {
        if (!selectionAllowed) return;
        base.SelectItemButton(itemButton, resetPos);
        // A costume id has the form "<name>_outfit", so the part before the first underscore is
        // the costume name that gets stored.
        selectedCostume = itemButton.item.id.Split('_')[0];
        // Backing out of the equip button returns the controller to the costume that is now
        // selected.
        equipButtonSelection.back = itemButton.GetComponent<ControllerSelection>();

        if (selectedCostume == GM.SG.SelectedCostumeList["Niko"])
        {
            equipLabel.text = GM.L.Get("ui_already_equipped");
        }
        else
        {
            equipLabel.text = GM.L.Get("ui_equip");
        }
    }
}
