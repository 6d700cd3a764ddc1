/*
 * Pit that is a non-trigger collider on the Water layer when empty and a trigger on the default
 * layer when filled. While filled, it tracks players, blocks and enemies inside it. Emptying
 * restores the pit, sends FallDie to players and enemies and Fall to blocks in that list, then
 * clears the list. Pits whose name ends in "Overlapping" lose their collider at start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pit_Behavior : MonoBehaviour {
	
	private static int waterLayer;

	public bool isFilled;
	
	private BoxCollider myCollider;

	private List<Collider> collidersStandingOnMe;

	public void Awake() {
		waterLayer = LayerMask.NameToLayer("Water");

		collidersStandingOnMe = new List<Collider>(2);

		myCollider = GetComponent<BoxCollider>();

		// An Overlapping pit keeps its layer and has no collider, so it never records anything
		// standing on it.
		if (!name.EndsWith("Overlapping")) {
			gameObject.layer = waterLayer;
		} else {
			Destroy(myCollider);
		}

		tag = "Pit";


	}
	
	public void Fill () {
		
		if (isFilled) {
			return;
		}
		
		// Only a trigger reports OnTriggerEnter, so the list fills only while the pit is filled.
		myCollider.isTrigger = true;
		gameObject.layer = 0;
		isFilled = true;
		
	}
	
	public void Empty () {
		
		if (!isFilled) {
			return;
		}
	
		gameObject.layer = waterLayer;
		myCollider.isTrigger = false;


		SendFall();
		
		isFilled = false;
	}

	private void SendFall() {

		for (int i = 0; i < collidersStandingOnMe.Count; i++) {
			if (collidersStandingOnMe[i].CompareTag("Player")) {
				// A disabled player collider gets no FallDie, while enemies and blocks are
				// messaged whether or not their colliders are enabled.
				if (collidersStandingOnMe[i].enabled) {
					collidersStandingOnMe[i].SendMessage("FallDie");
				}
			} else if (collidersStandingOnMe[i].CompareTag("Enemy")) {
				collidersStandingOnMe[i].SendMessage("FallDie");
			} else if (collidersStandingOnMe[i].CompareTag("Block")) {
				collidersStandingOnMe[i].SendMessage("Fall");
			}
		}

		collidersStandingOnMe.Clear();
	}

	public void OnTriggerEnter(Collider other) {

		if ((other.CompareTag("Player")) || (other.CompareTag("Block")) || (other.CompareTag("Enemy"))) {
			collidersStandingOnMe.Add(other);
		}

	}

	public void OnTriggerExit(Collider other) {
		if ((other.CompareTag("Player")) || (other.CompareTag("Block")) || (other.CompareTag("Enemy"))) {
			collidersStandingOnMe.Remove(other);
		}
	}
}
