using UnityEngine;

public class DirtPath_Behavior : MonoBehaviour {

	private int wallMask;

	public LayerMask trapMask;

	private void Awake() {
		wallMask = LayerMask.NameToLayer("Wall");
	}

	private void Start () {
	
		// Assumes this object has a BoxCollider; the cast throws otherwise.
		Collider[] cs = Physics.OverlapSphere(transform.position + ((BoxCollider)collider).center, 1f, trapMask);

		if (cs.Length > 0) {

			foreach (Collider c in cs) {
				// Wall-layer hits hide the path only when named wall or cliff; any other
				// trap-layer hit hides it at once.
				if (c.gameObject.layer == wallMask) {
					if ((c.gameObject.name.Contains("wall")) || 
					    (c.gameObject.name.Contains("cliff"))) {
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
