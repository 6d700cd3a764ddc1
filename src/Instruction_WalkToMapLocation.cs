using UnityEngine;

/// <summary>
/// Moves a character by linear interpolation over the duration, using its controller so collisions
/// still apply.
/// </summary>
public class Instruction_WalkToMapLocation : MonoBehaviour {
	
	public Cutscene_Manager.CutsceneCharacter character;
	public Transform mapLocation;
	public float duration;
	
	private Vector3 startingPosition;
	private float remainingDuration;
	
	public void Start () 
	{
		startingPosition = character.tr.position;
		remainingDuration = duration;
	}
	
	public void Update () 
	{
		// if we are done walking, then delete the walk instruction
		if(remainingDuration < 0)
		{
			character.anim.AnimateCharacter(0,0,false);
			GameObject.Destroy(gameObject);
			return;
		}
		
		// A duration of 0 goes to the location on the first frame.
		Vector3 newPosition = Vector3.Lerp (startingPosition, mapLocation.position, duration > 0 ? 1- (remainingDuration / duration) : 1);
		Vector3 moveAmount = newPosition - character.tr.position;
		
		// Moving by the difference from the current position means a blocked step does not pile
		// up; the character keeps moving towards the interpolated point.
		character.controller.Move(moveAmount);
		character.anim.AnimateCharacter(moveAmount.x, moveAmount.y,false);
		remainingDuration -= Time.deltaTime;
	}
}
