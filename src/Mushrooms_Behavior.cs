/*
 * Mushroom that fills an attached pit while grown. At start it links the Pit_Behavior whose
 * Water-layer collider overlaps its center. Grow and Wither run as coroutines and keep a request
 * count, so only the first Grow fills the pit and only the last Wither empties it, each with a
 * random delay of up to 0.2 seconds. While grown it plays a bounce for a moving player or a
 * patrolling character inside it.
 */
using UnityEngine;
using System.Collections;

public class Mushrooms_Behavior : MonoBehaviour {

	/// <summary>
	/// Static and reassigned in every Awake. It selects the Water layer, which Pit_Behavior gives
	/// to an empty pit.
	/// </summary>
	private static LayerMask trapMask;
	
	private Pit_Behavior attachedPit;
	private exSpriteAnimation spriteAnimation;
	private Animation bounceAnimation;
	private int activated = 0;
	private Character touchingCharacter;

	private AudioClip growSnd;
	private AudioClip shrinkSnd;

	public void Awake () {
		trapMask = 1 << LayerMask.NameToLayer("Water");
	}
	
	public void Start () {
		spriteAnimation = GetComponent<exSpriteAnimation> ();
		bounceAnimation = GetComponent<Animation> ();

		Collider[] pitColliders = Physics.OverlapSphere (transform.position + ((BoxCollider)collider).center, 1f, trapMask);

		if (pitColliders.Length > 0) {
			attachedPit = pitColliders[0].GetComponent<Pit_Behavior>();
		}

		growSnd = Resources.Load<AudioClip>("Effects/Mushroom_Grow");
		shrinkSnd = Resources.Load<AudioClip>("Effects/Mushroom_Shrink");
	}

	public IEnumerator Grow () {
		activated++;

		if (activated == 1) {
			GM.SM.PlayEffectOnce(growSnd, false, true, 1);
			yield return new WaitForSeconds(Random.Range(0, 0.2f));
			// A Wither during the delay has already emptied the pit.
			if (activated == 0) yield break;

			spriteAnimation.Play ("MushroomGrow");
			attachedPit.Fill();
		}

	}

	public IEnumerator Wither () {
		activated--;

		if (activated == 0) {
			GM.SM.PlayEffectOnce(shrinkSnd, false, true, 1);
			// The pit empties before the delay, so anything on it falls at once while the shrink
			// animation waits.
			attachedPit.Empty();
			yield return new WaitForSeconds(Random.Range(0, 0.2f));

			spriteAnimation.Play ("MushroomShrink");
		}

		// Clamping keeps extra Withers from leaving a negative count, which would stop the next
		// Grow from reaching 1.
		if (activated < 0) {
			activated = 0;
		}
	}

	public void OnDisable () {
		// Disabling while grown empties the pit at once and resets the count, without sounds.
		if ((activated > 0) && (attachedPit != null)) {
			spriteAnimation.Stop();
			spriteAnimation.SetDefaultSprite();
			attachedPit.Empty();
			activated = 0;
		}
	}

	public void OnTriggerStay (Collider other) {
		if ((activated > 0) && (!bounceAnimation.isPlaying)) {
			touchingCharacter = other.GetComponent<Character>();
			if ((touchingCharacter != null) && ((touchingCharacter.state == Player_Movement.STATE_MOVING) || (touchingCharacter.state == Growdi_Behavior.STATE_PATROL))) {
				bounceAnimation.Play();
			}
		}
	}

}
