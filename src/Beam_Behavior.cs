/*
 * Runs the beam action as a coroutine. When actions are disabled or a transition is already
 * running, it plays a refusal sound and stops. Otherwise the result of pm.StartPlayerAction
 * decides the path: starting plays the sound and animation, publishes the facing to
 * DarkShard_Behavior, waits the windup and fires Beam_Core, while failing to start leads to
 * DeactivateAction. The activating flag blocks overlapping calls.
 */
using UnityEngine;
using System.Collections;

public class Beam_Behavior : MonoBehaviour {
	/// <summary>
	/// Subtracted from activationTime, so the whole busy period equals activationTime. For example,
	/// 1.0 gives .3 s before firing and .7 s after.
	/// </summary>
	private const float barfWindupTime = .3f;
	public float activationTime;
	public float deactivationTime;

	Player_Movement pm;
	Animate_Character anim;
	Beam_Core beam;

	bool activating = false;
	
	AudioClip beamSnd;
	
	public void Awake () {
		pm = GetComponent<Player_Movement>();
		anim = GetComponentInChildren<Animate_Character>();
		beam = GetComponent<Beam_Core>();
		beamSnd = Resources.Load<AudioClip>("Effects/Prizzy_Beam");
	}

	public IEnumerator Action () {	  
		if (pm.IsCharacterActionDisabled() || activating) {
			pm.PlayUINo();
			yield break;
		}
		if (Input_Manager.useWaypoints) {
			if (Input.GetMouseButtonDown(0)) {
				// Used for changing mouse to a new direction when we're using waypoints
				pm.FaceDirection(Camera.main.ScreenToWorldPoint(Input.mousePosition) - pm.tr.position);
			}
		}
		
		if (pm.StartPlayerAction()) {
			activating = true;

			//Challenge Check
			if (Challenge_Manager.instance != null) {
				Challenge_Manager.instance.ActionUsed("vomo");
			}
				
			GM.SM.PlayEffectOnce(beamSnd, false, true, 1f);
			anim.ActivateBeam();
			GM.directions direction = anim.GetDirection();
			DarkShard_Behavior.beamDirection = direction;
			yield return new WaitForSeconds(barfWindupTime);
			beam.ActivateBeam(direction);
			yield return new WaitForSeconds(activationTime - barfWindupTime);
			activating = false;
		}
		else {
			// activating is known to be false here because of the check at the top, so
			// DeactivateAction does not return early.
			yield return StartCoroutine(DeactivateAction());
		}
	
	}

	IEnumerator DeactivateAction () {
		if (activating)
			yield break;
		
		activating = true;
		yield return StartCoroutine(beam.DeactivateBeam());
		// The wait starts after the beam's shrink has finished, and StopPlayerAction runs only
		// after it.
		yield return new WaitForSeconds(deactivationTime - .1f);
		pm.StopPlayerAction();
		activating = false;
	}
}
