using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Ick_Behavior : Enemy
{
	/*===-- External Inputs --===*/
    public GameObject aoeEffectPrefab;
    private GameObject aoeFX;

	/*===-- Local Variables--===*/

	private bool isActive;

	private int numTargets;
	
	//Audio
	private AudioClip sonarSnd;

    // Use this for initialization
	public override void Start ()
	{
		//Applies Enemy's Start() first
		base.Start();

        // Set up the default behavior
        ChangeState(STATE_START);

        // Set up audio for reading
        sonarSnd = Resources.Load("Effects/Ick_Sonar") as AudioClip;

        //Add to found so it only happens once. Mostly here because it was pissing
        // me off not seeing it pop-up in-level
        GM.SG.TriggerEvent("ick_found");
	}

	// Update is called once per frame
	void Update ()
	{
		switch (State)
		{
            case STATE_START:
                break;

            case STATE_STAND:
                break;

            case STATE_MARKED_FOR_DEATH:
                break;

            default:
                break;
        }
	}

    // Sent by the Ick's Field of Effect Collider
	private void AoeHitTarget(Collider other) {
        if (State == STATE_MARKED_FOR_DEATH)
            return;

        // Effect, sound and animation start only on the first target; later targets only raise the
        // count.
        if (!isActive)
        {
            spriteAnimation.Play("AOE_Down");
            GM.SM.PlayEffectOnce(sonarSnd, false, true);
            // The effect made on the first activation is played again rather than made anew.
            if (aoeFX != null) {
                aoeFX.GetComponent<ParticleSystem>().Play();
            } else if (aoeEffectPrefab) {

                aoeFX = Instantiate(aoeEffectPrefab, tr.position, tr.rotation) as GameObject;
                aoeFX.transform.parent = tr;
                //Ensures that particles are drawn over the player
                aoeFX.renderer.material.renderQueue = 4000;
            }
            isActive = true;
        }
        numTargets++;

        // Every target is blocked, including those entering while the field is already active.
        other.SendMessage("IckBlockAction",SendMessageOptions.DontRequireReceiver);
	}
	
    // Sent by the Ick's Field of Effect Collider
	private void AoeCleared() {
        if (State == STATE_MARKED_FOR_DEATH)
            return;

        // The collider drops its target list after this, so the targets are released first.
        UnblockAllTargets();
        numTargets = 0;
        spriteAnimation.Play("Idle_Front");
        if (aoeFX != null) {
            aoeFX.GetComponent<ParticleSystem>().Stop();
        }
        isActive = false;
    }

	private void AoeClearedTarget(Collider other) {
        if (State == STATE_MARKED_FOR_DEATH)
            return;
        
        // The effect ends only when the last counted target leaves.
        if (--numTargets == 0) {
            spriteAnimation.Play("Idle_Front");
            if (aoeFX != null) {
                aoeFX.GetComponent<ParticleSystem>().Stop();
            }
            isActive = false;
        }
        other.SendMessage("UnBlockAction", SendMessageOptions.DontRequireReceiver);
	}
	
	protected override void ProcessCollision(Collider other) {
		if (State == STATE_STUNNED || State == STATE_MIRROR || State == STATE_MARKED_FOR_DEATH) {
			return;
		}

		switch (other.tag) {
		case "Player":
            other.SendMessage("EnemyDie", SendMessageOptions.DontRequireReceiver);
            break;

		case "Enemy":		
			if (other.GetComponent<Enemy>().state == STATE_STUNNED) {
				ChangeState(STATE_STAND);
			}
			break;

		case "Block":
            //Here incase the regular block behavior gets changed
		    ChangeState(STATE_STAND);    
			break;

        case "Spike":
            //Here incase the regular block behavior gets changed
		    ChangeState(STATE_STAND);    
			break;

        case "Water":
            ChangeState(STATE_MARKED_FOR_DEATH);
            StartCoroutine(SplashDie(false));
            break;

        case "Lava":
            ChangeState(STATE_MARKED_FOR_DEATH);
            StartCoroutine(SplashDie(true));
            break;

		default:
			break;
		}
	}

	/// <summary>
	/// Empty overrides, so this creature ignores freezing, choking and stunning.
	/// </summary>
	public void Freeze(bool time) {

	}
	
	public void Choke() {
        
	}

	public void Stun() {
        
	}

	/// <summary>
	/// Targets must be released before the base death runs.
	/// </summary>
	public override IEnumerator Die() {
	    UnblockAllTargets();

        if (aoeFX != null) {
            aoeFX.GetComponent<ParticleSystem>().Stop();
        }
        return base.Die();
	}
    public override void BeamDie()
    {
        UnblockAllTargets();
        if (aoeFX != null)
        {
            aoeFX.GetComponent<ParticleSystem>().Stop();
        }
        base.BeamDie();
    }
    void UnblockAllTargets()
    {
         // Manually let go of all the players it's currently blocking
        // need this because it might not get the OnTriggerExit() call
        if (isActive) {
            // Reads the list from the child collider, which is filled in OnTriggerEnter.
            ArrayList targets = GetComponentInChildren<Ick_AOE_Collider>().GetTargets();
            foreach (Player_Movement target in targets) {
                target.UnBlockAction();
            }
        }
    }
}
