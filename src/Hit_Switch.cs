/*
 * Switch that counts the colliders inside its trigger box. The first entry shows the on sprite and
 * sends Activate to trigger, and the exit of the last collider shows the off sprite and sends
 * Deactivate.
 */
using UnityEngine;

public class Hit_Switch : MonoBehaviour {
	public bool isActivated = false;
	public GameObject trigger;

	private BoxCollider bCollider;
	/// <summary>
	/// Number of colliders currently inside; any value at or below zero is treated as empty.
	/// </summary>
	public int numColliders;

	private void Start() {
		if(gameObject.GetComponent<BoxCollider>() == null) {
			gameObject.AddComponent<BoxCollider>();
		}
		
		bCollider = gameObject.GetComponent<BoxCollider>();
		
		bCollider.isTrigger = true;
		// Together with the center below, the box spans local z from 0 to -200 and is 45 by 45
		// across.
		bCollider.size = new Vector3(45, 45, 200);
		bCollider.center = new Vector3(0, 0, -100);

		transform.Find("HitSwitchOff").gameObject.SetActive(true);
		transform.Find("HitSwitchOn").gameObject.SetActive(false);

	}
	
	private void OnTriggerEnter(Collider other) {
		if (numColliders <= 0) {
			isActivated = true;
			
			transform.Find("HitSwitchOff").gameObject.SetActive(false);
			transform.Find("HitSwitchOn").gameObject.SetActive(true);
			
			trigger.SendMessage("Activate");
		
			numColliders = 1;
		}
		else {
			numColliders++;
		}
	}

	private void OnTriggerExit(Collider other) {
		// An exit at a count of one or less resets the count to zero, so extra exit calls cannot
		// drive it negative.
		if (numColliders <= 1) {
			isActivated = false;
			
			transform.Find("HitSwitchOff").gameObject.SetActive(true);
			transform.Find("HitSwitchOn").gameObject.SetActive(false);
			
			trigger.SendMessage("Deactivate");
		
			numColliders = 0;
		}
		else {
			numColliders--;
		}
	}
}
