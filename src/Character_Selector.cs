using UnityEngine;

public class Character_Selector : MonoBehaviour
{
	/// <summary>
	/// Compared against world-space distance in detectCharacterTap, since the tap is converted with
	/// ScreenToWorldPoint.
	/// </summary>
	private const float CHARACTER_SELECT_DISTANCE = 100f; // points on screen to be considered a "touch" on the target
	private const float SELECT_ZOOM_SPEED = 5f;
	
	private const float KEYBOARD_PAN_ACCELERATION = 30000f;
	private const float KEYBOARD_PAN_DRAG = 15000f;
	private const float MOUSE_PAN_DRAG = 3000f;
	private const float MAX_PAN_SPEED = 2000f;

	private float characterGlowEmissionRate = 1.8f;
	
	private const float camZoomOutFactor = 1.5f;
	private float camPanDrag = 3000f;
	
	/// <summary>
	/// False while a zoom tween runs; tweenFinished sets it back, so input during the tween is
	/// ignored.
	/// </summary>
	public static bool selectAllowed = true;
	
	private static Player_Movement _selectedCharacter = null; // the character currently selected
	/// <summary>
	/// Fixed four slots; empty slots stay null and every loop skips them.
	/// </summary>
	public static Player_Movement[] characters = new Player_Movement[4];
	public static Character_Selector instance = null; // singleton
	
	private Camera cam; // target camera
	private GameObject camObject;
	
	private SimpleFollowTransform2d camFollow;
	private float camOrigSize;
	private bool inOverviewMode = false;
	
	private bool justClickedCharButton;
	
	private Pause_Button pauseBtn;
	private bool pauseAfterZoomIn = false;
	
	private bool isPanning = false;
	
	private Vector3 camTargetPosition;
	
	private Vector3 panOrigin;
	private Vector3 camVelocity;
	
	private float startDistance;
	private float curDistance;
	private float startTime;
	private float pinchDistanceThreshold;
	private float pinchPerc;
	private bool pinching = false;
	private bool justPinched = false;
	
	// For keyboard controlls
	private float dpadSelectDelay;
	
	// Properties
	public static Player_Movement selectedCharacter
	{
		get
		{
			return _selectedCharacter;
		}
		// Before an instance exists only the field is set; afterwards the camera follow target and
		// double-tap state are updated as well.
		set
		{
			if(Character_Selector.instance == null)
				_selectedCharacter = value;
			else
				Character_Selector.instance.selectCharacter(value);
		}
	}
	
	
	// Methods
	
	// Awake
	private void Awake()
	{
		Character_Selector.instance = this;
		_selectedCharacter = null; // no characters selected at first
		
		// The camera
		cam = Camera.main;
		camObject = cam.gameObject;
		camFollow = camObject.transform.parent.GetComponent<SimpleFollowTransform2d>();
		camOrigSize = cam.orthographicSize;
		
		// Initialize iTween
		iTween.Init(this.gameObject);
		
		// Dpi is 0 when the platform cannot report it, hence the fixed 120 pixel fallback. At 160
		// dpi a full pinch is 128 pixels.
		if(Screen.dpi > 0)
			pinchDistanceThreshold = Screen.dpi * 0.8f;
		else
			pinchDistanceThreshold = 120f;
	}

	// Update
	private void Update()
	{
		if(selectAllowed)
		{
			checkCharacterHotkeys();
			
			if(inOverviewMode)
			{
				// Zoom in button is released
				if( justClickedCharButton || pauseAfterZoomIn || checkZoomButton() ||
					detectPinch(true) || detectCharacterTap() )
				{
					// Re-engage the follow script
					camFollow.enabled = true;

					// Animate the map on the X and Y components
					iTween.MoveTo(camObject, iTween.Hash("position", new Vector3(0f, 0f, 0f), "isLocal", true,
						"time", 0.5f, "easeType", iTween.EaseType.easeInOutSine));

					// Turn off the selected character glow
					for(int i = 0; i < 4; i++)
					{
						if(characters[i] != null)
							characters[i].characterSelectGlow.emissionRate = 0f;
					}
					
					// Animate the camera's zoom, then allow selects again in the animation's OnComplete handler
					float duration;
					iTween.EaseType easeType;
					if(justPinched)
					{
						duration = 0.25f;
						easeType = iTween.EaseType.easeOutSine;
					}
					else
					{
						duration = 0.5f;
						easeType = iTween.EaseType.easeInOutSine;
					}
					
					iTween.ValueTo(this.gameObject, iTween.Hash("from", cam.orthographicSize, "to", camOrigSize,
						"time", duration, "onUpdate", "UpdateOrthoSize", "onComplete", "tweenFinished", "easeType", easeType));
					
					// Flag selects as done
					selectAllowed = false;
					
					// Leave the overview mode
					this.inOverviewMode = false;
				}
			}
			else
			{
				if(checkZoomButton() || detectPinch(false))
				{
					// Disable the follow script
					camFollow.enabled = false;
					
					// Update the camera and map to the centered position over the selected character
					// Animate the map on the X and Y components
					camTargetPosition = clampToMapBounds(selectedCharacter.tr.position);
					iTween.MoveTo(camObject, iTween.Hash("position", camTargetPosition,
						"time", 0.5f, "easeType", iTween.EaseType.easeInOutSine));
					
					// Make the selected character glow
					for(int i = 0; i < 4; i++)
					{
						if(characters[i] != null)
						{
							characters[i].characterSelectGlow.emissionRate = characterGlowEmissionRate;
							
							// Due to a bug in the very first level where only the joker was visible, this little bit of code seems to fix it.
							characters[i].characterSelectGlow.gameObject.SetActive(false);
							characters[i].characterSelectGlow.gameObject.SetActive(true);
						}
					}
					
					// Animate the camera's zoom, then allow selects again in the animation's OnComplete handler
					float duration;
					iTween.EaseType easeType;
					if(justPinched)
					{
						duration = 0.25f;
						easeType = iTween.EaseType.easeOutSine;
					}
					else
					{
						duration = 0.5f;
						easeType = iTween.EaseType.easeInOutSine;
					}
					
					iTween.ValueTo(this.gameObject, iTween.Hash("from", cam.orthographicSize, "to", camOrigSize * camZoomOutFactor,
						"time", duration, "onUpdate", "UpdateOrthoSize", "onComplete", "tweenFinished", "easeType", easeType));

					// Flag selects as done
					selectAllowed = false;
					
					// Enter the overview mode
					this.inOverviewMode = true;
					
					// pause
					GM.paused = true;
					Pause_Button.pauseAllowed = false;
					
					selectedCharacter.DeactivateCharacter();
				}
			}
		}
		
		// The button click flag lasts a single frame, so a click is consumed by this Update or
		// dropped.
		this.justClickedCharButton = false;
	}
	
	/// <summary>
	/// Panning runs in FixedUpdate, so its velocity maths uses the fixed time step.
	/// </summary>
	private void FixedUpdate()
	{
		if(selectAllowed && inOverviewMode)
			mapDrag();
	}
	
	// Updates the ortho size as the size is tweened
	private void UpdateOrthoSize(float size)
	{
		cam.orthographicSize = size;
		
		// Scaling the camera object with the zoom keeps children of the camera the same apparent
		// size; at 1.5x zoom out the scale is 1.5.
		float scaleFactor = size / camOrigSize;
		camObject.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
	}
	
	private void tweenFinished()
	{
		if(!inOverviewMode)
		{
			selectedCharacter.ActivateCharacter(false);
			
			// Unpause
			GM.paused = false;
			Pause_Button.pauseAllowed = true;
			
			// A pause pressed during overview is deferred until the zoom-in ends; returning early
			// leaves selectAllowed false.
			if(pauseAfterZoomIn)
			{
				pauseAfterZoomIn = false;
				this.pauseBtn.TogglePause();
				return;
			}
		}
		
		selectAllowed = true;
	}
	
	private bool checkZoomButton()
	{
		// With a controller, Zoom acts as hold-to-view; without, each press toggles.
		if(Input_Manager.controllerPresent)
		{
			if(inOverviewMode)
				return !Input.GetButton("Zoom");
			
			return Input.GetButton("Zoom");
		}
		
		return Input.GetButtonDown("Zoom");
	}
	
	// Handle pause button press while in overview mode
	public void pauseButtonPressed(Pause_Button pauseButton)
	{
		if(inOverviewMode)
		{
			pauseAfterZoomIn = true;
			pauseBtn = pauseButton;
		}
	}
	
	// Checks if a character hotkey was pressed
	private void checkCharacterHotkeys()
	{
		for(int i = 0; i < 4; i++)
		{
			if(characters[i] != null)
			{
				if(checkCharacterHotkey(characters[i].activateHotKey))
				{
					// Re-selecting the active character is ignored except in overview, where it
					// still zooms back in.
					if(selectedCharacter != characters[i] || inOverviewMode)
					{
						CharacterButtonClick(characters[i]);
						break;
					}
				}
			}
		}
	}
	
	// check if a single button is pressed
	private bool checkCharacterHotkey(string button)
	{
		if(Input.GetButtonDown(button)) return true;
		
		return false;
	}
	
	// Handles panning the overview map
	private void mapDrag()
	{
		// Mouse is currently down, pan the map
		if(Input.GetMouseButton(0))
		{
			// Handle clicking the mouse down
			if(!isPanning)
			{
				camTargetPosition = camObject.transform.position;
				panOrigin = cam.ScreenToWorldPoint(Input.mousePosition);
				camVelocity = Vector3.zero;
				isPanning = true;
			}
		}
		else isPanning = false;
		
		Vector3 panDiff;
		
		// If panning, base movement on mouse
		if(isPanning)
		{
			panDiff = panOrigin - cam.ScreenToWorldPoint(Input.mousePosition);
			panDiff.z = 0f;
			
			// Update the target, then smoothly move the camera
			camTargetPosition += (panDiff * 2f);
			camTargetPosition = clampToMapBounds(camTargetPosition);
			
			// Update camVelocity in case the mouse is suddenly released
			camVelocity *= 4f;
			camVelocity += (panDiff / Time.deltaTime);
			camVelocity /= 5f;
			
			// Update camPanDrag for if(when) the mouse is released
			this.camPanDrag = MOUSE_PAN_DRAG;
			
			// Update origin for next frame
			panOrigin = cam.ScreenToWorldPoint(Input.mousePosition);
		}
		else
		{
			// Limit the velocity
			this.camVelocity = Vector3.ClampMagnitude(this.camVelocity, MAX_PAN_SPEED);
			
			// Update the map's position
			if(camVelocity.magnitude > 10f)
			{
				// Determine the drag
				panDiff = camVelocity.normalized * camPanDrag * Time.deltaTime;
				
				// Apply drag, to a max of stopping the slider
				if(panDiff.magnitude < camVelocity.magnitude)
					camVelocity -= panDiff;
				else
					camVelocity = Vector3.zero;
				
				camTargetPosition += camVelocity * Time.deltaTime;
				camTargetPosition = clampToMapBounds(camTargetPosition);
			}
		}
		
		// Smoothly animate the map
		if( (camObject.transform.position - camTargetPosition).magnitude > 10f )
			iTween.MoveUpdate(camObject, iTween.Hash("position", camTargetPosition, "easeType", iTween.EaseType.linear, "time", camZoomOutFactor));
	}
	
	/// <summary>
	/// GM.mapBounds is read as minX, maxX, minY, maxY. Z is always returned as 0.
	/// </summary>
	private Vector3 clampToMapBounds(Vector3 pos)
	{
		Vector3 clamped = new Vector3();
		
		clamped.x = Mathf.Clamp(pos.x, GM.mapBounds[0], GM.mapBounds[1]);
		clamped.y = Mathf.Clamp(pos.y, GM.mapBounds[2], GM.mapBounds[3]);
		
		return clamped;
	}
	
	// Determines if the player clicked on a character in the overview mode
	private bool detectCharacterTap()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 inputPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 origCamPosition = camObject.transform.position;
			Vector3 charPos;
			for(int i = 0; i < 4; i++)
			{
				if(characters[i] != null)
				{
					charPos = characters[i].tr.position;
					
					// If the click was close to the character, select it and move the follow target onto it
					if(Vector2.Distance(inputPosition, charPos) <= Character_Selector.CHARACTER_SELECT_DISTANCE)
					{
						// Allow the player to control the character
						selectCharacter(characters[i]);
						
						// Flatten the position onto the camera plane
						charPos.z = 0;
						
						camFollow.transform.position = charPos;
						
						// Restore the camera's position
						camObject.transform.position = origCamPosition;
						
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// invert true detects a spread (zoom in from overview), false a pinch (zoom out). The preview
	/// size moves between the original size and 1.5x; passing half way triggers the zoom.
	/// </summary>
	private bool detectPinch(bool invert)
	{
		bool doZoom = false;

		if(Input.touchCount >= 2)
		{
			Vector3 touchA = Input.GetTouch(0).position;
			Vector3 touchB = Input.GetTouch(1).position;
			
			// After a zoom triggers, justPinched blocks another until fewer than two touches
			// remain.
			if(!justPinched && GM.IM.checkInputBounds(touchA) && GM.IM.checkInputBounds(touchB))
			{
				if(pinching)
				{
					curDistance = Vector2.Distance(touchA, touchB);
					
					// Either zoom in (standard) or out (inverted)
					if(invert)
					{
						pinchPerc = iTween.FloatUpdate(pinchPerc, Mathf.Clamp((curDistance - startDistance) / pinchDistanceThreshold, 0f, 1f), SELECT_ZOOM_SPEED);
						// pinchPerc 1 yields 1.5x minus 0.5x, that is the original size.
						UpdateOrthoSize((camOrigSize*camZoomOutFactor) - ((camOrigSize*0.5f)*pinchPerc));
					}
					else
					{
						pinchPerc = iTween.FloatUpdate(pinchPerc, Mathf.Clamp((startDistance - curDistance) / pinchDistanceThreshold, 0f, 1f), SELECT_ZOOM_SPEED);
						UpdateOrthoSize(camOrigSize + ((camOrigSize*0.5f)*pinchPerc));
					}
	
					// Here we go
					if(pinchPerc > 0.5f)
					{
						doZoom = true;
						justPinched = true;
					}
				}
				else
				{
					pinching = true;
					pinchPerc = 0f;
					startDistance = Vector2.Distance(touchA, touchB);
					curDistance = startDistance;
				}
			}
		}
		else
		{
			startDistance = 0f;
			curDistance = 0f;
			
			pinching = false;
			justPinched = false;
			
			// Eases the preview back when fingers lift, unless the joystick is moving the camera.
			if(!DrawJoystick.drawJoystickAdjustingCamera)
			{
				if(invert)
				{
					if(cam.orthographicSize < camOrigSize*camZoomOutFactor)
						UpdateOrthoSize( iTween.FloatUpdate(cam.orthographicSize, camOrigSize*camZoomOutFactor, SELECT_ZOOM_SPEED) );
				}
				else
				{
					if(cam.orthographicSize > camOrigSize)
						UpdateOrthoSize( iTween.FloatUpdate(cam.orthographicSize, camOrigSize, SELECT_ZOOM_SPEED) );
				}
			}
		}
		
		return doZoom;
	}
	
	// Select a new character
	private void selectCharacter(Player_Movement character)
	{
		_selectedCharacter = character;
		camFollow.followTransform = character.transform;
		
		// Reset double tap
		GM.IM.resetDoubleTap();
	}
	
	// Cycles to the next available character
	public void cycleCharacter(bool reverse = false)
	{
		// Get the index of the current character to cycle from
		int index = System.Array.IndexOf(characters, selectedCharacter);
		
		// Deactivate the current character
		selectedCharacter.DeactivateCharacter();
		_selectedCharacter = null;
				
		// Select the next character by cycling the index
		while(selectedCharacter == null)
		{
			if(reverse)
			{
				index--;
				// Adding 4 wraps -1 to 3; C# % keeps the sign, so it is not used for the reverse
				// step.
				if(index < 0)
					index += 4;
			}
			else
			{
				index++;
				index %= 4;
			}
			
			if(characters[index] != null)
			{
				selectCharacter(characters[index]);
				selectedCharacter.ActivateCharacter(false);
			}
		}
	}

	// Handle a click on the character buttons (in the overview mode)
	public void CharacterButtonClick(Player_Movement character)
	{
		// If we are selecting the currently selected character, we just aren't going to do anything
		if(Character_Selector.selectAllowed)
		{
			if(inOverviewMode)
			{
				Character_Selector.instance.selectCharacter(character);
				
				this.justClickedCharButton = true;
			}
			else
			{
				if(selectedCharacter != character)
				{
					selectedCharacter.DeactivateCharacter();
					Character_Selector.instance.selectCharacter(character);
					selectedCharacter.ActivateCharacter(false);
				}
			}
		}
	}
	
	//! Static/Self Destruction
	// OnDestroy
	public void OnDestroy()
	{
		// The array is static and would otherwise keep destroyed characters into the next scene.
		characters = new Player_Movement[4];
		instance = null;
		Resources.UnloadUnusedAssets();
	}
}
