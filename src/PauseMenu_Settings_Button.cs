/*
 * Opens and closes the pause menu's settings panel. It moves controller selection into the panel
 * when opening and back to this button when closing, and disables the Play_Button while the panel
 * is open. Menu, Back or a controller back move all close an open panel.
 */
using UnityEngine;

/***
 * Attach to: The ? button in the pausemenu
 * Function: This button toggles the settings menu
 * */
public class PauseMenu_Settings_Button : MonoBehaviour {
  public GameObject settingsPanel;
  public GameObject playButton;
  public static bool settingsPanelActive = false;
  private ControllerSelection sel;
  
  void Awake() {
    settingsPanelActive = false;
    sel = GetComponent<ControllerSelection>();
    // The inside link from the inspector is moved two nodes down, so entering lands further into
    // the panel.
    sel.inside = sel.inside.down.down;
  }
  
  void Update() {
    if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Back")) {
      if (settingsPanelActive) {
        SendMessage("OnClick");
      }
    }
  }
  
  private void OnClick() {
    if(settingsPanelActive) {
      settingsPanelActive = false;
      // A mouse release counts as a click, so closing with the mouse hides the selection graphic.
      ControllerSelectionManager.instance.Select(sel, Input.GetMouseButtonUp(0));
      NGUITools.SetActive(settingsPanel, false);
      playButton.GetComponent<Play_Button>().enabled = true;
    }
    else {
      settingsPanelActive = true;
      playButton.GetComponent<Play_Button>().enabled = false;
      NGUITools.SetActive(settingsPanel, true);
      ControllerSelectionManager.instance.Select(sel.inside, Input.GetMouseButtonUp(0));
    }
  }

  /// <summary>
  /// Sent by ControllerSelectionManager after a back move, and toggles the panel again.
  /// </summary>
  private void OnControllerBackedTo() {
    OnClick();
  }
}
