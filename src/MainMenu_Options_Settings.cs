/*
 * Opens and closes the settings sub-panel from its button and closes it on Menu or Back. The
 * static settingsPanelActive is read by the options and quit scripts so they ignore Back while
 * settings is open. In Awake the controller entry point moves two links down, and this relies on
 * sel.inside and its down links being set in the scene.
 */
using UnityEngine;

public class MainMenu_Options_Settings : MonoBehaviour 
{
    public GameObject menuPanel;
    public GameObject settingsPanel;
    
    public static bool settingsPanelActive = false;

    private ControllerSelection sel;

    void Awake()
    {   
        // Statics outlive the object, so the flag is reset each time this script wakes.
        settingsPanelActive = false;
		
		sel = GetComponent<ControllerSelection>();
		
		sel.inside = sel.inside.down.down; // skip 'reset player data' button
    }

    void Update()
    {
        if (Input.GetButtonDown("Menu") ||
			Input.GetButtonDown("Back"))
        {
            if (settingsPanelActive)
            {               
                // Set before toggling, so the options script's LateUpdate uses up this same press
                // instead of closing options too.
                MainMenu_Options.inputOverride = true;
                
                SendMessage("OnClick");
            }
        }
    }
        
    void OnClick()
    {
        if (settingsPanelActive)
        {
            settingsPanelActive = false;
            
            // On close, focus returns to this button. On open, it moves to the adjusted inside
            // selection.
            ControllerSelectionManager.instance.Select(sel, Input.GetMouseButtonUp(0));

            NGUITools.SetActive(settingsPanel, false);
        }
        else 
        {    
            settingsPanelActive = true;     
        
            NGUITools.SetActive(settingsPanel, true);
            
            ControllerSelectionManager.instance.Select(sel.inside, Input.GetMouseButtonUp(0));
        }
    }

    void OnControllerBackedTo()
    {
        OnClick();
    }
}
