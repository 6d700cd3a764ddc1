using UnityEngine;

/// <summary>
/// Clears camera following, tweens the camera to the target, then follows the target and removes
/// itself.
/// </summary>
public class Instruction_FocusCamera : MonoBehaviour {

	public float duration;
	public Transform target;
	public SimpleFollowTransform2d camFollow;
	
	public void Start()
	{
		camFollow.followTransform = null;
		Vector3 targetPos = target.position;
		// Z is flattened to 0, so the camera rig is assumed to stay at zero depth.
		targetPos.z = 0f;
		// FocusTweenEnd is called by name on this object when the camera's tween ends.
		iTween.MoveTo(camFollow.gameObject, iTween.Hash("position",targetPos,"easeType","easeOutCubic","time",duration,"oncomplete","FocusTweenEnd","oncompletetarget",gameObject));
	}
	
	public void FocusTweenEnd()
	{
		camFollow.followTransform = target;
		Destroy (gameObject);
	}
}
