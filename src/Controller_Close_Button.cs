/*
 * Maps the Zoom button to controller navigation on the map's challenges panel. While the panel is
 * shown and not switching, a press asks the selection manager to go back if it is on; otherwise it
 * switches the manager on in arrow-based mode. A mouse click on this button turns the manager off.
 */
using UnityEngine;

public class Controller_Close_Button : MonoBehaviour {

    MapChallengePanel challengesPanel;

    private void Awake()
    {
        challengesPanel = GameObject.Find("Challenges_Panel").GetComponent<MapChallengePanel>();
    }

	private void Update () {

        // Click Detection
        if (Input.GetButtonDown("Zoom") && !challengesPanel.Switching && !challengesPanel.Hidden)
        {
            if (ControllerSelectionManager.instance.enabled)
            {
                ControllerSelectionManager.instance.goBack = true;
            }
            else
            {
                ControllerSelectionManager.arrowBasedSelection = true;
                ControllerSelectionManager.instance.enabled = true;
            }
        }
	}

    private void OnClick()
    {
        ControllerSelectionManager.instance.enabled = false;
    }
}
