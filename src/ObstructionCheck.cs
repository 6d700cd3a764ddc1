/*
 * Reports whether any collider other than its parent stayed in its trigger during the last physics
 * step. OnTriggerStay sets a flag, and FixedUpdate moves it into obstructed and clears it.
 */
using UnityEngine;

public class ObstructionCheck : MonoBehaviour {

	private bool obstructed;
	private bool triggered;
	
	private void FixedUpdate () {
	
		// FixedUpdate runs before the trigger callbacks of a step, so obstructed holds the
		// previous step's result.
		obstructed = triggered;
		triggered = false;
	}

	private void OnTriggerStay(Collider other) {
		if (transform.parent == other.transform) {
			return;
		}
		triggered = true;
	}

	public bool IsBlockDetected () {
		return obstructed;
	}
}
