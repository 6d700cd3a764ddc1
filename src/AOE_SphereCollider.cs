using UnityEngine;

/// <summary>
/// Forwards trigger hits from the child sphere to the AOE_Behavior above it.
/// </summary>
public class AOE_SphereCollider : MonoBehaviour {

	// Messy and could be changed.
	void OnTriggerEnter(Collider other){
		// Send message to all parent
		SendMessageUpwards("AoeHitTarget", other);
	}
}
