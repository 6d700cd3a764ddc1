using UnityEngine;

public class SmoothCameraController2d : MonoBehaviour {
	
	public Transform targetTransform;
	
	public float nCurrentNormalizedCameraShiftX = 0; //this works within [-1, 1], where extremes are the minimum / maximum pan of the camera about its axis.
	public float nCurrentNormalizedCameraShiftY = 0; //this works within [-1, 1], where extremes are the minimum / maximum pan of the camera about its axis.
	
	public float nSmoothTime = 0.15f;
	public float nTargetDampenRate = 0.4f;
	public float nNonLatchSmoothTime = 1.0f;
	
	public float nCameraShiftX = 125f;
	public float nCameraShiftY = 85f;	
	public float nMaxCameraSpeed = 300f;
	
	public bool bTargetMoving = true;
	
	private Vector3 v3Velocity = Vector3.zero;
	private Vector3 v3TargetPosition = Vector3.zero;
	
	void Update(){
		if(bTargetMoving){
			v3TargetPosition = Vector3.zero;
			v3TargetPosition.x = nCurrentNormalizedCameraShiftX * nCameraShiftX;
			v3TargetPosition.y = nCurrentNormalizedCameraShiftY * nCameraShiftY;
			// The shift is in the target's local space. With shift 0.5 on X it is 62.5 local
			// units, and TransformPoint turns that into a world position.
			v3TargetPosition = targetTransform.TransformPoint( v3TargetPosition );
			// velocity carries over between frames. nMaxCameraSpeed caps the movement at 300 units
			// per second by default.
			transform.position = Vector3.SmoothDamp(transform.position, v3TargetPosition, ref v3Velocity, nSmoothTime, nMaxCameraSpeed);
		}
		else{
			//we're no longer "latched" but we should allow the camera to hang off to the side while we return back to the shift position...
			transform.position = Vector3.SmoothDamp(transform.position, v3TargetPosition, ref v3Velocity, nNonLatchSmoothTime, nMaxCameraSpeed);
		}
	}
	
	/// <summary>
	/// Only the first call acts; later calls are ignored while bTargetMoving stays false. After
	/// this, Update eases toward a fixed world point and no longer follows the target.
	/// </summary>
	public void JoystickLatchLost(){
		//this virtual joystick lost its latch over to this camera.
		//we should recalculate the camera so that it returns back to a smoothed position based on its ideal shift offset (from the player character)
		//and from its last known position.
		
		//note that this could be triggered several times, so we should make sure the code inside this is only called once.
		if( !bTargetMoving ){
			return;
		}
		bTargetMoving = false;
		
		v3TargetPosition = Vector3.zero;
		v3TargetPosition.x = nCurrentNormalizedCameraShiftX * nCameraShiftX;
		v3TargetPosition.y = nCurrentNormalizedCameraShiftY * nCameraShiftY;
		v3TargetPosition = targetTransform.TransformPoint( v3TargetPosition );
		
		//instead of fully calculating the ideal return position for the camera, we shouldn't fully return the camera if it's following a pan from a mouse release.
		v3TargetPosition = transform.position + ( (v3TargetPosition - transform.position) * nTargetDampenRate );
	}
}
