/*
 * Limits the pause menu until the event "dialog_altusStage0" has fired. Awake hides the listed UI,
 * focuses the play button, cuts its up and left links and disables the pause menu. The first
 * OnTriggerEnter undoes all of that. Either way the component destroys itself, so the change
 * happens only once.
 */
using UnityEngine;

public class Village_Altus_PauseMenu : MonoBehaviour {
	
	public ControllerSelectionManager controllerManager;
	public ControllerSelection uiTab2;
	public ControllerSelection uiPlayButton;
	public ControllerSelection uiPlayButtonUpLeft;
	public Pause_Menu pauseMenu;
	
	public GameObject[] uiDisableList;
	
	public void Awake () {
		
		if(GM.SG.CheckEventTriggered("dialog_altusStage0")) {
			// Once the event has fired, only this component is removed and the menu stays as it
			// is.
			Destroy(this);
		}
		else {
			for(int i=0; i<uiDisableList.Length; i++) {
				uiDisableList[i].SetActive(false);
			}
				
			controllerManager.currentSelection = uiPlayButton;
			
			// The up link is saved so OnTriggerEnter can restore it.
			uiPlayButtonUpLeft = uiPlayButton.up;
			uiPlayButton.up = null;
			uiPlayButton.left = null;
		
			pauseMenu.enabled = false;
		}
	}
	
	
	public void OnTriggerEnter() {
		for(int i=0; i<uiDisableList.Length; i++) {
			uiDisableList[i].SetActive(true);
		}
		
		controllerManager.currentSelection = uiTab2;
		// Awake is called again so the manager takes the new selection.
		controllerManager.Awake();
		uiPlayButton.up = uiPlayButtonUpLeft;
		// Both links are restored to the saved up link.
		uiPlayButton.left = uiPlayButtonUpLeft;
		
		pauseMenu.enabled = true;
		
		Destroy(this);
	}
}
