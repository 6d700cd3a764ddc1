/*
 * Opens and closes the options panel from its button, and lets Menu or Back close it. The open
 * state is the static optionsPanelActive, which other menu scripts read. inputOverride works with
 * the settings script: when Back closes settings, that script sets the flag, and the same press is
 * then used up here instead of also closing options.
 */
using UnityEngine;

public class MainMenu_Options : MonoBehaviour 
{
    public GameObject optionsPanel;
    
    public static bool optionsPanelActive = false;

    private ControllerSelection sel;

    public static bool inputOverride = false;

    void Awake()
    {
        // Statics outlive the object, so the flag is reset each time this script wakes.
        optionsPanelActive = false;
        
		sel = GetComponent<ControllerSelection>();
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the settings script has already closed
    /// itself and set inputOverride by the time this check runs.
    /// </summary>
    void LateUpdate()
    {
        if (Input.GetButtonDown("Menu") ||
			Input.GetButtonDown("Back"))
        {
            if (optionsPanelActive && 
                !MainMenu_Options_Settings.settingsPanelActive)
            {
                // Uses up the override once, so the next Back press closes options normally.
                if (inputOverride)
                {
                    inputOverride = false;
                }
                else
                {
                    SendMessage("OnClick");
                }
            }
        }
    }
    
    void OnClick()
    {
        if (optionsPanelActive)
        {
            optionsPanelActive = false;

            // On close, controller focus returns to this button. On open, it moves to the
            // selection linked as sel.inside.
            ControllerSelectionManager.instance.Select(sel, Input.GetMouseButtonUp(0));
            
            NGUITools.SetActive(optionsPanel, false);
        }
        else 
        {    
            optionsPanelActive = true;     
        
            NGUITools.SetActive(optionsPanel, true);
            
            ControllerSelectionManager.instance.Select(sel.inside, Input.GetMouseButtonUp(0));
        }
    }

    /// <summary>
    /// Backing out with a controller toggles the panel the same way a click does.
    /// </summary>
    void OnControllerBackedTo()
    {
        OnClick();
    }
}
