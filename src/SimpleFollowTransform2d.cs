/*
 * Eases this object toward followTransform on the chosen axes each frame with Vector3.SmoothDamp,
 * taking about smoothTime seconds to catch up.
 */
using UnityEngine;

public class SimpleFollowTransform2d : MonoBehaviour {
	
	public Transform followTransform;	

	private Transform myTransform;
	public float smoothTime = 0.3f;	
	public bool x = true;	
	public bool y = true;
	public bool z = false;

	private Vector3 velocity = Vector3.zero;


	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {	
		if (followTransform != null) {
			// An axis that is turned off takes this object's own coordinate, so it gets no pull
			// toward the target.
			Vector3 targetPos = new Vector3(x ? followTransform.position.x : myTransform.position.x,
				y ? followTransform.position.y : myTransform.position.y,
				z ? followTransform.position.z : myTransform.position.z);
			
			myTransform.position = Vector3.SmoothDamp (myTransform.position, targetPos, ref velocity, smoothTime);
		}
	}
}
