/*
 * Drives a player-controlled character through an integer state machine run in FixedUpdate. Each
 * physics step, ProcessInput turns a waypoint path, direct input or drag into playerVelocity,
 * whose components become xAxis and yAxis and decide the state transitions. CalculateMovement
 * turns that velocity into a per-step displacement, optionally nudged toward grid lines, and
 * passes it to controller.Move. Update handles the Action button and starts or stops the looping
 * walk sound. The death methods switch to STATE_DEAD, play their effect and run DieRoutine, which
 * pauses the game and reloads the level.
 */
using UnityEngine;
using System.Collections;
using ex2D;

public class Player_Movement : Character {
	/// <summary>
	/// STATE_START_STAND lasts one physics step and resolves to STATE_STAND or STATE_MOVING.
	/// </summary>
	public const int STATE_NULL = -1;
	public const int STATE_IDLE = 0;
	public const int STATE_START_STAND = 1;
	public const int STATE_STAND = 2;
	public const int STATE_MOVING = 3;
	public const int STATE_POWER_ACTIVE = 4;
	public const int STATE_DEAD = 5;
	public const int STATE_WIN = 6;

	/// <summary>
	/// Top speed shared by all characters; Start sets it to 2.25 grid columns per second, e.g. 72
	/// when GM.xAxisGridSize is 32.
	/// </summary>
	public static float SpeedModifier = 0;
	/// <summary>
	/// Used both to speed up toward input and to slow down in ApplyDrag, in units per second
	/// squared.
	/// </summary>
	protected const float ACCELERATION = 4000f;

	private const int EFFECTS_CHANNEL_NORMAL = 0;
	private const int EFFECTS_CHANNEL_SMALL = 1;
	/// <summary>
	/// The alternate clip always loops on channel 5, so stopping it never touches the normal walk
	/// loop.
	/// </summary>
	private const int EFFECTS_CHANNEL_ALTERNATE = 5;
	
	public GameObject waterSplashPrefab;
	public GameObject lavaSplashPrefab;
	public Transform beamSplosionAnimation;

	/// <summary>
	/// Incremented by BlockAction and IckBlockAction and decremented by UnBlockAction; actions are
	/// disabled while it is above zero.
	/// </summary>
	protected int actionDisabled = 0;
	
	[HideInInspector]
	public bool activeOnStart = false;
	[HideInInspector]
	public string activateHotKey = "";
	[HideInInspector]
	public GUI_Character_Button characterButton;

	public ParticleSystem characterSelectGlow;
	public string characterIcon;

	//Sounds
	private AudioClip deathJingle;
	private AudioClip walkSound;
	private AudioClip alternateWalkSound;
	protected bool useAlternateWalkSound = false;
	private AudioClip dieSnd;
	private AudioClip switchCharSnd;
	
	private int effectsChannel;
	private bool walkSoundPlaying = false;
	
	[HideInInspector]
	public CharacterController controller;
	[HideInInspector]
	public float radius;
	protected Animate_Character characterAnimationScript;
	protected GameObject shadow;
	
	protected float xAxis;
	protected float yAxis;
	protected Vector3 playerVelocity;
	protected Vector3 prevPos;
	protected Vector3 frameMovement;
	[HideInInspector]
	public Vector3 waypointOffset = Vector3.zero;
	/// <summary>
	/// Set when deactivation arrives during an action or a waypoint path, so the character goes
	/// idle once that finishes.
	/// </summary>
	protected bool deactivateOnStopActionOrWaypoint;
	protected bool actionUINoSoundDisabled = false;
	
	protected float xAlignOffset;
	protected float yAlignOffset;
	/// <summary>
	/// Eased toward 1 while moving and reset to 0 otherwise, so grid alignment fades in after
	/// movement starts.
	/// </summary>
	protected float alignRampUp = 0;
	
	protected float waypointCollidingTime = 0;
	protected float waypointExpectedDistance = 0;
	protected float waypointActualDistance = 0;
	
	[HideInInspector]
	public int lockedAxis = 0;
	
	private int tunnelLayer;
	private LayerMask waterWallTrapLayerMask;
	/// <summary>
	/// The first character whose LateUpdate sees this flag runs the check for everyone and clears
	/// it, so it happens once per frame.
	/// </summary>
	public static bool performLateUpdateOverlapCheck = false;
	
	// Use this for initialization
	public virtual void Start () {
		SpeedModifier = GM.xAxisGridSize * 2.25f;
		iTween.Init(gameObject);
		
		if(activeOnStart)
			ActivateCharacter(true);
		else
			DeactivateCharacter();

		controller = GetComponent<CharacterController>();
		radius = controller.radius;
		characterAnimationScript = tr.Find("SpriteAnimationObject").GetComponent<Animate_Character>();
		shadow = transform.FindChild("shadow").gameObject;
		
		deathJingle = Resources.Load<AudioClip>("Music/Music_Jingle_Death");
				
		// Eek and Poot use the small walk loop on channel 1, Pip has no walk clip, and any other
		// name uses the normal loop on channel 0.
		if(gameObject.name == "Eek" || gameObject.name == "Poot") {
			effectsChannel = EFFECTS_CHANNEL_SMALL;
			walkSound = Resources.Load<AudioClip>("Effects/Walk_Small");
		} else if(gameObject.name == "Pip") {
			effectsChannel = EFFECTS_CHANNEL_NORMAL;
			walkSound = null;
		} else {
			effectsChannel = EFFECTS_CHANNEL_NORMAL;
			walkSound = Resources.Load<AudioClip>("Effects/Walk_Normal");
		}
		
		// Adding 100 grid cells keeps the modulo in AlignToGrid positive for positions above -100
		// cells, because C# % keeps the sign of the dividend.
		xAlignOffset = GM.xAxisGridSize * 100f;
		yAlignOffset = GM.yAxisGridSize * 100f;
		
		tunnelLayer = LayerMask.NameToLayer("Tunnel");
		// One bit per layer index, so OverlapSphere only tests water, wall and trap colliders.
		waterWallTrapLayerMask = ((1 << LayerMask.NameToLayer("Water")) | (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Trap")));
		
		dieSnd = Resources.Load<AudioClip>("Effects/Die_GoodChar");
		switchCharSnd = Resources.Load<AudioClip>("Effects/Switch_Character");
	}
	
	public virtual void Action()
	{
		Timer_Behavior.StartTimer();
		if(Input_Manager.useWaypoints && waypoints.Count > 0)
			waypoints.Clear();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input_Manager.AlignToGrid) {
			if(state != STATE_MOVING)
				alignRampUp = 0;
			else
				alignRampUp = iTween.FloatUpdate(alignRampUp, 1f, 2f);
		}
		
		// Only the selected, non-idle character reacts; SendMessage runs every Action method on
		// this GameObject's components.
		if(state != STATE_IDLE && Character_Selector.selectedCharacter == this) {
			if(GM.GetButtonDownUnpaused("Action") || (Input_Manager.useWaypoints && GM.IM.detectDoubleTap()))
				SendMessage("Action");
		}
		
		// The stop uses the same channel choice as the start, so it targets the loop that is
		// playing.
		if(state == STATE_MOVING && !GM.paused) {
			if(!walkSoundPlaying) {
				if(useAlternateWalkSound)
					GM.SM.PlayEffectLoop(alternateWalkSound, EFFECTS_CHANNEL_ALTERNATE);
				else
					GM.SM.PlayEffectLoop(walkSound, effectsChannel);
				walkSoundPlaying = true;
			}
		} else if(walkSoundPlaying) {
			if(useAlternateWalkSound)
				GM.SM.StopEffectLoop(EFFECTS_CHANNEL_ALTERNATE);
			else
				GM.SM.StopEffectLoop(effectsChannel);
			walkSoundPlaying = false;
		}
	}
	
	void FixedUpdate() {
		prevPos = tr.position;
		
		switch(state) {
		case STATE_IDLE:
			xAxis = 0;
			yAxis = 0;
			if(!GM.paused)
				characterAnimationScript.SetCharacterStanding();
			// Idle clears any deferred deactivation, and waypoints added while idle restart
			// movement.
			deactivateOnStopActionOrWaypoint = false;
			if (Input_Manager.useWaypoints && waypoints.Count > 0) {
				ChangeState(Player_Movement.STATE_MOVING);
			}
			break;
		case STATE_START_STAND:
			ProcessInput();
			if(xAxis != 0 || yAxis != 0) {
				controller.Move(CalculateMovement());
				ChangeState(STATE_MOVING);
			} else {
				characterAnimationScript.SetCharacterStanding();
				ChangeState(STATE_STAND);
			}
			break;
		case STATE_STAND:
			ProcessInput();
			if(xAxis != 0 || yAxis != 0) {
				controller.Move(CalculateMovement());
				ChangeState(STATE_MOVING);
			}
			break;
		case STATE_MOVING:
			ProcessInput();
			characterAnimationScript.AnimateCharacter(xAxis, yAxis, false);
			if(xAxis != 0 || yAxis != 0) {
				controller.Move(CalculateMovement());
			} else if (deactivateOnStopActionOrWaypoint) {
				ChangeState(STATE_IDLE);
			} else {
				ChangeState(STATE_START_STAND);
			}
			break;
		case STATE_POWER_ACTIVE:
			ProcessInput();
			MovementDuringPowerActive(xAxis, yAxis, CalculateMovement());
			break;
		case STATE_DEAD:
			break;
		case STATE_WIN:
			break;
		}
		
		// Measured after Move so that the next ProcessInput can compare it with the distance
		// planned by CalculateMovement.
		if(Input_Manager.useWaypoints)
			waypointActualDistance = (tr.position - prevPos).magnitude;
	}
	
	public void LateUpdate() {
		if(performLateUpdateOverlapCheck) {
			AllCharactersOverlapCheckCollisions();
			performLateUpdateOverlapCheck = false;
		}
	}
	
	private void ProcessInput() {
		if (Input_Manager.useWaypoints && waypoints.Count > 0) {
			// Compares the previous step: moving less than half the planned distance counts as
			// blocked, e.g. planned 1.4 and moved 0.5. Clearing the plan makes a step without a
			// move reset the timer.
			if(waypointExpectedDistance * 0.5f > waypointActualDistance) {
				waypointCollidingTime += Time.deltaTime;
			} else {
				waypointCollidingTime = 0;
			}
			waypointExpectedDistance = 0;
			
			// After more than half a second blocked, or on pause, the path is dropped and the
			// velocity zeroed.
			if(waypointCollidingTime > (0.5f) || GM.paused) {
				waypoints.Clear();
				playerVelocity = Vector3.zero;
			}
			else
				ProcessWaypointsInput();
		} else if(deactivateOnStopActionOrWaypoint || GM.paused) {
			if(state == Player_Movement.STATE_POWER_ACTIVE && name.StartsWith("Niko"))
				SendMessage("StopPushingAction");
			ApplyDrag();
		} else {
			ProcessControllerInput();
			waypointCollidingTime = 0;
		}
		xAxis = playerVelocity.x;
		yAxis = playerVelocity.y;
	}
	
	private void ProcessWaypointsInput() {
		while(waypoints.Count > 0) {
			//transform waypoints
			while(lockedAxis != 0 && waypoints.Count > 1) {
				waypoints.RemoveAt(0);
			}
			
			Vector2 toWaypoint;
			if(lockedAxis != 0) {
				Vector3 snappedWaypoint = waypoints[0];
				if(lockedAxis == 1) {
					snappedWaypoint.y /= GM.yAxisGridSize;
					snappedWaypoint.y = Mathf.Round(snappedWaypoint.y) * GM.yAxisGridSize;
					snappedWaypoint.z = snappedWaypoint.y + GM.zOffset;
				} else if(lockedAxis == 2) {
					snappedWaypoint.x /= GM.xAxisGridSize;
					snappedWaypoint.x = Mathf.Round(snappedWaypoint.x) * GM.xAxisGridSize;
				}
				waypoints[0] = snappedWaypoint;
			}
			
			bool lastWaypoint = (waypoints.Count == 1);
			// Assigning to a Vector2 drops z, so distances are measured in the x-y plane.
			toWaypoint = waypoints[0] - waypointOffset - tr.position;
			
			// Intermediate waypoints count as reached within 10 units and the last within 1;
			// reached ones are removed and the loop goes on to the next in the same step.
			float waypointRange = lastWaypoint ? 1 : 10;
			if(toWaypoint.magnitude <= waypointRange) {
				waypoints.RemoveAt(0);
			}
			else {
				if(toWaypoint.magnitude <= radius)
					playerVelocity = Vector3.RotateTowards(playerVelocity, toWaypoint, Mathf.PI, 0);
				playerVelocity += (Vector3)toWaypoint.normalized * ACCELERATION * Time.deltaTime;
				
				//time to break
				if(toWaypoint.magnitude > 5) {
					playerVelocity = Vector3.ClampMagnitude(playerVelocity, SpeedModifier);
				} else {
					playerVelocity = Vector3.ClampMagnitude(playerVelocity, SpeedModifier / 5);
				}
				
				// Only the first unreached waypoint steers each step.
				return;
			}
		}
	}
	
	private void ProcessControllerInput() {
		if(GM.IM.inputPosition != Vector2.zero) {
			// Full input adds ACCELERATION × deltaTime, e.g. 80 at deltaTime 0.02, so a 72 cap is
			// reached in one step.
			playerVelocity += (Vector3)GM.IM.inputPosition * ACCELERATION * Time.deltaTime;
			playerVelocity = Vector3.ClampMagnitude(playerVelocity, SpeedModifier);
		} else {
			ApplyDrag();
		}
	}

	private void ApplyDrag() {
		float dragAmt = ACCELERATION * Time.deltaTime;
		// A speed below one step of drag snaps to zero instead of reversing direction.
		if(playerVelocity.magnitude > dragAmt) {
			playerVelocity -= playerVelocity.normalized * ACCELERATION * Time.deltaTime;
		} else {
			playerVelocity = Vector3.zero;
		}
	}
	
	public float GetSpeed() {
		return playerVelocity.magnitude;
	}
	
	private Vector3 CalculateMovement() {
		frameMovement = playerVelocity * Time.deltaTime;
				
		if(Input_Manager.AlignToGrid) {
			frameMovement += AlignToGrid();
		}
		
		// Sets z so that after the move it equals y plus GM.zOffset.
		frameMovement.z = (tr.position.y + GM.zOffset) - tr.position.z;
		
		waypointExpectedDistance = frameMovement.magnitude;
		
		return frameMovement;
	}
	
	private Vector3 AlignToGrid() {
		float alignment = alignRampUp;
		
		// Mostly horizontal movement nudges y toward a grid row; otherwise x is nudged toward a
		// grid column.
		if(Mathf.Abs(playerVelocity.x) > Mathf.Abs(playerVelocity.y)) {
			// Offset of the character's base past the last row; with row size 32, offset 20 pushes
			// up, 5 pushes down, and under 1 or over 31 counts as aligned. The nudge here is e.g.
			// 72/15 × 0.02 = 0.096 at full ramp.
			float offset = (tr.position.y - radius + yAlignOffset)%GM.yAxisGridSize;
			alignment *= Mathf.Abs(playerVelocity.x)/15 * Time.deltaTime;
			
			if(offset < 1 || offset > (GM.yAxisGridSize - 1))
				return Vector3.zero;
			
			if(offset >= GM.yAxisGridSize / 2f)
				return new Vector3(0, alignment, 0);
			
			if(offset < GM.yAxisGridSize / 2f)
				return new Vector3(0, -alignment, 0);
		}
		else {
			float offset = (tr.position.x + xAlignOffset)%GM.xAxisGridSize;
			// Dividing by 10 instead of 15 gives vertical movement a 1.5 times larger nudge at the
			// same speed.
			alignment *= Mathf.Abs(playerVelocity.y)/10 * Time.deltaTime;
			
			if(offset < 1 || offset > (GM.xAxisGridSize - 1))
				return Vector3.zero;
			
			if(offset >= GM.xAxisGridSize / 2f)
				return new Vector3(alignment, 0, 0);
			
			if(offset < GM.xAxisGridSize / 2f)
				return new Vector3(-alignment, 0, 0);
		}
		
		return Vector3.zero;
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit) {
		if(hit.collider.CompareTag("Enemy"))
        	hit.collider.SendMessage("ProcessCollision", base.collider);
	}
	
	private float SnapX(float input) {
		// Rounds to the nearest grid column; e.g. 50 with column size 32 becomes 64.
		return GM.xAxisGridSize * Mathf.Round(input / GM.xAxisGridSize);
	}
	
	private float SnapY(float input, exSprite sprite) {
		float snapped = GM.yAxisGridSize * Mathf.Round(input / GM.yAxisGridSize);
		if(sprite != null && sprite.height > GM.yAxisGridSize) snapped += ((int)sprite.height/2)%(GM.yAxisGridSize / 2 - 1);
		return snapped;
	}
	
	public GM.directions GetDirection() {
		return characterAnimationScript.GetDirection();
	}
	
	public void FaceDirection(Vector3 dir) {
		// Acts only while standing or moving. The velocity is turned to dir with its speed kept,
		// and the facing comes from Utils.AbsGreater on x against y scaled by 0.75.
		if(state == STATE_STAND || state == STATE_MOVING) {
			playerVelocity = Vector3.RotateTowards(playerVelocity, dir, Mathf.PI * 2, 0);
			
			if(Utils.AbsGreater(dir.x, dir.y*.75f)) {
				if(dir.x > 0)
					characterAnimationScript.SetDirection(GM.directions.right);
				else if (dir.x < 0)
					characterAnimationScript.SetDirection(GM.directions.left);
			}
			else if(dir.y > 0) {
				characterAnimationScript.SetDirection(GM.directions.up);
			} else if(dir.y < 0) {
				characterAnimationScript.SetDirection(GM.directions.down);
			}
			
			characterAnimationScript.SetCharacterStanding();
		}
	}
	
	public void DeactivateCharacter() {
		if(state == STATE_DEAD)
			return;
		
		if(Character_Selector.selectedCharacter == this)
			Action_Button.Deactivate();
		if(characterButton != null)
			characterButton.Deactivate();
		
		// During an action or a pending waypoint path, deactivation is deferred through
		// deactivateOnStopActionOrWaypoint; otherwise the character stops and idles at once.
		if(state == STATE_POWER_ACTIVE) {
			deactivateOnStopActionOrWaypoint = true;
			if(name.StartsWith("Niko") && !Input_Manager.useWaypoints) {
				SendMessage("StopPushingAction");
				if (Input_Manager.useWaypoints && waypoints.Count > 0)
					waypoints.Clear();
			}
		}else if (Input_Manager.useWaypoints && waypoints.Count > 0) {
			deactivateOnStopActionOrWaypoint = true;
		} else {
			if(state == STATE_MOVING)
				characterAnimationScript.SetCharacterStanding();
			playerVelocity = new Vector3(0, 0, 0);
			ChangeState(STATE_IDLE);
		}
	}
	
	public void ActivateCharacter(bool noSound = false) {
		if(state == STATE_DEAD)
			return;
		
		Action_Button.Activate();

		if(characterButton != null)
			characterButton.Activate();
		
		if(!noSound)
			GM.SM.PlayEffectOnce(switchCharSnd, false, true);
		
		// A running action keeps going; otherwise STATE_START_STAND picks standing or moving on
		// the next physics step.
		if(state != STATE_POWER_ACTIVE)
			ChangeState(STATE_START_STAND);
		
		deactivateOnStopActionOrWaypoint = false;
	}

	public bool StartPlayerAction() {
		// Returns false if an action is already running.
		if(state == STATE_POWER_ACTIVE)
			return false;
		else {
			ChangeState(STATE_POWER_ACTIVE);
			return true;
		}
	}
	
	public void StopPlayerAction() {
		if(state == STATE_DEAD)
			return;
		if(state != STATE_POWER_ACTIVE)
			print("WARNING: " + name + ": StopPlayerAction(): Player power not active!");
		else if(deactivateOnStopActionOrWaypoint)
			ChangeState(STATE_IDLE);
		else
			ChangeState(STATE_START_STAND);
	}
	
	public void Win() {
		if(state == STATE_DEAD)
			return;
		iTween.Stop(gameObject);
		// The success animation is skipped only for Prizzy during an action.
		if(state != STATE_POWER_ACTIVE || name != "Prizzy")
			characterAnimationScript.Success();
		ChangeState(STATE_WIN);
	}

	public void Die() {
		// All death methods ignore calls once the character is dead or has won, so DieRoutine
		// starts once per life.
		if(state == STATE_DEAD || state == STATE_WIN)
			return;
		ChangeState(STATE_DEAD);
		characterAnimationScript.Die();
		GM.SM.PlayEffectOnce(dieSnd, false, true);
		StartCoroutine(DieRoutine());
	}
	
	public void SpikesDie() {
		if(state == STATE_DEAD || state == STATE_WIN)
			return;
		Die ();
	}
	
	public void SplashDie(bool lava) {
		if(state == STATE_DEAD || state == STATE_WIN)
			return;
		ChangeState(STATE_DEAD);
		GM.SM.PlayEffectOnce("Environment_Splash");
		// Every exSprite child is hidden and the splash is spawned in its place; the lava splash
		// is offset one row along Vector3.back.
		exSprite[] sprites = GetComponentsInChildren<exSprite>();
		foreach(exSprite spr in sprites)
			spr.gameObject.SetActive(false);
		if(lava) {
			Instantiate(lavaSplashPrefab, tr.position + Vector3.back * GM.yAxisGridSize, Quaternion.identity);
		} else {
			Instantiate(waterSplashPrefab, tr.position, Quaternion.identity);
		}
		StartCoroutine(DieRoutine());
	}
	
	public void FallDie() {
		if(state == STATE_DEAD || state == STATE_WIN)
			return;
		ChangeState(STATE_DEAD);
		GM.SM.PlayEffectOnce("Universal_Fall");
		shadow.SetActive(false);
		characterAnimationScript.Fall();
		StartCoroutine(DieRoutine());
	}

	public void BeamDie() {
		if(state == STATE_DEAD || state == STATE_WIN)
			return;
		ChangeState(STATE_DEAD);
		GM.SM.PlayEffectOnce(rainbowDieSnd, false, true);
		exSprite[] sprites = GetComponentsInChildren<exSprite>();
		foreach(exSprite spr in sprites)
			spr.gameObject.SetActive(false);
		Instantiate(beamSplosionAnimation, tr.position, Quaternion.identity);
		StartCoroutine(DieRoutine());
	}

	public void EnemyDie() {
		// A character with Charge_Behavior survives enemy contact while its action runs.
		if(GetComponent<Charge_Behavior>() != null && state == STATE_POWER_ACTIVE) {
			print("**** EnemyDie while charging ****");
			return;
		}
		Die();
	}
	
	IEnumerator DieRoutine() {
		iTween.Stop(gameObject);
		
		// Blocks pausing and character switching until the level reloads.
		Character_Selector.selectedCharacter = this;
		GM.paused = true;
		Pause_Button.pauseAllowed = false;
		Character_Selector.selectAllowed = false;
		
		GM.SM.FadeOut(0.2f);
		GM.SM.PlayEffectOnce(deathJingle, false, true);
		// The level reloads 0.25 s before the jingle ends; e.g. a 3 s jingle reloads after 2.75 s.
		yield return new WaitForSeconds(deathJingle.length - 0.25f);
		
		GM.LoadLevel(Application.loadedLevel);
	}
	
	public bool IsCharacterActionDisabled() {
		if(actionDisabled > 0 || state == STATE_DEAD || state == STATE_WIN)
			return true;
		return false;
	}
	
	public void PlayUINo() {
		if(!actionUINoSoundDisabled)
			GM.SM.PlayEffectOnce("UI_No");
	}
	
	public void IckBlockAction() {
		if(state == STATE_POWER_ACTIVE)
			SendMessage("DeactivateAction", SendMessageOptions.DontRequireReceiver);
		
		// Unlike BlockAction, this leaves the UI_No sound enabled.
		actionDisabled++;
	}
	
	public void BlockAction() {
		if(state == STATE_POWER_ACTIVE)
			SendMessage("DeactivateAction", SendMessageOptions.DontRequireReceiver);
		actionUINoSoundDisabled = true;
		actionDisabled++;
	}
	
	public void UnBlockAction() {
		actionUINoSoundDisabled = false;
		// Each block needs its own unblock: two BlockAction calls need two UnBlockAction calls
		// before actions are allowed again.
		actionDisabled--;
	}
	
	public void enableAlternateWalkSound(AudioClip altSnd) {
		alternateWalkSound = altSnd;
		useAlternateWalkSound = true;
		// Clearing walkSoundPlaying lets Update start the newly chosen clip on its channel in the
		// next frame.
		if(walkSoundPlaying) {
			GM.SM.StopEffectLoop(effectsChannel);
			walkSoundPlaying = false;
		}
	}
	
	public void disableAlternateWalkSound() {
		alternateWalkSound = null;
		useAlternateWalkSound = false;
		if(walkSoundPlaying) {
			GM.SM.StopEffectLoop(EFFECTS_CHANNEL_ALTERNATE);
			walkSoundPlaying = false;
		}
	}
	
	/// <summary>
	/// In waypoint mode, any movement during an action cancels it through DeactivateAction.
	/// </summary>
	public virtual void MovementDuringPowerActive(float xMove, float yMove, Vector3 movement) {
		if(Input_Manager.useWaypoints) {
			if (xMove != 0 || yMove != 0) {
				SendMessage("DeactivateAction", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public static void AllCharactersOverlapCheckCollisions() {
		// Without a Character_Selector instance, only the selected character is checked.
		if(Character_Selector.instance == null)
			Character_Selector.selectedCharacter.OverlapCheckCollisions();
		else {
			foreach(Player_Movement pm in Character_Selector.characters) {
				if(pm != null)
					pm.OverlapCheckCollisions();
			}
		}
	}
	
	public void OverlapCheckCollisions() {
		if(!collider.enabled || gameObject.layer == tunnelLayer)
			return;
		// Only the first overlap's tag decides the kind of death; any tag other than Water, Lava
		// or Pit uses Die.
		Collider[] overlaps = Physics.OverlapSphere(tr.position+controller.center, radius, waterWallTrapLayerMask);

		if(overlaps.Length > 0) {
			if(overlaps[0].CompareTag("Water"))
				SplashDie(false);
			else if(overlaps[0].CompareTag("Lava"))
				SplashDie(true);
			else if(overlaps[0].CompareTag("Pit"))
				FallDie();
			else
				Die();
		}
		// Runs on every check that passes the early return, whether or not anything overlapped.
		tr.Translate(Vector3.back);
	}
}
