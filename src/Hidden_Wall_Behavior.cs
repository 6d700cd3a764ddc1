/*
 * Fades the wall sprite out while a player is inside its trigger and fades it back in after they
 * leave.
 */
using UnityEngine;

public class Hidden_Wall_Behavior : MonoBehaviour {

	private exSprite wall;
	private Color col;

	private bool triggered;

	public void Awake () {
		wall = GetComponent<exSprite>();
		col = wall.color;
	}

	void Update () {

		if (triggered) {
			// Each frame moves alpha by deltaTime times 3, so a full fade takes about a third of a
			// second.
			if (wall.color.a > 0) {
				col = wall.color;
				col.a -= Time.deltaTime * 3;
				wall.color = col;
			}
		} else {
			if (wall.color.a < 1) {
				col = wall.color;
				col.a += Time.deltaTime * 3;
				wall.color = col;

			}

		}

	}


	void OnTriggerEnter(Collider other) {

		if (other.CompareTag("Player")) {
			triggered = true;
		}

	}

	void OnTriggerExit(Collider other) {

		if (other.CompareTag("Player")) {
			triggered = false;
		}

	}


}
