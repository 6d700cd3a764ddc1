using UnityEngine;

public class Restart_Button : MonoBehaviour {

	// Public members
	public Pause_Button pauseBtn;
	
	public void Update() {
		// Check for restart button
		if (Pause_Menu.switchingAllowed && Input.GetButtonDown("MenuRestart"))
		{
			// Blocked while Pause_Menu.switchingAllowed is false, which holds while the equip
			// confirm panel is open.
			OnClick();
		}
	}
	
	/// <summary>
	/// Unpauses before reloading so the level does not restart at time scale 0 with the pause UI
	/// state left set.
	/// </summary>
	public void OnClick() {
		// Unpausing
		pauseBtn.OnClick();
		
		// Destroy leftover character & items
		Character_Selector.selectedCharacter.DeactivateCharacter();
		
		// Reload the scene
		GM.LoadSGLevel(Scene_Manager.selectedLevel);
	}
}
