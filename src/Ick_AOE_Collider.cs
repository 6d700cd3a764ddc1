using UnityEngine;
using System.Collections;

/// <summary>
/// Tracks players inside the sonar field and reports entry, exit and clearing to the parent.
/// </summary>
public class Ick_AOE_Collider : MonoBehaviour
{
	private bool triggered;
	private int numTriggers;

	private ArrayList others;

	// Use this for initialization
	void Start ()
	{
		others = new ArrayList();
	}

	void FixedUpdate ()
	{
		// OnTriggerStay sets triggered again every physics step; if no step sets it while targets
		// are counted, everything is treated as gone and cleared.
		if (!triggered && numTriggers > 0)
		{
			SendMessageUpwards("AoeCleared");
			numTriggers = 0;
            others.Clear();
		} else
		{
			// must stay triggered to keep the effect on
			triggered = false;
		}
	}

	protected void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			SendMessageUpwards("AoeHitTarget",other);
            // Stored so the parent can unblock every target when it dies.
            others.Add(other.GetComponent<Player_Movement>());
			numTriggers++;
			triggered = true;
		}
	}

	protected void OnTriggerStay(Collider other) {
		if (other.CompareTag("Player")) {
			triggered = true;
		}
	}

	protected void OnTriggerExit(Collider other) {
		// A target already dropped by a clear is not counted out again.
		if (other.CompareTag("Player") && others.Contains(other.GetComponent<Player_Movement>())) {
            others.Remove(other.GetComponent<Player_Movement>());
            SendMessageUpwards("AoeClearedTarget",other);
            // The flag goes down on the last exit so the next FixedUpdate does not report a clear
            // again.
            if (--numTriggers == 0) {
                triggered = false;
            }
		}
	}

	public ArrayList GetTargets() {
		return others;
	}
}
