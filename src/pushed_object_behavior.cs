/*
 * Handles a pushable block's effects and its removal. While it is pushed, dust plays and a push
 * sound loops on channel 3. A splash into water or lava or a shrinking fall hides it, and
 * enemy-tagged objects forward these events as SplashDie and FallDie messages instead. Afterwards
 * the block is destroyed or, with respawn set, dropped back to its start from high above while a
 * shadow grows beneath it. Its collider is then a trigger for two physics steps, killing any
 * player or enemy inside.
 */
using UnityEngine;
using System.Collections;

public class Pushed_Object_Behavior : MonoBehaviour
{
	
	/// <summary>
	/// The same channel is used to start and stop the loop, so PushStop ends the sound that
	/// ActivatePushBehavior began.
	/// </summary>
	private const int EFFECTS_CHANNEL = 3;
	
	public GameObject animationDust1;
	public GameObject animationDust2;
	
	public GameObject waterSplashPrefab;
	public GameObject lavaSplashPrefab;
	
	public LayerMask pathFindingMask = -163841;
	
	public BoxCollider boxCollider;
	public Vector3 boxColliderOrigCenter;
	public GameObject shadowPrefab;
	public Transform blockGlowPrefab;
	
	private exSprite sprite;
	private AudioClip pushSound;
	
	public bool respawn;
	public float respawnTimer = 0f;
	/// <summary>
	/// Recorded in Start; Respawn drops the block back to this point.
	/// </summary>
	private Vector3 origPosition;
	
	private DarkShard_Behavior shardBehavior;
	/// <summary>
	/// Read from the tag in OnEnable, so a retagged object picks up the change the next time it is
	/// enabled.
	/// </summary>
	private bool isEnemyBlock;

	void Start() 
	{
		pushSound = Resources.Load("Effects/Block_Push") as AudioClip;
		
		boxCollider = GetComponent<BoxCollider>();
		boxColliderOrigCenter = boxCollider.center;
		
		sprite = GetComponent<exSprite>();
		shardBehavior = GetComponent<DarkShard_Behavior>();
		
		origPosition = transform.position;
		
		// The glow is added only in waypoint input mode and when a prefab is assigned. It is
		// parented to the block, 8 units up and 0.1 forward in z, so it moves with it.
		if (Input_Manager.useWaypoints && (blockGlowPrefab != null))
		{
			Transform blockGlow = (Transform)Instantiate(blockGlowPrefab, transform.position + new Vector3(0f, 8f, 0.1f), Quaternion.identity);
			blockGlow.parent = transform;
		}
	}
	void OnEnable()
	{
		isEnemyBlock = CompareTag("Enemy");
	}
	
	public void ActivatePushBehavior(Vector3 direction)
	{
		if (animationDust1 != null) {
			animationDust1.particleSystem.Play();
		}
		if (animationDust2 != null) {
			animationDust2.particleSystem.Play();
		}
		
		GM.SM.PlayEffectLoop(pushSound, EFFECTS_CHANNEL);
	}
	
	public void PushStop()
	{
		if (animationDust1 != null) {
			animationDust1.particleSystem.Stop();
		}
		if (animationDust2 != null) {
			animationDust2.particleSystem.Stop();
		}
		
		GM.SM.StopEffectLoop(EFFECTS_CHANNEL);
	}
	public void Splash(bool lava)
	{
		if (isEnemyBlock)
		{
			SendMessage("SplashDie", lava);
		}
		else
		{
			GM.SM.PlayEffectOnce("Environment_Splash");
			
			if (shardBehavior != null)
			{
				shardBehavior.forceAnimDisable = true;
			}
			
			if (lava)
			{
				// The lava splash is offset back by one grid size in z, while the water splash
				// sits at the block's position.
				Instantiate(lavaSplashPrefab, transform.position + Vector3.back * GM.yAxisGridSize, Quaternion.identity);
			}
			else
			{
				Instantiate(waterSplashPrefab, transform.position, Quaternion.identity);
			}
			
			// The sprite is hidden at once, so the block vanishes even while a respawn delay is
			// still running.
			sprite.enabled = false;
			
			RespawnOrDestroy();
		}
	}
	public IEnumerator Fall()
	{
		if (isEnemyBlock)
		{
			SendMessage("FallDie");
		}
		else
		{
			GM.SM.PlayEffectOnce("Universal_Fall");
			if (shardBehavior != null)
			{
				shardBehavior.forceAnimDisable = true;
			}
			
			// After a 0.1 s pause, the block shrinks to zero scale and drops a third of its sprite
			// height over 0.4 s. For example, a height of 60 drops it by 20.
			yield return new WaitForSeconds(0.1f);
			
			float animTime = 0.4f;
			
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", animTime, "easetype", "easeInQuart"));
			iTween.MoveBy(gameObject, iTween.Hash("y", -sprite.height / 3f, "time", animTime, "easetype", "easeInQuart"));
			
			yield return new WaitForSeconds(animTime);

			// Waits one more frame after the tween time has passed before hiding the sprite.
			yield return 0;

			sprite.enabled = false;
			
			RespawnOrDestroy();
		}
	}
	
	public void RespawnOrDestroy()
	{
		if (respawn)
		{
			StartCoroutine(Respawn());
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	IEnumerator Respawn()
	{
		float animTime = 1f;
		
		// The shadow appears 20 units below the start point and grows to double size over
		// respawnTimer + 1 s. That is the wait plus the 1 s drop, so with respawnTimer 0.5 it
		// reaches full size at 1.5 s, as the block lands.
		GameObject shadow = (GameObject)Instantiate(shadowPrefab, origPosition + Vector3.down * 20f, Quaternion.identity);
		iTween.ScaleTo(shadow, iTween.Hash("scale", Vector3.one * 2f, "time", animTime + respawnTimer, "easetype", "easeInQuart"));
		
		// Disabled during the wait and the drop, so nothing collides with the block in mid-air.
		collider.enabled = false;
		
		yield return new WaitForSeconds(respawnTimer);
		
		// Restarts high above its start with scale reset to one, since Fall may have shrunk it to
		// zero.
		transform.position = new Vector3(origPosition.x, 2500f, origPosition.z);
		transform.localScale = Vector3.one;
		
		sprite.enabled = true;
		
		Dynamic_Layering dynamicLayering = GetComponent<Dynamic_Layering>();
		// Dynamic layering is off during the drop and turned back on after landing.
		dynamicLayering.enabled = false;
		
		iTween.MoveTo(gameObject, iTween.Hash("position", origPosition, "time", animTime, "easetype", "easeInQuart"));
		
		yield return new WaitForSeconds(animTime);
		yield return 0;
		
		animationDust1.particleSystem.Emit(5);
		animationDust2.particleSystem.Emit(5);
		GM.SM.PlayEffectOnce("Universal_Slam");
		
		Destroy(shadow);
		
		if (shardBehavior != null)
		{
			shardBehavior.forceAnimDisable = false;
		}
		
		collider.enabled = true;
		dynamicLayering.enabled = true;
		
		// Respawn finishes only after the trigger window below has closed.
		yield return StartCoroutine(TriggerRoutine());
	}
	IEnumerator TriggerRoutine()
	{
		// The collider stays a trigger for two physics steps, and OnTriggerStay uses that window
		// to kill whatever the block landed on.
		collider.isTrigger = true;
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		collider.isTrigger = false;
	}
	public void OnTriggerStay(Collider other)
	{
		if (!enabled)
			return;
		
		// Outside the landing window, overlaps do nothing.
		if (collider.isTrigger)
		{
			if (other.CompareTag("Player") || other.CompareTag("Enemy"))
			{
				other.SendMessage("Die");
			}
		}
	}
}
