using UnityEngine;

/***
 * Attach to: Play button inside the pausemenu.
 * Clicking on this button will disable the pause menu, bringing you back to the game.
 * */
public class Play_Button : MonoBehaviour {
  public Pause_Button pauseBtn;

  public void Update() {
    // Menu resumes the game only while section switching is allowed.
    if (Pause_Menu.switchingAllowed && Input.GetButtonDown("Menu")) {
      OnClick();
    }
  }

  public void OnClick() {
    pauseBtn.OnClick();
  }
}
