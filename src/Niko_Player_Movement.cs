using UnityEngine;
using System.Collections;

public class Niko_Player_Movement : Player_Movement {
	/// <summary>
	/// Bit mask for the "Block" layer, set in Awake and used by every block raycast and overlap
	/// test below.
	/// </summary>
	public static int BlockLayerMask;
	public LayerMask HitMask;
    public GameObject costumePower;

    /// <summary>
    /// True only while the grabbed block is actually moving with input; state PUSHING stays set for
    /// the whole grab, including frames with no movement.
    /// </summary>
    [HideInInspector]
	public bool pushing = false;
	/// <summary>
	/// True from the moment a block is found until the alignment wait ends; while set, further
	/// presses only play a refusal sound.
	/// </summary>
	bool aligning = false;
    Pushed_Object_Behavior pushingObject = null;
    /// <summary>
    /// Block position minus player position, taken at grab time and reapplied each pushed frame so
    /// the block keeps the same place relative to Niko.
    /// </summary>
    Vector3 pushingObjectOffset;
	public float blockGrabOffset;
	public float blockGrabXDistance;
	public float blockGrabYDistance;
    /// <summary>
    /// Captured in Start so PushStop can undo the widening that PushStart applies to the shadow.
    /// </summary>
    Vector3 origShadowScale;

	AudioClip blockGrabSnd;

	// Niko's names for the states he passes through while grabbing and pushing a block.
	public static class State {
		public const int INACTIVE = STATE_IDLE;
		public const int NORMAL = STATE_START_STAND;
		public const int PUSHING = STATE_POWER_ACTIVE;
	}


	
	public override void Awake ()
	{
		base.Awake ();

		BlockLayerMask = 1 << LayerMask.NameToLayer ("Block");//Turns layer name into bitshifted layer mask

		blockGrabSnd = Resources.Load<AudioClip> ("Effects/Block_Grab");

	}
	
	public override void Start ()
	{
		base.Start ();
		// Grab reach scales with the collider radius and the grid; with a horizontal grid size of
		// 100, blocks up to 80 units to the side can be grabbed.
		blockGrabOffset = radius * 1.2f;
		blockGrabXDistance =GM.xAxisGridSize * .8f;
		blockGrabYDistance =GM.yAxisGridSize * 1;
        origShadowScale = shadow.transform.localScale;
    }



	//
	// External Methods
	//

	public void StopPushingAction() {
		// PushStop dereferences pushingObject, so it is only called while a block is held.
		if (pushingObject != null) {
			PushStop ();
		}
	}
	
	//
	// Action Methods
	//
	
	public override void Action(){
		base.Action ();
		// A null override means the search uses the facing direction and may fall back to nearby
		// blocks or the costume power.
		StartCoroutine (SearchForBlock (null));

	}
	
	/// <summary>
	/// A non-null dirOverride marks a retry started by the overlap fallback below; retries neither
	/// search again nor trigger the costume power.
	/// </summary>
	IEnumerator SearchForBlock(GM.directions? dirOverride){
		if (aligning) { //If currently aligning, don't do anything except make a beep indicating a button press
			GM.SM.PlayEffectOnce ("UI_No",false,1);
			yield break;
		}
        

        if (costumePower && costumePower.name == "BadgerCostumePower" && costumePower.GetComponent<Dig_Behavior>().DigActive)  //If digging, end dig
        {
            CostumePowerAction();
            yield break;
        }
        


        // A press while in the PUSHING state releases a held block; with no block held, the state
        // belongs to the costume power, which is toggled instead.
        if (state == State.PUSHING) {
			if (pushingObject != null) {
				PushStop ();
			} else if (!IsCharacterActionDisabled ()) {
				CostumePowerAction();
			}
			yield break;
		}

		GM.directions direction = characterAnimationScript.GetDirection ();
		if (dirOverride != null) {
			direction = (GM.directions)dirOverride;
		}
		Vector3 raycastDirection = Vector3.right;
		Vector3 raycastOffset =Vector3.up;
		float raycastDistance = 0;
		int axisToLock = 0;
		// The offset is perpendicular to the ray so the side rays cover the width of Niko's body;
		// axisToLock is 1 for up/down and 2 for left/right.
		switch (direction) 
		{
		case GM.directions.up:
			raycastDirection = new Vector3(0,1,0);
			raycastOffset = new Vector3(blockGrabOffset,0,0);
			raycastDistance = blockGrabYDistance;
			axisToLock = 1;
			break;
		case GM.directions.left:
			raycastDirection = new Vector3(-1,0,0);
			raycastOffset = new Vector3(0,blockGrabOffset,0);
			raycastDistance = blockGrabXDistance;
			axisToLock = 2;
			break;
		case GM.directions.down:
			raycastDirection = new Vector3(0,-1,0);
			raycastOffset = new Vector3(blockGrabOffset,0,0);
			raycastDistance =blockGrabYDistance;
			axisToLock = 1;
			break;
		case GM.directions.right:
			raycastDirection = new Vector3(1,0,0);
			raycastOffset = new Vector3(0,blockGrabOffset,0);
			raycastDistance = blockGrabXDistance;
			axisToLock = 2;
			break;
		default:
			print ("Error: Unknown direction");
			break;
		}

		RaycastHit hit;

		// The || chain stops at the first ray that hits, so hit describes that ray's block.
		if (Physics.Raycast (tr.position + controller.center, raycastDirection, out hit, raycastDistance,BlockLayerMask) || //If an item is hit in the direction that the user is facing with one of three raycasts
			Physics.Raycast (tr.position + controller.center + raycastOffset, raycastDirection, out hit, raycastDistance,BlockLayerMask) || //Raycasts are positioned in a "V" in front of character
			Physics.Raycast (tr.position + controller.center - raycastOffset, raycastDirection, out hit, raycastDistance,BlockLayerMask)) {
            

            aligning = true;
            // The state must be PUSHING before AlignForPush and PushStart run, since both return
            // early otherwise.
            ChangeState(State.PUSHING);

            float delay = AlignForPush(hit, direction);
            // AlignForPush returns -1 when a wall blocks the aligned spot and 0 when no move is
            // needed.
            if (delay >= 0)
            {
                yield return new WaitForSeconds(delay);
                yield return 0; //Waits a frame for positional change
                characterAnimationScript.AnimateCharacter(raycastDirection.x, raycastDirection.y,true); //Character animates so that character animation direction matches the direction of the push
                characterAnimationScript.StopPushing();

                GM.SM.PlayEffectOnce(blockGrabSnd, false, true);

                PushStart (hit);


                // The axis code is 1 for vertical faces and 2 for horizontal faces.
                lockedAxis = axisToLock;
                waypointOffset = pushingObjectOffset;
                aligning = false;

                // In this mode the grab only aligns and faces the block, then releases at once,
                // and PushStop sends the state to INACTIVE.
                if (deactivateOnStopActionOrWaypoint)
                {
                    PushStop();
                }
            }
            else
            {
                ChangeState(State.NORMAL);
                aligning = false;
                yield break;
            }
        }
        else if (dirOverride == null){
            // With nothing straight ahead, blocks within 1.3 times the last ray distance are tried
            // one by one in the dominant direction toward each; the loop stops retrying once one
            // grab succeeds.
            Collider[] hitColliders = Physics.OverlapSphere(tr.position + controller.center, raycastDistance * 1.3f, BlockLayerMask);
            for (int i = 0; i< hitColliders.Length; i ++){
				if (state != State.PUSHING) {
					raycastDirection = hitColliders[i].transform.position - tr.position;
					// The horizontal case is taken when Utils.AbsGreater holds for x over y;
					// otherwise the sign of y picks up or down.
					if (Utils.AbsGreater(raycastDirection.x, raycastDirection.y)){
						if (raycastDirection.x > 0){
							yield return StartCoroutine(SearchForBlock (GM.directions.right));
						} else{
							yield return StartCoroutine(SearchForBlock(GM.directions.left));
						}
					}else{
						if (raycastDirection.y > 0){
							yield return StartCoroutine(SearchForBlock(GM.directions.up));
						}else{
							yield return StartCoroutine(SearchForBlock(GM.directions.down));
						}
					}
				}
            }
        }
		// Falls back to the costume power only when no grab happened, once for the press and not
		// for each retry.
		if (dirOverride == null && state != State.PUSHING && !deactivateOnStopActionOrWaypoint)
		{
		    CostumePowerAction();
        }
    }

    /// <summary>
    /// Stops Niko before handing the press to the costume power object through SendMessage.
    /// </summary>
    private void CostumePowerAction()
    {
        if (costumePower != null)
        {
            playerVelocity = Vector3.zero;
            costumePower.SendMessage("Action");
        }
    }

    private void DeactivateAction()
    {
        if (costumePower != null && !aligning && costumePower.GetComponent<AOE_Behavior>() != null)
        {
            costumePower.SendMessage("DeactivateAction");
        }
    }

    /// <summary>
    /// With a block held, input is limited to the facing axis, so pushing up or down drops any x
    /// input and vice versa.
    /// </summary>
    public override void MovementDuringPowerActive(float xMove, float yMove, Vector3 movement)
    {
        if (pushingObject == null)
        {
            base.MovementDuringPowerActive(xMove, yMove, movement);
            return;
        }

        GM.directions direction = characterAnimationScript.GetDirection();
        switch (direction)
        {
            case GM.directions.up:
            case GM.directions.down:
                xMove = 0;
                movement.x = 0;
                break;
            case GM.directions.left:
            case GM.directions.right:
                yMove = 0;
                movement.y = 0;
                break;
        }

        if (xMove != 0 || yMove != 0)
        {
            characterAnimationScript.AnimateCharacter(xMove, yMove, true);
            
            // The first frame with input only starts the block's push behaviour and animation;
            // movement begins on the following frames.
            if (!pushing)
            {
                pushing = true;
                pushingObject.ActivatePushBehavior(movement);
                characterAnimationScript.StartPushing();
            } else
            {
                // Pushing moves at 70% of normal speed.
                movement *= .7f;
                waypointExpectedDistance = movement.magnitude;
                RaycastHit hit;
                // The sweep looks ahead at least 5 units; for a 2-unit step, it checks 5. If
                // anything is hit, neither Niko nor the block moves that frame.
                if (!pushingObject.rigidbody.SweepTest(movement.normalized, out hit, Mathf.Max(movement.magnitude, 5)))
                {
                    controller.Move(movement);
                    // The block is placed directly at the stored offset instead of being moved by
                    // physics.
                    pushingObject.transform.position = tr.position + pushingObjectOffset;
                }  
            }
        } else
        {
            // Letting go of input stops the block but keeps the grab.
            if (pushing)
            {
                pushing = false;
                pushingObject.PushStop();
                characterAnimationScript.StopPushing();
            }
        }
    }

    
    /// <summary>
    /// The shadow is doubled in width when the grabbed face points left or right.
    /// </summary>
    void PushStart(RaycastHit hit){
		if (state != State.PUSHING){
			return;
		}
        if (Utils.AbsGreater(hit.normal.x, hit.normal.y))
        {
            shadow.transform.localScale = new Vector3(origShadowScale.x * 2, origShadowScale.y, origShadowScale.z);
        }
        pushingObject = hit.collider.gameObject.GetComponent<Pushed_Object_Behavior>();
		pushingObjectOffset = pushingObject.transform.position - tr.position;
		if (Input_Manager.useWaypoints){
			// Lets drawn waypoint paths pass through the held block.
			GM.IM.drawJoystick.ignoreCollider = pushingObject.collider;
		}
	}
	
	/// <summary>
	/// Undoes everything PushStart and SearchForBlock set: shadow size, the joystick ignore
	/// collider, pending waypoints, axis lock and waypoint offset.
	/// </summary>
	protected void PushStop(){
		if (state != State.PUSHING){
			return;
		}
        shadow.transform.localScale = origShadowScale;
		pushingObject.PushStop();
		if (Input_Manager.useWaypoints){
			GM.IM.drawJoystick.ignoreCollider = null;
			if (waypoints.Count >0){
				waypoints.Clear();
			}
		}
		pushing = false;
		pushingObject = null;
		lockedAxis = 0;
		waypointOffset = Vector3.zero;
		if (deactivateOnStopActionOrWaypoint) {
			ChangeState(State.INACTIVE);
		} else {
			ChangeState(State.NORMAL);
		}
	}

	/// <summary>
	/// Returns seconds to wait for the alignment tween: 0 when no move is needed or the state is
	/// not PUSHING, and -1 when the target spot is inside a wall.
	/// </summary>
	float AlignForPush(RaycastHit hit, GM.directions direction){
		if (state != State.PUSHING){
			return 0;
		}
		BoxCollider bc = (hit.collider as BoxCollider);
		
		Vector3 boxColliderOrigCenter = hit.collider.gameObject.GetComponent<Pushed_Object_Behavior>().boxColliderOrigCenter;

		float offset = 0;
		if (direction == GM.directions.left || direction == GM.directions.right){
			// The gap is half the box size plus the radius plus a fixed margin; a box 100 wide
			// with radius 20 gives 50 + 20 + 18 = 88 to the side.
			offset = bc.size.x/2 + radius + 18;
		} else if (direction == GM.directions.up || direction == GM.directions.down){
			offset = bc.size.y/2 + radius + 10;
		}
		// The target is measured from the block along the hit face's normal. Subtracting
		// controller.center places Niko's collider centre there, shifted by the block's stored
		// collider centre.
		Vector3 newPos =hit.transform.position + hit.normal.normalized*offset - controller.center + boxColliderOrigCenter;
		// Depth is derived from y, so the target z is recomputed instead of kept.
		newPos.z = newPos.y + GM.zOffset;

        
		characterAnimationScript.AnimateCharacter (-hit.normal.x, -hit.normal.y,false); //Makes character face pushing object

		// Only x and y count toward the distance.
		float distance = Vector3.Distance(tr.position, new Vector3(newPos.x,newPos.y, tr.position.z));

		if (distance < .0001f) { //If distance to new position is negligible
			return 0;
		}

		Vector3 checkPos = newPos + controller.center; 

		// Equal capsule endpoints make this a sphere test at the target centre.
		if (Physics.CheckCapsule (checkPos, checkPos,radius, HitMask)) { //If this movement will hit wall (such as when aligning with block on other side of wall)
			GM.SM.PlayEffectOnce("UI_No",false,1); //Play refusal noise

			return -1;
		}

		//If far away, increase animation time
		offset = 0.8f * (distance / GM.xAxisGridSize);

		iTween.MoveTo (obj, iTween.Hash ("name", "AlignForPush","position", newPos, "easeType", "easeInOutSine","time", offset));

		return offset;
	}
	
	/// <summary>
	/// Ends an active costume power while in the PUSHING state, then adds one to the actionDisabled
	/// counter.
	/// </summary>
	public void IckBlockAction()
    {
        if (state == State.PUSHING && costumePower != null)
        {
            costumePower.SendMessage("DeactivateAction", SendMessageOptions.DontRequireReceiver);
        }
        actionDisabled++;
    }
}
