/*
 * Confirms equipping: it stores the costume chosen in Costumes_Section as Niko's selection, closes
 * the confirm panel and sends OnClick to the "Restart Button" object.
 */
using UnityEngine;

public class EquipYes_Button : MonoBehaviour {
    // Public members
	public Equip_Button equipButton;
	
	public void OnClick ()
	{
        GM.SM.PlayEffectOnceAllowOverlap("UI_Click", false, 1.0f);
        
        GM.SG.SelectedCostumeList["Niko"] = Costumes_Section.selectedCostume;
        equipButton.HideConfirm();
        
        // Reload the scene
        GameObject.Find("Restart Button").SendMessage("OnClick");
	}
}
