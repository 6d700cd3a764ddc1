/*
 * Gives enemies freeze, stun, death and respawn behavior on top of Character's state. Start
 * snapshots position, collider, layer and sprite offset, and UnFreeze and Respawn restore them, so
 * Start must run before Freeze. Freeze turns the enemy into a pushable block. Stun and Choke stack
 * a counter, and UnStun and ClearAir count it back down. Each death path disables the collider,
 * enters STATE_DYING and ends in RespawnOrDestroy, which either destroys the object or runs the
 * Respawn coroutine back to STATE_IDLE.
 */
using UnityEngine;
using System.Collections;

public class Enemy : Character
{
	public const int STATE_NULL = -1;
	public const int STATE_IDLE = 0;
	public const int STATE_STAND = 1;
	public const int STATE_DYING = 5;
	public const int STATE_FROZEN = 7;
	public const int STATE_STUNNED = 8;
	public const int STATE_MIRROR = 9;
	public const int STATE_MARKED_FOR_DEATH = 10;
	// Respawn ends in STATE_IDLE; sharing its value makes a respawned enemy start over.
	public const int STATE_START = STATE_IDLE;
	
	/// <summary>
	/// Channel for the respawn loop sound, started and stopped within Respawn.
	/// </summary>
	const int EFFECTS_CHANNEL = 4;
	
	public Gold_Behavior goldPrefab;
	public GameObject waterSplashPrefab;
	public GameObject lavaSplashPrefab;
	public GameObject beamSplosionPrefab;
	public ParticleSystem corruptionPrefab;
	
	protected BoxCollider bc;
	protected exSprite sprite;
	protected exSpriteAnimation spriteAnimation;
	
	/// <summary>
	/// When set, each death waits respawnTimer seconds in total before the enemy reappears at its
	/// start position.
	/// </summary>
	public bool respawn;
	public float respawnTimer;
	
	/// <summary>
	/// Counts deaths so gold drops only on the first one.
	/// </summary>
	int deathCount;
	/// <summary>
	/// Number of active stun sources; the enemy leaves STATE_STUNNED only when it falls to zero or
	/// below.
	/// </summary>
	protected int stuns;

	AudioClip dieSnd;
	AudioClip freezeSnd;
	AudioClip timeSnd;
	AudioClip stunSnd;
	AudioClip respawnStartSnd;
	AudioClip respawnLoopSnd;
	AudioClip respawnEndSnd;
	
	Vector3 origPosition;
	Vector3 origColCenter;
	Vector3 origColSize;
	Vector2 origSpriteOffset;
	int origLayer;

	public override void Awake()
	{
		base.Awake();
		bc = GetComponent<BoxCollider>();
		sprite = GetComponentInChildren<exSprite>();
		spriteAnimation = GetComponentInChildren<exSpriteAnimation>();
		
		dieSnd = Resources.Load<AudioClip>("Effects/Boogin_Die");
		freezeSnd = Resources.Load<AudioClip>("Effects/Enemy_FreezeBlock");
		timeSnd = Resources.Load<AudioClip>("Effects/Enemy_TimeBlock");
		stunSnd = Resources.Load<AudioClip>("Effects/Boogin_Stun");
		respawnStartSnd = Resources.Load<AudioClip>("Effects/Boogin_Respawn_Start");
		respawnLoopSnd = Resources.Load<AudioClip>("Effects/Boogin_Respawn_LP");
		respawnEndSnd = Resources.Load<AudioClip>("Effects/Boogin_Respawn_End");
	}
	
	/// <summary>
	/// Snapshots taken here are what UnFreeze and Respawn put back.
	/// </summary>
	public virtual void Start()
	{
		origPosition = transform.position;
		origColCenter = bc.center;
		origColSize = bc.size;
		origLayer = obj.layer;
		origSpriteOffset = sprite.offset;
	}
	
	protected virtual void OnCollisionEnter(Collision col)
	{
		ProcessCollision(col.collider);
	}

	/// <summary>
	/// Empty hook that subclasses override; OnCollisionEnter forwards every collider it hits here.
	/// </summary>
	protected virtual void ProcessCollision(Collider other)
	{

	}
	
	public void Freeze(bool time)
	{
		if(state == STATE_FROZEN)
		{
			return;
		}
		
		// Stops running movement tweens so they do not combine with the hop below.
		iTween.Stop(obj);
		ChangeState(STATE_FROZEN);

		if(time)
		{
			spriteAnimation.Play("Freeze_Time");
			GM.SM.PlayEffectOnce(timeSnd, false, true, 1);
		}
		else
		{
			spriteAnimation.Play("Freeze_Ice");
			GM.SM.PlayEffectOnce(freezeSnd, false, true, 1);
		}

		// Enlarges the collider to block size; UnFreeze restores the saved center and size.
		bc.center = new Vector3(-1, 7, 0);
		bc.size = new Vector3(120, 80, 3000);

		sprite.offset += new Vector2(0, 17);
		
		// Requires a Pushed_Object_Behavior component, which is enabled only while frozen.
		GetComponent<Pushed_Object_Behavior>().enabled = true;
		
		obj.tag = "Block";
		obj.layer = LayerMask.NameToLayer("Block");
		
		// DontRequireReceiver avoids an error when no component handles AoeCleared.
		SendMessage("AoeCleared", SendMessageOptions.DontRequireReceiver);
		
		// Hops up 30 units in 0.1 s, then FreezeBounce drops it 30 with bounce easing, for no net
		// height change.
		iTween.MoveAdd(obj, iTween.Hash("y", 30, "time", 0.1f, "easetype", "easeOutSine", "onComplete", "FreezeBounce"));
	}

	public void FreezeBounce()
	{
		iTween.MoveAdd(obj, iTween.Hash("y", -30, "time", 0.25f, "easetype", "easeOutBounce"));
	}
	
	void UnFreeze()
	{
		// Only undoes Freeze's changes and leaves the state as it is; the death paths call it
		// first.
		if(state != STATE_FROZEN)
		{
			return;
		}
		
		bc.center = origColCenter;
		bc.size = origColSize;
		sprite.offset = origSpriteOffset;
		GetComponent<Pushed_Object_Behavior>().enabled = false;
		obj.layer = origLayer;
	}
	
	public void Choke()
	{
		// Choke and Stun behave identically. Repeated hits while stunned only add to the count,
		// and a dying enemy is never stunned.
		if(state == STATE_STUNNED)
		{
			stuns++;
			return;
		}
		if(state == STATE_DYING)
		{
			return;
		}
		
		stuns++;
		iTween.Stop(obj);
		ChangeState(STATE_STUNNED);

		spriteAnimation.Play("Stun");
		GM.SM.PlayEffectOnce(stunSnd, false, true, 1);
	}

	public void ClearAir()
	{
		if(state != STATE_STUNNED)
		{
			return;
		}
		
		stuns--;
		// For example, two Stun calls give stuns 2. One UnStun leaves it stunned at 1, and a
		// second returns it to STATE_STAND.
		if(stuns <= 0)
		{
			ChangeState(STATE_STAND);
		}
	}

	public void Stun()
	{
		if(state == STATE_STUNNED)
		{
			stuns++;
			return;
		}
		if(state == STATE_DYING)
		{
			return;
		}
		
		stuns++;
		iTween.Stop(obj);
		ChangeState(STATE_STUNNED);
		
		spriteAnimation.Play("Stun");
		GM.SM.PlayEffectOnce(stunSnd, false, true, 1);
	}
	
	public void UnStun()
	{
		if(state != STATE_STUNNED)
		{
			return;
		}
		
		stuns--;
		if(stuns <= 0)
		{
			ChangeState(STATE_STAND);
		}
	}
	
	public void SpikesDie()
	{
		if(State == STATE_DYING)
		{
			return;
		}
		
		UnFreeze();
		
		StartCoroutine(Die());
	}
	
	public virtual IEnumerator Die()
	{
		if(State == STATE_DYING)
		{
			yield break;
		}
		
		tag = "Untagged";
		collider.enabled = false;
		
		ChangeState(STATE_DYING);
		
		iTween.Stop(obj);
		
		spriteAnimation.Play("Die");
		GM.SM.PlayEffectOnce(dieSnd, false, true, 1);

		if(goldPrefab != null && deathCount == 0)
		{
			// Rounding a value from 0 to 1 gives zero or one coin, each about half the time.
			int coinCount = Mathf.RoundToInt(Random.Range(0f, 1f));
			for(int i = 0; i < coinCount; i++)
			{
				// Each coin is offset by a random whole number in [-20, 20) on each axis, since
				// the integer Random.Range excludes its maximum.
				Gold_Behavior gold = Instantiate(goldPrefab, tr.position + new Vector3(Random.Range(-20, 20), Random.Range(-20, 20), Random.Range(-20, 20)), Quaternion.identity) as Gold_Behavior;
				gold.goldValue = 1;
			}
		}
		
		// Waits for the Die clip only if it actually started; otherwise it respawns or destroys at
		// once.
		if(spriteAnimation.IsPlaying("Die"))
		{
			yield return new WaitForSeconds(spriteAnimation.GetAnimation("Die").length);
		}

		RespawnOrDestroy();
	}
	
	public IEnumerator SplashDie(bool lava)
	{
		UnFreeze();

		tag = "Untagged";
		collider.enabled = false;
		ChangeState(STATE_DYING);
		
		GM.SM.PlayEffectOnce("Environment_Splash", false, 1);
		// The sprite stays visible for 0.15 s after the splash sound before the splash effect
		// replaces it.
		yield return new WaitForSeconds(0.15f);
		
		iTween.Stop(obj);
		
		sprite.enabled = false;
		
		if(lava)
		{
			// The lava splash is offset along Vector3.back by one GM.yAxisGridSize.
			Instantiate(lavaSplashPrefab, tr.position + Vector3.back*GM.yAxisGridSize, Quaternion.identity);
		}
		else
		{
			Instantiate(waterSplashPrefab, tr.position, Quaternion.identity);
		}
		RespawnOrDestroy();
	}

	public IEnumerator FallDie()
	{
		UnFreeze();

		tag = "Untagged";
		collider.enabled = false;
		ChangeState(STATE_DYING);
		
		GM.SM.PlayEffectOnce("Universal_Fall", false, 1);
		yield return new WaitForSeconds(0.15f);

		iTween.Stop(obj);

		//Play fall animation
		spriteAnimation.Play("Fall");
		
		//Wait for fall animation to end, then respawn/destroy
		if(spriteAnimation.IsPlaying("Fall"))
		{
			yield return new WaitForSeconds(spriteAnimation.GetAnimation("Fall").length);
		}
		else
		{
			// With no Fall clip playing, the sprite is hidden immediately instead.
			sprite.enabled = false;
		}
		RespawnOrDestroy();
	}
	
	public virtual void BeamDie()
	{
		GM.SM.PlayEffectOnce(rainbowDieSnd, false, true, 1);

		collider.enabled = false;
		ChangeState(STATE_DYING);
		
		iTween.Stop(obj);
		
		sprite.enabled = false;
		
		Instantiate(beamSplosionPrefab, tr.position, Quaternion.identity);
				
		// Unlike the other deaths, this runs without a delay.
		RespawnOrDestroy();
	}
	
	public virtual void RespawnOrDestroy()
	{
		if(Challenge_Manager.instance != null)
		{
			// Reported on every death, including ones followed by a respawn.
			Challenge_Manager.instance.BooginKilled();
		}
		
		deathCount++;
		if(respawn)
		{
			StartCoroutine(Respawn());
		}
		else
		{
			Destroy(obj);
		}
	}
	
	IEnumerator Respawn()
	{
		GM.SM.PlayEffectOnce(respawnStartSnd, false, true, 1);
		GM.SM.PlayEffectLoop(respawnLoopSnd, EFFECTS_CHANNEL);
		
		// Corruption particles mark the start position during the wait, and any Block_Glow child
		// object is destroyed.
		ParticleSystem corruption = Instantiate(corruptionPrefab, origPosition, Quaternion.identity) as ParticleSystem;
		Block_Glow glow = GetComponentInChildren<Block_Glow>();
		if(glow != null)
		{
			DestroyObject(glow.gameObject);
		}
					
		// The end sound plays 0.1 s before the enemy returns. With respawnTimer 3, it plays at 2.9
		// s and the enemy reappears at 3.0 s.
		yield return new WaitForSeconds(respawnTimer-0.1f);
		GM.SM.PlayEffectOnce(respawnEndSnd, false, true, 1);
		yield return new WaitForSeconds(0.1f);
		GM.SM.StopEffectLoop(EFFECTS_CHANNEL);
		
		corruption.Stop();
		transform.position = origPosition;

		// Subclass hook that runs after the move back, before visuals, stun count, state and tag
		// are reset.
		OnRespawn();
		
		sprite.enabled = true;

		spriteAnimation.PlayDefault();
		stuns = 0;
		ChangeState(STATE_IDLE);
		tag = "Enemy";
		
		// The collider comes back last, so the enemy cannot be hit while its state is still being
		// reset.
		collider.enabled = true;
	}

	protected virtual void OnRespawn()
	{
	}
}
