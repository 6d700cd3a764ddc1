/*
 * Quit button that opens a confirm panel, and also handles the main menu's Back key and wakes
 * controller selection. Back opens the confirm only when no confirm, options or settings panel is
 * open. HideConfirm closes the panel and puts focus back on this button; the No button calls it.
 */
using UnityEngine;

public class MainMenu_Quit : MonoBehaviour 
{
    public GameObject confirmPanel;
    
    public GameObject optionsPanel;
    
    public ControllerSelection noButtonSelection;
    
    ControllerSelection sel;
    
    public void Awake()
    {
        sel = GetComponent<ControllerSelection>();   
    }

    void Update()
    {
        if (Input.GetButtonDown("Menu") ||
			Input.GetButtonDown("Back"))
        {
            // Each panel flag is checked so that Back first closes the innermost open panel
            // instead of starting a quit.
            if (!confirmPanel.activeSelf && 
                !MainMenu_Options.optionsPanelActive &&
                !MainMenu_Options_Settings.settingsPanelActive)
            {
                SendMessage("OnClick");
            }
        }
        // With a controller, the first stick or Action input turns controller selection on.
        if (Input_Manager.controllerPresent && !ControllerSelectionManager.instance.enabled &&
            (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0 || Input.GetButtonDown("Action")))
        {
            // Arrow-based selection is switched on together with the manager, so the stick moves
            // focus from then on.
            ControllerSelectionManager.arrowBasedSelection = true;
            ControllerSelectionManager.instance.enabled = true;
        }
    }

    public void OnClick()
    {
        // Focus is cleared before the panel appears, then set on the No button, so confirming by
        // controller starts on not quitting.
        ControllerSelectionManager.instance.Deselect();
        
        GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
    
        NGUITools.SetActive(confirmPanel, true);
        
        ControllerSelectionManager.instance.Select(noButtonSelection, Input.GetMouseButtonUp(0));
    }
    
    public void HideConfirm()
    {
        ControllerSelectionManager.instance.Deselect();
        
        // The panel is hidden before focus is restored.
        NGUITools.SetActive(confirmPanel, false);
        
        ControllerSelectionManager.instance.Select(sel, Input.GetMouseButtonUp(0));        
    }
}
