using UnityEngine;

/// <summary>
/// Draw style: a drag draws a path of world points into the selected character's waypoints, a tap
/// walks to one point, and a tap on an activated block glow grabs that block. While the pointer is
/// down a sprite object with a trigger follows it, so bubbles and glows show what it passes over.
/// The move keys give joystickPosition.
/// </summary>
public class DrawJoystick : MonoBehaviour {
	
	private const float POINT_SPACING = 20f;	// world units between drawn points
	private const float TAP_DISTANCE = 20f;		// screen pixels a tap may wander
	private const float SPRITE_RADIUS = 30f;
	private const float DOUBLE_TAP_TIME = 0.35f;	// as Input_Manager.detectDoubleTap
	// Where the sprite waits while hidden, so that leaving sends the trigger exits.
	private static readonly Vector3 PARKED_POSITION = new Vector3(-100000f, -100000f, 0f);
	
	public static bool joystickVisible = false;
	public static bool currentCharacterNiko = false;
	/// <summary>
	/// Would be set while this joystick moves the camera; it never does.
	/// </summary>
	public static bool drawJoystickAdjustingCamera = false;
	
	public Vector2 joystickPosition = Vector2.zero;
	/// <summary>
	/// The block Niko holds: its glow is not offered to taps.
	/// </summary>
	[HideInInspector]
	public Collider ignoreCollider = null;
	
	private GameObject joystickSprite;
	private bool drawing = false;
	private Vector3 pressPosition;
	private Vector3 lastPoint;
	private float lastTapTime = -1f;
	
	/// <summary>
	/// Runs inside Input_Manager.Awake and at every switch to this style, so it touches neither GM
	/// nor Input_Manager.Instance and builds the sprite only once.
	/// </summary>
	public void Init()
	{
		if(joystickSprite == null)
		{
			joystickSprite = new GameObject("DrawJoystickSprite");
			joystickSprite.transform.parent = transform;
			SphereCollider col = joystickSprite.AddComponent<SphereCollider>();
			col.isTrigger = true;
			col.radius = SPRITE_RADIUS;
			// A trigger only meets other triggers through a rigidbody.
			joystickSprite.AddComponent<Rigidbody>().isKinematic = true;
		}
		drawing = false;
		HideSprite();
	}
	
	public void OnDisable()
	{
		drawing = false;
		HideSprite();
	}
	
	public void Update()
	{
		joystickPosition = Vector3.ClampMagnitude(new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), 0f), 1f);
		
		Player_Movement character = Character_Selector.selectedCharacter;
		currentCharacterNiko = character != null && character is Niko_Player_Movement;
		
		// This one draws only while waypoints are in use.
		if(!Input_Manager.useWaypoints || Camera.main == null || character == null || GM.paused || Input.touchCount > 1)
		{
			drawing = false;
			HideSprite();
			return;
		}
		
		Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		point.z = point.y + GM.zOffset;
		
		if(Input.GetMouseButtonDown(0) && GM.IM.checkInputBounds(Input.mousePosition))
		{
			drawing = true;
			pressPosition = Input.mousePosition;
			lastPoint = point;
			character.waypoints.Clear();
		}
		
		if(!drawing)
			return;
		
		joystickVisible = true;
		joystickSprite.transform.position = point;
		
		if(Input.GetMouseButton(0))
		{
			// Once the pointer has moved off the press spot, every step of POINT_SPACING becomes a
			// point of the path, which the character walks while it is being drawn.
			if(Vector3.Distance(pressPosition, Input.mousePosition) > TAP_DISTANCE && Vector2.Distance(lastPoint, point) >= POINT_SPACING)
			{
				character.waypoints.Add(point);
				lastPoint = point;
			}
		}
		else
		{
			drawing = false;
			if(Vector3.Distance(pressPosition, Input.mousePosition) <= TAP_DISTANCE)
			{
				// The second tap of a double tap is the character's action, not a move.
				bool secondTap = lastTapTime >= 0f && Time.realtimeSinceStartup - lastTapTime <= DOUBLE_TAP_TIME;
				lastTapTime = secondTap ? -1f : Time.realtimeSinceStartup;
				if(!secondTap && !TapBlockGlow(point))
					character.waypoints.Add(point);
			}
			else if(Vector2.Distance(lastPoint, point) > 1f)
			{
				character.waypoints.Add(point);
			}
			HideSprite();
		}
	}
	
	private bool TapBlockGlow(Vector3 point)
	{
		foreach(Block_Glow glow in FindObjectsOfType<Block_Glow>())
		{
			Collider col = glow.collider;
			if(!glow.activated || col == null || (ignoreCollider != null && glow.transform.parent.collider == ignoreCollider))
				continue;
			// Depth comes from the glow, so only x and y decide.
			point.z = col.bounds.center.z;
			if(col.bounds.Contains(point))
			{
				glow.Action();
				return true;
			}
		}
		return false;
	}
	
	private void HideSprite()
	{
		joystickVisible = false;
		if(joystickSprite != null)
			joystickSprite.transform.position = PARKED_POSITION;
	}
}
