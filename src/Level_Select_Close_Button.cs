/*
 * Closes its parent window: a mouse release turns off controller selection, and any other click
 * sets goBack.
 */
using UnityEngine;

public class Level_Select_Close_Button : MonoBehaviour {

	private void OnClick () {
		if (Input.GetMouseButtonUp(0)) {
			ControllerSelectionManager.instance.enabled = false;
		} else {
			// Closing by controller, goBack window
			ControllerSelectionManager.instance.goBack = true;
		}
		
		transform.parent.gameObject.SetActive(false);
	}
}
