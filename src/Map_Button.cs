using UnityEngine;

/***
 * Map Button is a button that brings you out to the zone.
 * (or level select scene if there is none)
 * */
public class Map_Button : MonoBehaviour {
  public Pause_Button pauseBtn;

  public void Update() {
    // The Zoom button acts as a shortcut only while the pause menu allows section switching.
    if (Pause_Menu.switchingAllowed && Input.GetButtonDown("Zoom")) {
      OnClick();
    }
  }

  public void OnClick() {
    // Closes the pause menu and deactivates the character before the scene load.
    pauseBtn.OnClick();
    Character_Selector.selectedCharacter.DeactivateCharacter();
    if (Scene_Manager.selectedZone == null) {
      GM.LoadLevel("gogapoe_map");
	    } else if (Scene_Manager.selectedZone.id == "Village" && Scene_Manager.selectedLevel.id == "Village") {
      GM.LoadLevel("gogapoe_map");
    } else {
      GM.LoadSGLevel(Scene_Manager.selectedZone);
    }
  }
}
