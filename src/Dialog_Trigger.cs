/*
 * Shows one dialog when a player enters the trigger. Entry only sets a flag, and Update calls
 * Trigger on the next unpaused frame. Trigger shows the last listed dialog whose prerequisites
 * pass, at most once per object.
 */
using UnityEngine;

public class Dialog_Trigger : MonoBehaviour {

	public string[] dialogNames;
	public bool delayedTrigger;

	private Dialog[] dialogs;
	private bool alreadyTriggered = false;

	public void Start() {
		dialogs = new Dialog[dialogNames.Length];

		for (int d=0; d<dialogNames.Length; d++) {

			dialogs[d] = new Dialog(dialogNames[d]);

		}

	}
	
	// Update is called once per frame
	public void Update () {
		if (delayedTrigger && (!GM.paused)) {
			delayedTrigger = false;
			Trigger();
		}
	}
	
	public void OnTriggerEnter(Collider other) {

		if (other.tag != "Player") {
			return;
		}

		delayedTrigger = true;

	}

	public void Trigger() {
		if (alreadyTriggered) {
			return;
		}
		// Scanning from the end makes later entries in dialogNames win. If none pass,
		// alreadyTriggered stays false, so the next player entry tries again.
		for (int i = dialogs.Length - 1; i >= 0; i--) {
			if (GM.SG.CheckPrereqs(dialogs[i].prereqs)) {
				DialogPanel.instance.Show(dialogs[i], true);
				alreadyTriggered = true;
				break;
			}
		}
	}


}
