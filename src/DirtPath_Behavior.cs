/*
 * Hides this dirt path at start when something on the trap mask overlaps its collider center. Any
 * hit outside the Wall layer hides it at once, while a Wall-layer hit hides it only if that
 * object's name contains "wall" or "cliff".
 */
using UnityEngine;

public class DirtPath_Behavior : MonoBehaviour {

	private int wallLayer;

	public LayerMask trapMask;

	private void Awake() {
		wallLayer = LayerMask.NameToLayer("Wall");
	}

	private void Start () {
	
		// The one-unit sphere is centred on the box collider's center, so the collider must be a
		// BoxCollider for this cast.
		Collider[] overlaps = Physics.OverlapSphere(transform.position + ((BoxCollider)collider).center, 1f, trapMask);

		if (overlaps.Length > 0) {

			foreach (Collider overlap in overlaps) {
				if (overlap.gameObject.layer == wallLayer) {
					if ((overlap.gameObject.name.Contains("wall")) || 
					    (overlap.gameObject.name.Contains("cliff"))) {
						gameObject.SetActive(false);
					}
				} else {
					gameObject.SetActive(false);
					break;
				}
				
			}

		}

	}

}
