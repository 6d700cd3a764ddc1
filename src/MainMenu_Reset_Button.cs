/*
 * Shows and hides the reset-data confirm panel. While the panel is up, click forwarding on the
 * options panel's UIForwardEvents is off, so clicks there are not passed on. Hiding the panel
 * turns forwarding back on and puts focus back on this button.
 */
using UnityEngine;

public class MainMenu_Reset_Button : MonoBehaviour 
{
    public GameObject confirmPanel;
    
    public UIForwardEvents optionsPanelUIForward;
    
    public ControllerSelection noButtonSelection;
    
    ControllerSelection sel;
	
    public void Awake()
    {
        sel = GetComponent<ControllerSelection>();
    }
    
    public void HideConfirm()
    {
        ControllerSelectionManager.instance.Deselect();
		
        NGUITools.SetActive(confirmPanel, false);
        
        // Forwarding is turned on again before focus is restored, which reverses the step taken in
        // OnClick.
        optionsPanelUIForward.onClick = true;
        
        ControllerSelectionManager.instance.Select(sel, Input.GetMouseButtonUp(0));
    }
    
    public void OnClick()
    {
        ControllerSelectionManager.instance.Deselect();
		
        GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
        NGUITools.SetActive(confirmPanel, true);
		
        optionsPanelUIForward.onClick = false;
        
        // Focus goes to the No button, so confirming by controller starts on not resetting.
        ControllerSelectionManager.instance.Select(noButtonSelection, Input.GetMouseButtonUp(0));
    }
}
