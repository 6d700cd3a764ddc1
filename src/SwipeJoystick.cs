using UnityEngine;

/// <summary>
/// Swipe style: while the pointer is held, joystickPosition points from where it went down toward
/// where it is now (Input_Manager snaps it to sixteen headings). The move keys work as well.
/// </summary>
public class SwipeJoystick : MonoBehaviour {
	
	private const float DEAD_ZONE = 10f;	// screen pixels before a drag counts
	private const float MAX_DRAG = 60f;		// the origin is pulled along beyond this, so turning back is quick
	
	public Vector2 joystickPosition = Vector2.zero;
	
	private bool held = false;
	private Vector2 origin;
	
	public void Update()
	{
		joystickPosition = Vector3.ClampMagnitude(new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0f), 1f);
		
		// A press on the action or cycle button, or a pinch, does not steer.
		if(Input.GetMouseButtonDown(0) && Input.touchCount <= 1 && GM.IM.checkInputBounds(Input.mousePosition))
		{
			held = true;
			origin = Input.mousePosition;
		}
		if(!Input.GetMouseButton(0) || Input.touchCount > 1)
			held = false;
		
		if(held)
		{
			Vector2 drag = (Vector2)Input.mousePosition - origin;
			if(drag.magnitude > MAX_DRAG)
				origin = (Vector2)Input.mousePosition - drag.normalized * MAX_DRAG;
			if(drag.magnitude > DEAD_ZONE)
				joystickPosition = drag.normalized;
		}
	}
}
