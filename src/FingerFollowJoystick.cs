using UnityEngine;

/// <summary>
/// Finger-follow style: while the pointer is held, joystickPosition points from the selected
/// character to the finger, and is zero once the character is under it. The move keys work as well.
/// </summary>
public class FingerFollowJoystick : MonoBehaviour {
	
	private const float DEAD_ZONE = 20f;	// world units around the finger where the character stops
	
	public Vector2 joystickPosition = Vector2.zero;
	
	private bool held = false;
	
	public void Update()
	{
		joystickPosition = Vector3.ClampMagnitude(new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0f), 1f);
		
		// A press on the action or cycle button, or a pinch, does not steer.
		if(Input.GetMouseButtonDown(0) && Input.touchCount <= 1 && GM.IM.checkInputBounds(Input.mousePosition))
			held = true;
		if(!Input.GetMouseButton(0) || Input.touchCount > 1)
			held = false;
		
		Player_Movement character = Character_Selector.selectedCharacter;
		if(held && character != null && Camera.main != null)
		{
			Vector2 toFinger = Camera.main.ScreenToWorldPoint(Input.mousePosition) - character.transform.position;
			joystickPosition = (toFinger.magnitude > DEAD_ZONE) ? toFinger.normalized : Vector2.zero;
		}
	}
}
