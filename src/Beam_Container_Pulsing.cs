/*
 * Drives the beam container's scale with iTween. One tween is a paused x-scale ping-pong between 1
 * and 1.4 every .07 s, which Beam_Core resumes when firing. The other shrinks the width to zero
 * when the beam stops.
 */
using UnityEngine;

public class Beam_Container_Pulsing : MonoBehaviour {
	public void Awake () {
		StartPulsingPaused();
	}

	public void StartPulsingPaused () {
		transform.localScale = Vector3.one;
		iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.4f, 
			                                        "easeType", "easeInOutSine",
			                                        "time", .07f,
			                                        "loopType", "pingPong"));
		iTween.Pause(this.gameObject);
	}

	/// <summary>
	/// The return value equals the tween time, so the caller waits exactly as long as the shrink
	/// takes.
	/// </summary>
	public float StartShrinking () {
		iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0, "easeType", "easeInExpo", "time", .2f));
		return .2f;
	}
}
