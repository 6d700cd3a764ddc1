/*
 * Plays a character's sprite clips and sets its facing from movement input and action calls,
 * choosing each clip by the stored direction. Left and right share the side clips, and left is
 * shown by turning the transform 180 degrees around Y. Up and down clips reset that rotation to
 * zero. Success, Die, Fall and the dig sequence set a latch that turns most public methods into
 * no-ops, and only DigUp clears it. While digging, Update holds the world z at a fixed height
 * until DigUp releases it.
 */
using UnityEngine;
using System.Collections;

public class Animate_Character : MonoBehaviour {
	exSpriteAnimation spriteAnimation;
	exSprite sprite;
	GM.directions currentDirection = GM.directions.down;
	/// <summary>
	/// Once true, every method that checks it returns at once. Success, Die, Fall and
	/// DigDownAnimation set it, and only DigUp sets it back to false.
	/// </summary>
	bool stopChangingAnimations = false;
	/// <summary>
	/// Set by DigDownAnimation two thirds of the way through the dig clip and cleared by DigUp.
	/// </summary>
	bool lockZAxis = false;
	
	void Awake () {
		spriteAnimation = GetComponent<exSpriteAnimation>();
		sprite = GetComponent<exSprite>();
	}

	void Update () {
		// While locked, z is rewritten every frame to groundHeight plus half a yAxisGridSize,
		// whatever else moves the transform.
		if (lockZAxis) {
			Vector3 newPosition = transform.position;
			newPosition.z = GM.groundHeight + GM.yAxisGridSize * .5f;
			transform.position = newPosition;
		}
	}

	public GM.directions GetDirection () {
		return currentDirection;
	}
	
	/// <summary>
	/// Changes only the facing and rotation, not the clip, and ignores the latch.
	/// </summary>
	public void SetDirection ( GM.directions dir ) {
		currentDirection = dir;
		
		if (dir == GM.directions.left)
			transform.eulerAngles = new Vector3(0, 180, 0);
		else
			transform.eulerAngles = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Always switches to facing down, whatever the previous direction was, so later
	/// direction-based clips start from down.
	/// </summary>
	public void ActivateAoE () {
        if (stopChangingAnimations) { return; }

		currentDirection = GM.directions.down;

		sprite.offset = new Vector2(0,0);
		transform.eulerAngles = new Vector3(0, 0, 0); 
		spriteAnimation.Play( "AOE_Down" );
	}

	/// <summary>
	/// Leaves currentDirection unchanged. The side cases keep the current rotation, so a
	/// left-facing character stays mirrored. Up and down reset the rotation.
	/// </summary>
	public void ActivateBeam () {
        if (stopChangingAnimations) { return; }

		sprite.offset = new Vector2(0,0);
		switch (currentDirection){
		case GM.directions.left:
			spriteAnimation.Play( "Barf_Init_Side" );
			break;
		case GM.directions.right:
			spriteAnimation.Play( "Barf_Init_Side" );
			break;
		case GM.directions.up:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			spriteAnimation.Play( "Barf_Init_Up" );
			break;
		case GM.directions.down:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			spriteAnimation.Play( "Barf_Init_Down" );
			break;
		default:
			print("Unknown direction. Shouldn't get here!!");
			break;
		}
	}
	
	/// <summary>
	/// Plays the clip before latching, so later Die, Fall or movement calls cannot replace it. Die
	/// and Fall follow the same pattern.
	/// </summary>
	public void Success () {
        if (stopChangingAnimations) { return; }

		sprite.offset = new Vector2(0,0);
		transform.eulerAngles = new Vector3(0, 0, 0); 
		spriteAnimation.Play( "Success" );
		stopChangingAnimations = true;
	}
	
	public void Die () {
        if (stopChangingAnimations) { return; }

		sprite.offset = new Vector2(0,0);
		transform.eulerAngles = new Vector3(0, 0, 0); 
		spriteAnimation.Play ("Die");
		stopChangingAnimations = true;
	}

	public void Fall () {
        if (stopChangingAnimations) { return; }

		sprite.offset = new Vector2(0,0);
		transform.eulerAngles = new Vector3(0, 0, 0); 
		spriteAnimation.Play ("Fall");
		stopChangingAnimations = true;
	}
	
	/// <summary>
	/// Each case skips Play when its idle clip is already running, so this can be called every
	/// frame without calling Play again.
	/// </summary>
	public void SetCharacterStanding () {
        if (stopChangingAnimations) { return; }

		sprite.offset = new Vector2(0,0);
		switch (currentDirection){
			case GM.directions.left:
			if (!spriteAnimation.IsPlaying( "Idle_Side" ))
				spriteAnimation.Play( "Idle_Side" );
				break;
			case GM.directions.right:
			if (!spriteAnimation.IsPlaying( "Idle_Side" ))
				spriteAnimation.Play( "Idle_Side" );
				break;
			case GM.directions.up:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if (!spriteAnimation.IsPlaying( "Idle_Up" ))
				spriteAnimation.Play( "Idle_Up" );
			break;
			case GM.directions.down:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if (!spriteAnimation.IsPlaying ( "Idle_Down" ))
				spriteAnimation.Play( "Idle_Down" );
				break;
		default:
			print("Unknown direction. Shouldn't get here!!");
			break;
		}
	}

	/// <summary>
	/// x and y are movement input, and pushing selects push or pull clips instead of walking. With
	/// both at zero the idle clip is set, and no later branch matches because every branch needs a
	/// nonzero x or y.
	/// </summary>
	public void AnimateCharacter (float x, float y, bool pushing) {
        if (stopChangingAnimations) { return; }

		if (x == 0 && y == 0)
			SetCharacterStanding();
		
		// y is scaled by .75 before it goes to Utils.AbsGreater. A true result takes the side
		// branches, and a false one takes the vertical branches.
		if (Utils.AbsGreater(x, y * .75f)) {
			if (x > 0f) {
				// While pushing, direction and rotation are not updated, so the character keeps
				// facing the block. The clip is Push when the movement matches the stored facing
				// and Pull otherwise.
				if (!pushing) {
					if (!spriteAnimation.IsPlaying ("Walk_Side")) {
						spriteAnimation.Play ("Walk_Side");
						// The offset is reset only when the walk clip starts, not on every frame
						// of walking.
						sprite.offset = new Vector2(0,0);
					}
					currentDirection = GM.directions.right;
					transform.eulerAngles = new Vector3(0, 0, 0);
				} else {
					if (currentDirection == GM.directions.right ) {
						if (!spriteAnimation.IsPlaying ("Push_Side"))
							spriteAnimation.Play("Push_Side");
					} else {
						if (!spriteAnimation.IsPlaying ("Pull_Side"))
							spriteAnimation.Play("Pull_Side");
					}
					// Both side push and side pull clips are drawn shifted 15 units along x.
					sprite.offset = new Vector2(-15,0);
				}
			} else  if (x < 0f) {
				if (!pushing) {
					if (!spriteAnimation.IsPlaying ("Walk_Side")) {
						spriteAnimation.Play ("Walk_Side");
						sprite.offset = new Vector2(0,0);
					}
					currentDirection = GM.directions.left;
					transform.eulerAngles = new Vector3(0, 180, 0);
				} else {
					if (currentDirection == GM.directions.left ) {
						if (!spriteAnimation.IsPlaying ("Push_Side"))
							spriteAnimation.Play("Push_Side");
					} else {
						if (!spriteAnimation.IsPlaying ("Pull_Side"))
							spriteAnimation.Play("Pull_Side");
					}
					sprite.offset = new Vector2(-15,0);

				}
			}
		}
		
		else {
			if (y > 0f) {
				if (!pushing) {
					if (!spriteAnimation.IsPlaying ("Walk_Up")) {
						spriteAnimation.Play ("Walk_Up");
						sprite.offset = new Vector2(0,0);
					}
					currentDirection = GM.directions.up;
					transform.eulerAngles = new Vector3(0, 0, 0);
				} else {
					if (currentDirection == GM.directions.up ) {
						if (!spriteAnimation.IsPlaying ("Push_Up"))
							spriteAnimation.Play("Push_Up");
					} else {
						if (!spriteAnimation.IsPlaying ("Pull_Down"))
							spriteAnimation.Play("Pull_Down");
					}
					sprite.offset = new Vector2(0, 0);

				}
			} else if (y < 0f) {
				if (!pushing) {
					if (!spriteAnimation.IsPlaying ("Walk_Down")) {
						spriteAnimation.Play ("Walk_Down");
						sprite.offset = new Vector2(0,0);
					}
					currentDirection = GM.directions.down;
					transform.eulerAngles = new Vector3(0, 0, 0);
				} else {
					// Pushing down keeps a zero offset, while pulling with downward input plays
					// Pull_Up shifted 15 units up.
					if (currentDirection == GM.directions.down ) {
						if (!spriteAnimation.IsPlaying ("Push_Down"))
							spriteAnimation.Play("Push_Down");
						sprite.offset = new Vector2(0, 0);
					} else {
						if (!spriteAnimation.IsPlaying ("Pull_Up"))
							spriteAnimation.Play("Pull_Up");
						sprite.offset = new Vector2(0, 15);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Follows the same pattern as SetCharacterStanding. It does not reset the sprite offset, so a
	/// push offset of -15 stays in place. Slam and Slide below work the same way.
	/// </summary>
	public void StartChargeAnimation () {
        if (stopChangingAnimations) { return; }

		switch (currentDirection){
		case GM.directions.left:
			if( !spriteAnimation.IsPlaying( "Charge_Side" ) )
				spriteAnimation.Play( "Charge_Side" );
			break;
		case GM.directions.right:
			if( !spriteAnimation.IsPlaying( "Charge_Side" ) )
				spriteAnimation.Play( "Charge_Side" );
			break;
		case GM.directions.up:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if( !spriteAnimation.IsPlaying( "Charge_Up" ) )
				spriteAnimation.Play( "Charge_Up" );
			break;
		case GM.directions.down:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if( !spriteAnimation.IsPlaying( "Charge_Down" ) )
				spriteAnimation.Play( "Charge_Down" );
			break;
		default:
			print("Unknown direction. Shouldn't get here!!");
			break;
		}
	}
	
	public void StartSlamAnimation () {
        if (stopChangingAnimations) { return; }

		switch (currentDirection){
		case GM.directions.left:
			if( !spriteAnimation.IsPlaying( "Slam_Side" ) )
				spriteAnimation.Play( "Slam_Side" );
			break;
		case GM.directions.right:
			if( !spriteAnimation.IsPlaying( "Slam_Side" ) )
				spriteAnimation.Play( "Slam_Side" );
			break;
		case GM.directions.up:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if( !spriteAnimation.IsPlaying( "Slam_Up" ) )
				spriteAnimation.Play( "Slam_Up" );
			break;
		case GM.directions.down:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if( !spriteAnimation.IsPlaying( "Slam_Down" ) )
				spriteAnimation.Play( "Slam_Down" );
			break;
		default:
			print("Unknown direction. Shouldn't get here!!");
			break;
		}
	}

	public void StartSlideAnimation () {
        if (stopChangingAnimations) { return; }

		switch (currentDirection){
		case GM.directions.left:
			if( !spriteAnimation.IsPlaying( "Slide_Side" ) )
				spriteAnimation.Play( "Slide_Side" );
			break;
		case GM.directions.right:
			if( !spriteAnimation.IsPlaying( "Slide_Side" ) )
				spriteAnimation.Play( "Slide_Side" );
			break;
		case GM.directions.up:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if( !spriteAnimation.IsPlaying( "Slide_Up" ) )
				spriteAnimation.Play( "Slide_Up" );
			break;
		case GM.directions.down:
			transform.eulerAngles = new Vector3(0, 0, 0); 
			if( !spriteAnimation.IsPlaying( "Slide_Down" ) )
				spriteAnimation.Play( "Slide_Down" );
			break;
		default:
			print("Unknown direction. Shouldn't get here!!");
			break;
		}
	}

    /// <summary>
    /// Resumes or pauses whatever clip is current, and ignores the latch.
    /// </summary>
    public void StartPushing() {
        spriteAnimation.Resume();
    }

    public void StopPushing() {
        spriteAnimation.Pause();
    }

	/// <summary>
	/// Does not check the latch, so it can start even after Success or Die.
	/// </summary>
	public void DigDown () {
		StartCoroutine(DigDownAnimation());
	}

	/// <summary>
	/// Splits the Dig_Down clip length into two waits. For example, a 1.5 s clip gives 1.0 s before
	/// z is locked and 0.5 s before Dirt_Loop starts. The length is read straight after Play so
	/// that it belongs to Dig_Down.
	/// </summary>
	IEnumerator DigDownAnimation () {
		stopChangingAnimations = true;
		spriteAnimation.Play( "Dig_Down" );
		float waitTime = GetCurrentAnimationLength();
		yield return new WaitForSeconds(waitTime / 3f * 2f);
		// A DigUp during the waits has already unlocked the animations and ends the dig.
		if (!stopChangingAnimations) yield break;
		
		lockZAxis = true;
		
		yield return new WaitForSeconds(waitTime / 3f);
		if (!stopChangingAnimations) yield break;

		spriteAnimation.Play ("Dirt_Loop");
	}

	/// <summary>
	/// Clears both the z lock and the latch, so movement and action clips work again. Local z is
	/// set to 0 to undo the lowered height.
	/// </summary>
	public void DigUp () {
		lockZAxis = false;
		Vector3 newPosition = transform.localPosition;
		newPosition.z = 0;
		transform.localPosition = newPosition;

		currentDirection = GM.directions.down;
		
		sprite.offset = new Vector2(0,0);
		transform.eulerAngles = new Vector3(0, 0, 0); 
		spriteAnimation.Play( "Dig_Up" );

		stopChangingAnimations = false;
	}

	/// <summary>
	/// Returns 0 when no clip is current, which makes the dig waits finish at once.
	/// </summary>
	public float GetCurrentAnimationLength () {
		if (spriteAnimation.GetCurrentAnimation() != null)
			return spriteAnimation.GetCurrentAnimation().length;
		else
			return 0;
	}

	/// <summary>
	/// Ignores the latch and resets offset and rotation. The returned clip length lets callers wait
	/// for the clip to finish.
	/// </summary>
	public float PlayAnimation ( string name ) {
		sprite.offset = new Vector2(0,0);
		transform.eulerAngles = new Vector3(0, 0, 0); 
		spriteAnimation.Play( name );
		return GetCurrentAnimationLength();
	}
}
