/*
 * Plate or hit switch that sends Activate to every target while something counts as standing on
 * it, and Deactivate after release, with an optional countdown. Each FixedUpdate reads the
 * isStoodOn flag set by OnTriggerStay or by a manual activation. It swaps the on and off sprites
 * with a sound on each change, then clears the flag for the next step. With timer above zero,
 * release starts a tick loop and a hand that sweeps back, and targets are deactivated only when
 * timeRemaining reaches zero. Stepping back on stops the ticking and refills the time.
 */
using UnityEngine;

public class Pressure_Plate : ManualActivated_Behavior {

	/// <summary>
	/// Channel for the tick loop, passed to both PlayEffectLoop and StopEffectLoop.
	/// </summary>
	private const int EFFECTS_CHANNEL = 2;

	public GameObject[] targets;
	/// <summary>
	/// Seconds the plate stays active after release; 0 deactivates it on the first step with
	/// nothing on it.
	/// </summary>
	public float timer = 0f;
	public Animation timerAnimation;
	public Transform timerHand;
	public GameObject ppOff;
	public GameObject ppOn;
	public bool isActivated = false;

	private bool isStoodOn;
	private bool isHitSwitch;
	
	private float timeRemaining;

	private AudioClip tickSound;
	private AudioClip onDownSound;
	private AudioClip offUpSound;

	private int obstructionCheckLayer;

	private void Awake() {
		obstructionCheckLayer = LayerMask.NameToLayer("Dig_ObstructionCheck");
	}

	void Start () {
		// Objects named HitSwitch use the energy-gem sounds instead of the plate sounds.
		isHitSwitch = name.StartsWith("HitSwitch");

		tickSound = Resources.Load<AudioClip>("Effects/Tick1");
		if (isHitSwitch) {
			onDownSound = Resources.Load<AudioClip>("Effects/EnergyGem_On");
			offUpSound = Resources.Load<AudioClip>("Effects/EnergyGem_Off");
		} else {
			onDownSound = Resources.Load<AudioClip>("Effects/PressurePlate_Down");
			offUpSound = Resources.Load<AudioClip>("Effects/PressurePlate_Up");
		}

		ppOff.SetActive(true);
		ppOn.SetActive(false);
	}

	void OnTriggerStay (Collider other) {

		// A charge in its power-active state, anything on the Dig_ObstructionCheck layer and
		// anything tagged PlayerAbility do not press the plate.
		Charge_Behavior charge = other.GetComponent<Charge_Behavior>();
		if ((charge != null) && (charge.stateMachine.state == Player_Movement.STATE_POWER_ACTIVE)) {
			return;
		}

		if (other.gameObject.layer == obstructionCheckLayer) {
			return;
		}

		if (other.CompareTag("PlayerAbility")) {
			return;
		}

		isStoodOn = true;
	}

	void FixedUpdate () {

		if (manualActivation) {
			// Passing the stored collider through OnTriggerStay applies the same filters to manual
			// activations.
			OnTriggerStay(manualActivationOther);
		}

		if (isStoodOn) {

			if (ppOff.activeSelf) {
				ppOff.SetActive(false);
				ppOn.SetActive(true);
				GM.SM.PlayEffectOnce(onDownSound, false, true, 1);

				if (timeRemaining > 0) {
					GM.SM.StopEffectLoop(EFFECTS_CHANNEL);
				}
			}

			// Standing keeps timeRemaining full, so the countdown only begins after release.
			timeRemaining = timer;
			if (timeRemaining > 0) {
				timerHand.rotation = Quaternion.identity;
			}
			if (!isActivated) {
				ActivateTrigger ();
			}
		} else {

			if (ppOn.activeSelf) {
				ppOff.SetActive(true);
				ppOn.SetActive(false);

				GM.SM.PlayEffectOnce(offUpSound, false, true, 1);

				if (timeRemaining > 0) {
					GM.SM.PlayEffectLoop(tickSound, EFFECTS_CHANNEL);
				}
			}
		
			if (timeRemaining > 0) {
				timeRemaining -= Time.deltaTime ;
				// The hand angle is the remaining fraction times 360; with timer 4 and 1 second
				// left it is 90 degrees.
				timerHand.localEulerAngles = Vector3.forward * Mathf.Clamp(timeRemaining / timer, 0, 1) * 360;
			
			}
			// With timer 0, timeRemaining stays 0, so this deactivates on the first step after
			// release.
			if ((timeRemaining <= 0) && (isActivated)) {
				DeactivateTrigger();
			}
		}

		isStoodOn = false;
	}

	private void ActivateTrigger () {
		isActivated = true;
		foreach (GameObject target in targets) {
			target.SendMessage ("Activate");
		}

		// The timer bubble plays forward on activation, and DeactivateTrigger hides it by playing
		// it backward from its end.
		if (timer > 0) {
			timerAnimation["TimerBubbleOut"].speed = 1;
			timerAnimation.Play();
			timerHand.rotation = Quaternion.identity;
		}
	}

	private void DeactivateTrigger () {
		isActivated = false;
		foreach (GameObject target in targets) {
			target.SendMessage ("Deactivate");
		}

		if (timer > 0) {
			timerAnimation["TimerBubbleOut"].time = timerAnimation["TimerBubbleOut"].length;
			timerAnimation["TimerBubbleOut"].speed = -1;
			timerAnimation.Play();

			GM.SM.StopEffectLoop(EFFECTS_CHANNEL);
		}
	}
}
