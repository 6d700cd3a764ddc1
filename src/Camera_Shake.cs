using UnityEngine;

/// <summary>
/// Put on a game camera. ShakeCameras jolts every such camera for a moment in local space, so the
/// parent that follows the character keeps following, and then sets it back where it was.
/// </summary>
public class Camera_Shake : MonoBehaviour {
	
	public float magnitude = 12f;
	public float duration = 0.3f;
	
	private float timer = 0f;
	private Vector3 restPosition;
	
	public static void ShakeCameras()
	{
		foreach(Camera_Shake shaker in FindObjectsOfType<Camera_Shake>())
		{
			if(shaker.enabled)
				shaker.Shake();
		}
	}
	
	public void Shake()
	{
		// A shake during a shake only restarts the timer, so the rest position stays the original.
		if(timer <= 0f)
			restPosition = transform.localPosition;
		timer = duration;
	}
	
	public void LateUpdate()
	{
		if(timer <= 0f)
			return;
		timer -= Time.deltaTime;
		if(timer <= 0f)
		{
			transform.localPosition = restPosition;
			return;
		}
		// The jolt shrinks as the timer runs out.
		Vector3 offset = Random.insideUnitSphere * magnitude * (timer / duration);
		offset.z = 0f;
		transform.localPosition = restPosition + offset;
	}
	
	public void OnDisable()
	{
		if(timer > 0f)
		{
			timer = 0f;
			transform.localPosition = restPosition;
		}
	}
}
