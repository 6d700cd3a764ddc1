/*
 * Moves this bubble, at start, under the root of the first Water-layer collider within one unit.
 * Its sprite is hidden on Freeze messages and shown again on UnFreeze.
 */
using UnityEngine;

public class LavaBubble_Behavior : MonoBehaviour {

	private static LayerMask waterMask;

	private exSprite bubbleSprite;

	private void Awake() {
		waterMask = 1 << LayerMask.NameToLayer("Water");
	}

	private void Start () {
		bubbleSprite = GetComponent<exSprite>();

		Collider[] overlaps = Physics.OverlapSphere(transform.position, 1f, waterMask);

		if (overlaps.Length > 0) {

			// Parenting to that root makes the bubble move with the water object.
			transform.parent = overlaps[0].transform.root;
		}
	}
	
	private void Freeze() {
		bubbleSprite.enabled = false;
	}

	private void UnFreeze() {
		bubbleSprite.enabled = true;
	}
}
