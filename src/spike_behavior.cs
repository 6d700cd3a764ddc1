/*
 * Raises and lowers a spike trap through Activate and Deactivate, counting presses against
 * activatesRequired. By default the spikes switch once enough presses are held at once and switch
 * back when the count drops below it. With multiPlateToggle, each press that brings the count to a
 * multiple of activatesRequired flips them. Calls that change nothing shake the spikes instead.
 * Raising waits until the ObstructionCheck child sees no block. The root collider then acts as a
 * trigger for 0.2 s and sends SpikesDie to whatever is inside. Lowered spikes sit two grid units
 * deeper in z.
 */
using UnityEngine;
using System.Collections;

public class Spike_Behavior : MonoBehaviour
{
	public bool multiPlateToggle;
	
	public bool upByDefault = true;
	public int activatesRequired = 1;
	private bool isActive;
	private int numActivates;
	private bool areSpikesUp;

	private exSpriteAnimation spriteAnimation;
	private ParticleSystem dustParticles;
	private BoxCollider theCollider;

	private Vector3 upDepthPosition;
	private Vector3 downDepthPosition;
	
	private ObstructionCheck check;
	
	private AudioClip shakeSnd;
	private AudioClip retractSnd;
	private AudioClip outSnd;

	// Use this for initialization
	void Start ()
	{
		spriteAnimation = GetComponent<exSpriteAnimation>();
		dustParticles = GetComponentInChildren<ParticleSystem>();
		// The collider belongs to the root object, not to this one, and starts solid.
		theCollider = transform.root.gameObject.GetComponent<BoxCollider>();
		theCollider.isTrigger = false;
		check = GetComponentInChildren<ObstructionCheck>();
		
		upDepthPosition = transform.position;
		downDepthPosition = transform.position;
		// Lowered spikes are moved two grid sizes further in z.
		downDepthPosition.z += GM.yAxisGridSize * 2;
		
		if (upByDefault)
		{
			areSpikesUp = true;
		}
		else
		{
			// Passing false skips the retract sound and the wait, so traps that start down are
			// placed at once.
			StartCoroutine(SpikesDown(false));
		}
		
		shakeSnd = Resources.Load("Effects/Spikes_Shake") as AudioClip;
		retractSnd = Resources.Load("Effects/Spikes_Retract") as AudioClip;
		outSnd = Resources.Load("Effects/Spikes_Out") as AudioClip;
	}
	
	public void Activate()
	{
		numActivates++;
		if (multiPlateToggle)
		{
			// For example, with activatesRequired 3, presses bringing the count to 3 and 6 flip
			// the spikes, and the others shake them.
			if (numActivates % activatesRequired == 0)
			{
				isActive = !isActive;
				StartCoroutine(ToggleSpikes());
			}
			else
			{
				ShakeSpikes();
			}
		}
		else
		{
			if (!isActive)
			{
				// For example, with activatesRequired 2, the first press shakes and the second
				// switches. Deactivate switches back once the count falls to 1.
				if (numActivates >= activatesRequired)
				{
					isActive = true;
					StartCoroutine(ToggleSpikes());
				}
				else
				{
					ShakeSpikes();
				}
			}
		}
	}

	public void Deactivate()
	{
		numActivates--;
		if (multiPlateToggle)
		{
			// Only a press flips them; a release shakes them.
			ShakeSpikes();
		}
		else
		{
			if (isActive)
			{
				if (numActivates < activatesRequired)
				{
					isActive = false;
					StartCoroutine(ToggleSpikes());
				}
				else
				{
					ShakeSpikes();
				}
			}
		}
	}
	
	IEnumerator ToggleSpikes()
	{
		// The active state is the opposite of the default. With upByDefault true, activating
		// lowers the spikes and deactivating raises them.
		if ((isActive == upByDefault) && areSpikesUp)
		{
			StartCoroutine(SpikesDown());
		}
		else
		{
			// Polls every 0.01 s until no block is detected, so spikes never rise into a block.
			while (check.IsBlockDetected())
			{
				yield return new WaitForSeconds(0.01f);
			}
			
			// The state is checked again after the wait, so a change made while waiting cancels
			// the raise.
			if ((isActive != upByDefault) && !areSpikesUp)
			{
				SpikesUp();
			}
		}
	}
	void ShakeSpikes()
	{
		GM.SM.PlayEffectOnce(shakeSnd, false, true, 1f);
		if (areSpikesUp)
		{
			spriteAnimation.Play("SpikesOutShake");
		}
		else
		{
			spriteAnimation.Play("SpikesInShake");
		}
		
		dustParticles.Play();
	}
	
	IEnumerator TriggerRoutine()
	{
		// Objects already overlapping the spikes as they rise get SpikesDie through OnTriggerEnter
		// during this 0.2 s window.
		theCollider.isTrigger = true;
		yield return new WaitForSeconds(0.2f);
		theCollider.isTrigger = false;
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (!theCollider.isTrigger)
			return;
		
		// Objects without a SpikesDie handler are ignored.
		other.SendMessage("SpikesDie", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SpikesUp()
	{
		areSpikesUp = true;
		theCollider.enabled = true;
		
		spriteAnimation.Play("SpikesEject");
		
		dustParticles.Play();
		GM.SM.PlayEffectOnce(outSnd, false, true, 1f);
		
		transform.position = upDepthPosition;
		
		StartCoroutine(TriggerRoutine());
	}
	
	public IEnumerator SpikesDown(bool normal = true)
	{
		areSpikesUp = false;
		// The collider is disabled while the spikes are down, so nothing collides with them.
		theCollider.enabled = false;
		
		spriteAnimation.Play("SpikesRetract");
		
		dustParticles.Play();
		if (normal)
		{
			GM.SM.PlayEffectOnce(retractSnd, false, true, 1f);
			
			// Waits for the retract animation to finish before changing depth.
			yield return new WaitForSeconds(spriteAnimation.GetAnimation("SpikesRetract").length);
		}
		
		// If SpikesUp ran during the wait, the raised spikes are not pushed back down.
		if (!areSpikesUp)
		{
			transform.position = downDepthPosition;
		}
	}
}
