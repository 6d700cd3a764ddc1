/*
 * Turns touch or mouse input into a single movement vector for the game and handles taps and
 * clicks around it. One object is created on demand through Instance and kept across scene loads.
 * Awake adds three joystick components, and SetInputType enables exactly one of them and sets the
 * snapping and waypoint flags. inputPosition reads the enabled joystick and snaps the result.
 * Update and LateUpdate keep the per-frame tap, click and timer state current, and the lifecycle
 * callbacks trigger saves.
 */
using UnityEngine;
using PlayHaven;

public class Input_Manager : MonoBehaviour {
	
	public enum InputType
	{
		SwipeJoystick = 1,
		FingerFollowJoystick = 2,
		DrawJoystick = 3,
	};

	private const float MOUSE_HIDE_TIME = 3f;
	private Vector3    prevMousePos     = Vector3.zero;

	
	public static bool useWaypoints = false;
	public bool SnapToCompass = false;
	public bool SnapToSixteen = false;
	public static bool AlignToGrid = false;


	static public bool controllerPresent = false;
	
	
	
	private float mouseHideTimer = 0f;
	
	/// <summary>
	/// Set in Awake to 0.3 inch in pixels, for example 326 dpi gives about 97.8; 50 is used when
	/// the screen reports no dpi.
	/// </summary>
	private float doubleTapDistanceThreshold = 0f;
	
	
	/// <summary>
	/// Any value above 0.35 disarms double-tap detection, so 1 is written wherever the pending tap
	/// must be dropped.
	/// </summary>
	private float sinceLastTapTime = 0f;
	private Vector3 lastTapLocation = Vector3.zero;
	
	private Vector3 mousePos = Vector3.zero;
	private Collider currentClickCollider = null;
	
	
	private static Input_Manager _instance = null;
	public static Input_Manager Instance
	{
		
		get
		{
			// Outside play mode no container is created, so this can return null.
			if(_instance == null && Application.isPlaying)
			{
				GameObject instanceContainer = new GameObject("InputManagerContainer");
				DontDestroyOnLoad( instanceContainer );
				instanceContainer.AddComponent( typeof( Input_Manager ) );
				_instance = instanceContainer.GetComponent<Input_Manager>();
			}
			
			return _instance;
		}
		
	}

	private SwipeJoystick 			swipeJoystick;
	private FingerFollowJoystick 	fingerFollowJoystick;
	public DrawJoystick 			drawJoystick;

	public  InputType 				currentInputType;
	
	private Vector2 				_inputPosition; 
	
	public void Awake()
	{
		swipeJoystick       = gameObject.AddComponent<SwipeJoystick>();
		fingerFollowJoystick = gameObject.AddComponent<FingerFollowJoystick>();
		drawJoystick  = gameObject.AddComponent<DrawJoystick>();
				

		// A missing key reads as 0 and falls back to DrawJoystick. currentInputType starts at 0,
		// which matches no member, so this first call never hits the early return.
		int savedInput = PlayerPrefs.GetInt("InputPreference", 0);
		if(savedInput > 0)
		{
			SetInputType((InputType)savedInput);
		}
		else
		{
			SetInputType(InputType.DrawJoystick);
		}

	
		
		if(Screen.dpi>0)
		{
			doubleTapDistanceThreshold = Screen.dpi * 0.3f;
		}
		else 
		{
			doubleTapDistanceThreshold = 50;
		}
		
		_inputPosition = Vector2.zero;		
	}
	
	public void OnLevelWasLoaded()
	{
		// Re-applies the action button visibility for the new scene and clears firstInput, so the
		// timer starts again on the next real input.
		SetupActionButton();
		
		int currentZone = Utils.ZoneToInt(Application.loadedLevelName);
		if(currentZone > 0)
		{
			GM.SG.SaveToDisk();
		}

		firstInput = false;
	}

	bool firstInput = false;
	
	public void Update()
	{
		CheckForController();
		
		// The timer starts on the first frame with non-zero joystick input or with at least one
		// waypoint on the selected character.
		if(!firstInput)
		{
			if(Character_Selector.selectedCharacter!=null)
				if(inputPosition != Vector2.zero || Character_Selector.selectedCharacter.waypoints.Count>0)
				{
					Timer_Behavior.StartTimer();
					firstInput = true;
				}
			
		}
		
		if(GM.paused)
		{
			sinceLastTapTime = 1f;
		}
	}
	
	
	public void LateUpdate()
	{
		// Runs after every Update, so detectClickOnCollider calls on the release frame still see
		// the collider recorded at press.
		if(Input.GetMouseButtonUp(0))
		{
			currentClickCollider = null;
		}
	}
	
	private void CheckForController()
	{
		if(Input.GetJoystickNames().Length>0)
		{
			controllerPresent = true;
		}
		else controllerPresent = false;
	}
	
	public void SetInputType(InputType type)
	{
		// Each branch enables exactly one joystick. Only DrawJoystick uses waypoints, only
		// SwipeJoystick snaps to sixteen directions, and only DrawJoystick is re-initialised.
		if(type == currentInputType)
			return;
		
		PlayerPrefs.SetInt("InputPreference", (int)type);
		currentInputType = type;
		switch(currentInputType)
		{
		case InputType.FingerFollowJoystick:
			swipeJoystick.enabled = false;
			fingerFollowJoystick.enabled = true;
			drawJoystick.enabled = false;
			useWaypoints = false;
			SnapToCompass = false;
			SnapToSixteen = false;
			break;
		case InputType.SwipeJoystick:
			swipeJoystick.enabled = true;
			fingerFollowJoystick.enabled = false;
			drawJoystick.enabled = false;
			useWaypoints = false;
			SnapToCompass = false;
			SnapToSixteen = true;
			break;
		case InputType.DrawJoystick:
			swipeJoystick.enabled = false;
			fingerFollowJoystick.enabled = false;
			drawJoystick.enabled = true;
			drawJoystick.Init();
			useWaypoints = true;
			SnapToCompass = false;
			SnapToSixteen = false;
			break;
		default:
			break;
		}
		
		SetupActionButton();
	}
	
	
	
	public Vector2 inputPosition
	{
		get{	
		
			switch( currentInputType)
			{
			case InputType.FingerFollowJoystick:
				_inputPosition = fingerFollowJoystick.joystickPosition;
				break;
			case InputType.SwipeJoystick:
				_inputPosition = swipeJoystick.joystickPosition;
				break;
			case InputType.DrawJoystick:
				_inputPosition = drawJoystick.joystickPosition;
				break;
			default:
				break;
			}
			
			// Zero is returned unchanged, because Atan2(0,0) is 0 and would snap to east.
			if(_inputPosition != Vector2.zero)
			{
				
				if(SnapToSixteen)
				{
					angle = Mathf.Atan2(_inputPosition.y, _inputPosition.x);
	
					// Example: input (0.3,-0.3) gives an angle of -π/4, divided by π/8 is -2, plus
					// 16 is index 14, (1,-1) normalized. Atan2 stays within [-π, π], so the index
					// stays within 0..15, and snapping drops the input magnitude.
					compassIndex = Mathf.RoundToInt( angle / PIover8 );
					if(compassIndex<0)
						compassIndex += 16;
	
					_inputPosition = sixteen[compassIndex];
				
				}
				
				if(SnapToCompass)
				{
					angle = Mathf.Atan2(_inputPosition.y, _inputPosition.x);
					compassIndex = Mathf.RoundToInt( angle / PIover4);
						
					if(compassIndex<0)
						compassIndex += 8;
					_inputPosition = compass[compassIndex];
				}

			}
			
			return _inputPosition;
			
		
		}
	}

	
	/// <summary>
	/// Directions run counterclockwise from +x. Entries like (2,1) sit near 26.6°, not exactly
	/// 22.5°.
	/// </summary>
	private Vector2[] sixteen = {new Vector2(1,0),
	                            new Vector2(2,1).normalized, 
	                            new Vector2(1,1).normalized,
	                            new Vector2(1,2).normalized,
			    				new Vector2(0,1),
				    			new Vector2(-1,2).normalized,
					    		new Vector2(-1,1).normalized,
						    	new Vector2(-2,1).normalized,
					    		new Vector2(-1,0),
					    		new Vector2(-2,-1).normalized, 
					    		new Vector2(-1,-1).normalized,
					    		new Vector2(-1,-2).normalized,
					    		new Vector2(0,-1),
					    		new Vector2(1,-2).normalized,
					    		new Vector2(1,-1).normalized,
					    		new Vector2(2,-1).normalized,
								};
								
	private Vector2[] compass = {	new Vector2(1, 0),	//surround four cardinals with normalized for mag = .707
									new Vector2(0.707f,0.707f),
									new Vector2(0,1),
									new Vector2(-0.707f,0.707f),
									new Vector2(-1,0),
									new Vector2(-0.707f,-0.707f),
									new Vector2(0,-1),
									new Vector2(0.707f,-0.707f),
								};

	private float PIover4 = Mathf.PI/4;
	private float PIover8 = Mathf.PI/8;
	private float angle;
	private int compassIndex;
	
	
	
	/// <summary>
	/// Must be polled every frame: the elapsed time only grows in the else branch, which also runs
	/// for presses on the buttons. A second press within 0.35 s and within the distance threshold
	/// returns true and disarms, so a third tap starts a new pair.
	/// </summary>
	public bool detectDoubleTap()
	{
		if( Input.GetMouseButtonDown(0) && checkInputBounds(Input.mousePosition) )
		{
			
			if(sinceLastTapTime <= 0.35f && Vector3.Distance(lastTapLocation, Input.mousePosition) <= doubleTapDistanceThreshold)
			{
				sinceLastTapTime = 1f;
				return true;
			}

			lastTapLocation = Input.mousePosition;
			sinceLastTapTime = 0f;
			
		}
		else
		{
			sinceLastTapTime += Time.deltaTime;
		}
		
		return false;
	}
	
	
	public void resetDoubleTap()
	{
		sinceLastTapTime = 1f;
	}
	
	/// <summary>
	/// Returns true only when press and release both land inside col's bounds and the press was
	/// recorded on col. The point is moved to the bounds' centre depth, so only x and y are tested.
	/// </summary>
	public bool detectClickOnCollider(Collider col)
	{
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
		{
			mousePos = Camera.main.ScreenToWorldPoint( Input.mousePosition );
			mousePos.z = col.bounds.center.z;
			
			if(col.bounds.Contains(mousePos))
			{
				if(Input.GetMouseButtonDown(0))
				{
					currentClickCollider = col;
				}
				else if(Input.GetMouseButtonUp(0) && currentClickCollider == col)
					return true;
			}
		}
		return false;
		
	}
	
	public bool checkInputBounds(Vector3 inputPos)
	{
		// z is zeroed so only screen x and y are tested against the button bounds.
		inputPos.z = 0;
		if( Action_Button.screenBounds.Contains(inputPos))
			return false;
		if( Cycle_Button.screenBounds.Contains(inputPos))
			return false;
		return true;
	}
	
	public void OnApplicationQuit()
	{
		GM.SG.SaveToDisk();
	}
	public void OnApplicationPause(bool pauseState)
	{
		// Saves when the app is paused; on resume a "game_resume" content request is sent if that
		// manager exists.
		if(pauseState)		
		{
			GM.SG.SaveToDisk();
		}
		else
		{
			if(PlayHaven.PlayHavenManager.Instance != null)
				PlayHavenManager.Instance.ContentRequest("game_resume");
		}
	}
	
	
	private void SetupActionButton()
	{		
		// The action button is shown only for SwipeJoystick.
		if(Action_Button_Anchor.instance!=null)
		{
			Action_Button_Anchor.instance.SetActive(currentInputType == InputType.SwipeJoystick);
		}
		
	}
	
}
