/*
 * Ivy trap that withers and regrows on counted requests. Wither moves it 850 units along z, makes
 * the root collider a trigger and clears its layer. Grow runs as a coroutine and undoes this only
 * when the last wither request is released and the child ObstructionCheck reports nothing
 * blocking. While grown, colliders staying in the trigger get SpikesDie. TriggerRoutine makes the
 * collider solid again 0.2 seconds after regrowth if no new wither has arrived.
 */
using UnityEngine;
using System.Collections;

public class Ivy_Behavior : MonoBehaviour {

	private exSpriteAnimation spriteAnimation;
	private BoxCollider myCollider;
	private ObstructionCheck check;
	
	private Vector3 grownPos;
	private Vector3 witheredPos;

	/// <summary>
	/// Number of outstanding wither requests. Only the change from 0 to 1 withers the ivy, and only
	/// the return to 0 can regrow it.
	/// </summary>
	private int witherCount;

	private AudioClip shrinkSnd;
	private AudioClip growSnd;

	private void Awake () {
		spriteAnimation = GetComponent<exSpriteAnimation> ();
		// The collider belongs to the root object, not necessarily to this one.
		myCollider = transform.root.gameObject.GetComponent<BoxCollider> ();
		myCollider.isTrigger = false;

		check = GetComponentInChildren<ObstructionCheck> ();


		shrinkSnd = Resources.Load<AudioClip> ("Effects/Ivy_Shrink");
		growSnd = Resources.Load<AudioClip> ("Effects/Ivy_Grow");
	}

	private void Start() {
		grownPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		witheredPos = new Vector3(transform.position.x, 
		                          transform.position.y, 
		                          transform.position.z + 850f);
	}

	public void Wither () {
		witherCount++;

		if (witherCount == 1) {
			myCollider.isTrigger = true;
			gameObject.layer = 0;
			spriteAnimation.Play ("IvyShrink");
			GM.SM.PlayEffectOnce(shrinkSnd, false, true, 1);
			transform.position = witheredPos;
		}
	}

	public IEnumerator Grow () {
		witherCount--;

		if (witherCount == 0) {
			// Counting the pending grow as a request means a Wither during the wait raises the
			// count to 2 instead of withering again. The count then ends at 1, so the ivy stays
			// withered.
			witherCount++;

			while (check.IsBlockDetected()) {
				yield return new WaitForSeconds(0.01f);
			}

			witherCount--;

			if (witherCount <= 0) {
				spriteAnimation.Play ("IvyGrow");
				GM.SM.PlayEffectOnce(growSnd, false, true, 1);
				transform.position = grownPos;
				gameObject.layer = LayerMask.NameToLayer ("Trap");
				StartCoroutine (TriggerRoutine ());
			}
		}

		// Clamps the count when Grow is called more often than Wither.
		if (witherCount < 0) {
			witherCount = 0;
		}
	}

	/// <summary>
	/// If disabled while withered, the ivy snaps back to grownPos. OnEnable then clears the count,
	/// restores the Trap layer and starts re-solidifying the collider.
	/// </summary>
	public void OnDisable () {
		if (witherCount > 0) {
			spriteAnimation.Stop();
			spriteAnimation.SetDefaultSprite();
			transform.position = grownPos;
		}
	}

	public void OnEnable () {
		if (witherCount > 0) {
			witherCount = 0;
			gameObject.layer = LayerMask.NameToLayer ("Trap");
			StartCoroutine(TriggerRoutine());
		}
	}

	private IEnumerator TriggerRoutine () {
	
		yield return new WaitForSeconds(0.2f);
		if (witherCount <= 0) {
			myCollider.isTrigger = false;
		}

	}

	public void OnTriggerStay (Collider other) {
		// No kill happens while the ivy is withered or while the obstruction check sees something
		// blocking.
		if ((witherCount > 0) || check.IsBlockDetected()) {
			return;
		}

		other.SendMessage ("SpikesDie", SendMessageOptions.DontRequireReceiver);
	}

}
