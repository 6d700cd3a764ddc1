using UnityEngine;

public class Quit_Button : MonoBehaviour {

	// Public members
	public Pause_Button pauseBtn;
	
	/// <summary>
	/// Unpauses first because pausing set Time.timeScale to 0, and the main menu would otherwise
	/// load frozen.
	/// </summary>
	public void OnClick() {
		// Unpausing
		pauseBtn.OnClick();
		
		// Destroy leftover character & items
		Character_Selector.selectedCharacter.DeactivateCharacter();
		
		// Go back to the main menu
		GM.LoadLevel("main_menu");
	}
}
