/*
 * Runs one character's area ability as a toggle: each call to Action either starts the effect or,
 * if the character is already in the sonar state, ends it through DeactivateAction. Starting it
 * affects every collider found by an overlap sphere, then turns on a child trigger sphere whose
 * OnTriggerEnter reports later arrivals to AoeHitTarget. Every affected collider is recorded so
 * that RemoveAoe can reverse the effect on deactivation. The activating flag blocks further input
 * while activationTime or deactivationTime runs. Sounds and some special cases are chosen by the
 * GameObject's name.
 */
using UnityEngine;
using System.Collections;

public class AOE_Behavior : MonoBehaviour {

	private GameObject area_Of_Effect;
	private GameObject aoeFX;
	private GameObject groundFX;
	
	public AoeType Aoe;
	public float aoeRadius = 100f;
	
	public GameObject aoeEffectPrefab;
	public GameObject optionalGroundEffect;
	
	public float activationTime;
	public float deactivationTime;
	
	private	Player_Movement stateMachine;
	private Animate_Character animationScript;
	
	private	Collider[] objectsInRange;
	/// <summary>
	/// Holds every collider that ApplyAoe has touched, from the first sweep and from later trigger
	/// hits, so DeactivateAction can undo each one and then clear the list.
	/// </summary>
	private System.Collections.ArrayList objectsInRangeArray;
	
	private SphereCollider AoeCollider;
	
	public enum AoeType { freeze, time, stun, grow, skull}
	
	private bool costume;

	/// <summary>
	/// Stays true from the start of an activation or deactivation until its wait ends; Action plays
	/// the error sound while it is set, and DeactivateAction does nothing.
	/// </summary>
	private bool activating;
	/// <summary>
	/// Set only when a freeze hits water or lava; Biff plays its unfreeze sound only if this is
	/// true.
	/// </summary>
	private bool freezeHit;
	
	// Audio
	private AudioClip activateSnd;
	private AudioClip[] pootFartSnds;
	private AudioClip deactivateSnd;
	
	
	void Start () {		
		// Costume characters are told apart by a root name starting with "Niko"; their actions are
		// not reported to Challenge_Manager.
		costume = transform.root.name.StartsWith("Niko");		
		stateMachine = transform.root.GetComponent<Player_Movement>();
		animationScript = transform.root.FindChild("SpriteAnimationObject").GetComponent<Animate_Character>();
		
		objectsInRangeArray = new System.Collections.ArrayList();
		
		AoeCollider = gameObject.GetComponentInChildren<SphereCollider>();
		
		// Without a child sphere collider, Start returns here and no sounds are loaded.
		if (AoeCollider == null) {
 	        print(name + ": ERROR! Should be an AOE_SphereCollider game object child!");
			return;
		}
 	   	
		//Now turn off the collider
		AoeCollider.enabled = false;
		// Uses the same radius as the OverlapSphere sweep in Action, so the trigger picks up only
		// objects that enter after the first sweep.
		AoeCollider.radius = aoeRadius;
		AoeCollider.isTrigger = true;
		
		// Names not listed here keep activateSnd and deactivateSnd null; the play calls for
		// activateSnd and the default deactivation branch check for null.
		switch(gameObject.name) {
		case "Biff":
			activateSnd = Resources.Load<AudioClip>("Effects/Biff_Freeze");
			deactivateSnd = Resources.Load<AudioClip>("Effects/Biff_Unfreeze");
			break;
		case "Pip":
			activateSnd = Resources.Load<AudioClip>("Effects/Pip_Freeze");
			deactivateSnd = Resources.Load<AudioClip>("Effects/Pip_Unfreeze");
			break;
		case "Eek":
			activateSnd = Resources.Load<AudioClip>("Effects/Eek_Sonar");
			break;
		case "WATTson":
			activateSnd = Resources.Load<AudioClip>("Effects/Wattson_Electrocute");
			break;
		case "Poot":  // Wall Stag
			pootFartSnds = new AudioClip[3]{
				Resources.Load<AudioClip>("Effects/Poot_Fart_1"),
				Resources.Load<AudioClip>("Effects/Poot_Fart_2"),
				Resources.Load<AudioClip>("Effects/Poot_Fart_3")
			};
			break;
		case "Hucklebaum":
			activateSnd = Resources.Load<AudioClip>("Effects/Hucklebaum_Burp");
			break;
		case "HeartrootCostumePower":
			activateSnd = Resources.Load<AudioClip>("Effects/Hucklebaum_Costume");
			break;
		case "SkullCostumePower":
			activateSnd = Resources.Load<AudioClip>("Effects/Skull_Power");
			break;
		}
	}
	
	private IEnumerator Action() {
		if (activating) {			
			// Play error sound
			stateMachine.PlayUINo();
			yield break;
		}
	
		// A disabled action in the sonar state is a second press, so it ends the effect; in any
		// other disabled state the press is rejected.
		if (stateMachine.IsCharacterActionDisabled()) {
			if (stateMachine.State == GM.playerState.sonar) {
				yield return StartCoroutine(DeactivateAction());
			} else {
				// Play error sound
				stateMachine.PlayUINo();
				yield break;
			}
		} else if (stateMachine.StartPlayerAction()) {
			activating = true;
			freezeHit = false;
			
			if(aoeEffectPrefab)
			{
				aoeFX = Instantiate(aoeEffectPrefab, AoeCollider.transform.position, Quaternion.identity) as GameObject;
				// Hacky? Hacky.
				aoeFX.renderer.material.renderQueue = 4000;
				foreach(Renderer r in aoeFX.GetComponentsInChildren<Renderer>()) {
					r.material.renderQueue = 4000;
				}
			}
			
			// First Time Apply
			objectsInRange = Physics.OverlapSphere(transform.position, aoeRadius);
			// First sweep: everything already inside the radius is affected at once; anything that
			// enters later is handled by AoeHitTarget.
			for (int i = 0; i < objectsInRange.Length; ++i) {
				ApplyAoe(objectsInRange[i]);
				objectsInRangeArray.Add(objectsInRange[i]);
			}		
			
			animationScript.ActivateAoE();
			if(gameObject.name == "Biff" || gameObject.name == "Pip")
				Flash_Effect.Flash();
			
			// Random.Range with ints excludes the upper bound, so the index is 0, 1 or 2, matching
			// the three clips.
			if(gameObject.name == "Poot") {
				// Poot dose a random fart.
				GM.SM.PlayEffectOnce(pootFartSnds[Random.Range(0, 3)], false, true, 1);
			} else if(activateSnd != null) {
				GM.SM.PlayEffectOnce(activateSnd, false, true, 1);
			}
			
			if(optionalGroundEffect)
			{
				groundFX = Instantiate(optionalGroundEffect, AoeCollider.transform.position, Quaternion.identity) as GameObject;
				// Keeps the spawned x and y and sets z to ground height plus a quarter of the grid
				// size.
				groundFX.transform.position = new Vector3(groundFX.transform.position.x, groundFX.transform.position.y, GM.groundHeight + GM.yAxisGridSize*.25f);
			}
			// The trigger is switched on only after the first sweep, so it catches only colliders
			// that enter from now on.
			AoeCollider.enabled = true;
			
			// Skull abilities and costume characters report nothing.
			if(!costume && Challenge_Manager.instance != null) {
				switch(Aoe) {
					case AoeType.freeze:
					case AoeType.time:
						Challenge_Manager.instance.ActionUsed("mora");
						break;
					case AoeType.grow:
						Challenge_Manager.instance.ActionUsed("natura");
						break;
					case AoeType.stun:
						Challenge_Manager.instance.ActionUsed("attono");
						break;
				}
			}
			
			// Input stays blocked for activationTime; the effect itself stays on until
			// DeactivateAction runs.
			yield return new WaitForSeconds(activationTime);
			activating = false;
		} else {
			yield return StartCoroutine(DeactivateAction());
		}
	}
	
	public IEnumerator DeactivateAction() {
		// Runs only in the sonar state and when no activation or deactivation is in progress;
		// otherwise the coroutine ends without doing anything.
		if (stateMachine.State == GM.playerState.sonar && !activating) {
			activating = true;
			AoeCollider.enabled = false;
			//Remove from all objects (and particles)
			for (int i = 0; i < objectsInRangeArray.Count; ++i) {
				Collider affectedTarget = (Collider)objectsInRangeArray[i];
				// Recorded colliders may have been destroyed since they were hit, so null entries
				// are skipped.
				if (affectedTarget != null) {
					RemoveAoe(affectedTarget);
				}
			}
			objectsInRangeArray.Clear();
			
			switch (gameObject.name) {
			case "Biff":
				Flash_Effect.Flash();
				if(freezeHit)
					GM.SM.PlayEffectOnce(deactivateSnd, false, true, 1);
				break;
			case "Pip":
				Flash_Effect.Flash();
				GM.SM.PlayEffectOnce(deactivateSnd, false, true, 1);
				break;
			default:
				if(deactivateSnd != null)
				{
					GM.SM.PlayEffectOnce(deactivateSnd, false, true, 1);
				}
				break;
			}
			
			// The ground effect fades out over 4 seconds and then destroys itself.
			if(optionalGroundEffect)
			{
				groundFX.GetComponent<AOE_Ground_Animation>().StartFadeOut(4f);
			}
			
			if(aoeFX)
				aoeFX.GetComponent<ParticleSystem>().Stop();
			
			// Player control is released before the wait, but the activating lock holds until
			// deactivationTime has passed.
			stateMachine.StopPlayerAction();
			yield return new WaitForSeconds(deactivationTime);
			
			//After wait, we are able to select a new ability after the old is deactivated
			activating = false;
		}
		yield break;
	}
	
	/// <summary>
	/// Sends an effect message chosen by ability type and the target's tag; targets with other tags
	/// get nothing.
	/// </summary>
	private void ApplyAoe(Collider target) {
			switch(Aoe) {
			case AoeType.freeze:
				if(target.CompareTag("Water") || target.CompareTag("Lava")) {
					freezeHit = true;
					target.SendMessage("FreezeAll", false);
				}
				else if(target.CompareTag("Enemy")) {
					target.SendMessage("Freeze", false);
					Achievements.UnlockAchievement("ach_chill");
				}
				break;
			
			// Sends the same messages as freeze but with true as the argument, and does not set
			// freezeHit.
			case AoeType.time:
				if(target.CompareTag("Water") || target.CompareTag("Lava")) {
					target.SendMessage("FreezeAll", true);
				}
				else if(target.CompareTag("Enemy")) {
					target.SendMessage("Freeze", true);
				}
				break;
			
			case AoeType.stun:
				if (target.CompareTag("Enemy")) {
					target.SendMessage("Stun");
				}
				else if(target.CompareTag("Crystal")) {
					target.SendMessage("Shatter");
				}
				break;
			
			case AoeType.grow:
				switch(target.tag) {
					case "Mushrooms":
						target.SendMessage("Grow");
						break;
					case "Ivy":
						target.SendMessage("Wither");
						break;
					case "Enemy":
						target.SendMessage("Choke");
						if(gameObject.name == "Poot") {
							Achievements.UnlockAchievement("ach_bustin");
						}
						break;
				}
				break;
			case AoeType.skull:
				if(target.CompareTag("Enemy")) {
					target.SendMessage("Die");
				}
				break;
			default:
				break;
		}
	}
	
	private void RemoveAoe(Collider target) {
		// Inactive objects are skipped, so no message goes to a disabled target.
		if(!target.gameObject.activeSelf)
			return;
		
		switch(Aoe) {
		// Only water and lava get UnFreezeAll; enemies frozen by ApplyAoe get no message here.
		case AoeType.freeze:
			if(target.CompareTag("Water") || target.CompareTag("Lava")) {
				target.SendMessage("UnFreezeAll");		
				Player_Movement.performLateUpdateOverlapCheck = true;
			}
			break;
		
		case AoeType.time:
			if(target.CompareTag("Water") || target.CompareTag("Lava")) {
				target.SendMessage("UnFreezeAll");	
				Player_Movement.performLateUpdateOverlapCheck = true;
			}
			break;
		
		case AoeType.stun:
			if (target.CompareTag("Enemy")) {
				target.SendMessage("UnStun");
			}
			break;
		
		// Reverses the grow effect: mushrooms wither, ivy regrows and enemies get ClearAir.
		case AoeType.grow:
			switch(target.tag) {
				case "Mushrooms":
					target.SendMessage("Wither");
					Player_Movement.performLateUpdateOverlapCheck = true;
					break;
				case "Ivy":
					target.SendMessage("Grow");
					break;
				case "Enemy":
					target.SendMessage("ClearAir");
					break;
				}
			break;	
		default:
			break;
		}
	}
	
	/// <summary>
	/// Reached through SendMessageUpwards from AOE_SphereCollider.OnTriggerEnter on the child
	/// trigger.
	/// </summary>
	private void AoeHitTarget(Collider other)
	{
		ApplyAoe(other);
		objectsInRangeArray.Add(other);
	}
}
