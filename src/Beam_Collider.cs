/*
 * Relays trigger hits from the beam collider up to Beam_Core, skipping the owner's collider and
 * every trigger not tagged Enemy. It also relays iTween's scaling-done callback.
 */
using UnityEngine;

public class Beam_Collider : MonoBehaviour {
	public Collider parentCollider;

	public void OnTriggerEnter (Collider other) {
		if (other == parentCollider)
			return;
		if (other.isTrigger && !other.CompareTag("Enemy"))
			return;
		
		SendMessageUpwards("BeamTriggerEnter", other);
	}
	
	/// <summary>
	/// Named as the oncomplete target of the ScaleTo calls that Beam_Core runs on beamCollision.
	/// </summary>
	public void BeamColliderDoneScaling () {
		SendMessageUpwards("BeamDoneScaling");
	}
}
