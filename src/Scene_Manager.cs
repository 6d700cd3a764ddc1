using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent scene singleton that spawns characters, counts keys, tracks the current zone and runs
/// scene transition animations.
/// </summary>
public class Scene_Manager : MonoBehaviour {
	
	//共用資訊
	public static Scene_Manager instance = null;//this is only needed for level selection menu screen because data is destroyed when moving to game
	
	//Level 選擇
	public static SGLevel selectedLevel;//we save the selected level in this field so we can spawn the character on load
	public static SGLevel selectedZone;	//saves the zone that we want to have shown upon level load...
	public string[] CharacterPrefabs;	//the script will assume that the indices of the character prefabs array correspond to the prefabs named spawn_point_i			
	public int zoneID = -1;
	
	int keyCount;//the number of keys Niko has collected since loading this particular level
	Keys_Panel keyPanel;

	Animation transitionAnimation;
	
	GameObject loadingIcon;
	
	AudioClip transitionInSound;
	AudioClip transitionOutSound;

	//! Information that can be propagated to shaders
	public float screenWidthWorld = 0;
	public float screenHeightWorld = 0;

	/// <summary>
	/// Awake will allow one persistent object at a time, but will destroy non-persistent objects at every level start.
	/// </summary>
	void Awake(){
		////Standard singleton pattern to restrict single instantiations 
		if (instance)
		{
			// Every later copy is destroyed on load, so only the first instance survives.
			DestroyImmediate(gameObject);
			return;
		}
		else{
			DontDestroyOnLoad(gameObject);//contstructing this object has no inputs for constructors, that is why this function is here (no instantiation at all) and called by the object itself
			instance = this;//cast this to new type of singleton object
		}
		nikoVillageSpawn = Vector3.zero;

		// determine world screen dimensions
		screenHeightWorld = Camera.main.orthographicSize;
		// orthographicSize is half the view height, so both values are half extents, e.g. size 5
		// at 16:9 gives a half width of about 8.89.
		screenWidthWorld = screenHeightWorld * Camera.main.aspect;
		
		transitionInSound = Resources.Load("Effects/Transition_In") as AudioClip;
		transitionOutSound = Resources.Load("Effects/Transition_Out") as AudioClip;
	}

	void OnEnable()
	{
		// Also runs setup when the object is first enabled, not only on later scene loads.
		OnLevelWasLoaded();
	}

	// Use this for initialization
	void OnLevelWasLoaded () {
		FindCharButtons();
		SetupZone();
		SetupTransition();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	//This code needs to be here because it is global over all scenes
	private void DebugReset()
	{
		GM.paused = false;
		Pause_Button.pauseAllowed = true;
		Time.timeScale = 1.0f;
		GM.SG.Reset ();
		GM.LoadLevel("main_menu");
	}

	private void DebugUnlockAll()
	{
		GM.paused = false;
		Pause_Button.pauseAllowed = true;
		Time.timeScale = 1.0f;
		
		GM.SG.GetLevel("niko_house").played = 1;
		GM.SG.TriggerEvent("dialog_bazookaRunOff1"); //skip first dialog and replace sign
		GM.SG.TriggerEvent("dialog_bazookaRunOff2"); //skip second dialog and replace sign
		GM.SG.TriggerEvent("bazookaVillageStage1"); //remove non-essential scene items //skip secret dialog and count as found
		GM.SG.TriggerEvent("dialog_altusStage0"); //skip pink bubble appearing
		GM.SG.TriggerEvent("dark_realm_unlocked");	//unlock Darkvania as well...
		
		//unlock all zones and levels
		string[] levelsToUnlock = GM.SG.GetLevelIDs();
		for(int i = 0; i < levelsToUnlock.Length; i++) {
			if(levelsToUnlock[i] != "codger_encounter" && !levelsToUnlock[i].StartsWith("c_")) {
				GM.SG.GetLevel(levelsToUnlock[i]).unlocked = true;
				GM.SG.GetLevel(levelsToUnlock[i]).bestTime = 100;
			}
		}
		
		//unlock all characters
		foreach(string str in GM.TM.CharacterList.Keys)
		{
			GM.SG.TriggerEvent(str+"_found");
		}
		
		foreach(string str in GM.SG.ItemList.Keys)
		{
			GM.SG.GiveRemoveItem(str, Random.Range(0,3));
		}
		GM.SG.GiveRemoveItem("stars", 200);
		
		GM.LoadLevel("gogapoe_map");
	}
	
	public void StartLevel()
	{
		// Slot 0 is always Niko, in the currently selected costume.
		CharacterPrefabs[0] = "Niko_" + GM.SG.SelectedCostumeList["Niko"].ToUpperInvariant();
		if (selectedLevel != null)
		{
			print("Now Playing : " + selectedLevel.id);
			selectedLevel.played++;
		}
		else
		{
			print(name + " WARNING: No saved data present!");
		}
		
		// The key count restarts with every level.
		keyCount = 0;
		
		//get reference to keys robot counter
		GameObject keysRobot = GameObject.Find("UI Root (2D)/Camera/Top Left Anchor/Panel/Keys");
		if(keysRobot)
		{
			keyPanel = keysRobot.GetComponent<Keys_Panel>();
		}
		else
		{
			// Falls back to a name-only search when the full UI path is missing.
			keysRobot = GameObject.Find ("Keys");
			if (keysRobot)
				keyPanel = keysRobot.GetComponent<Keys_Panel>();
		}
		
		//find proper character spawn points
		switch(Application.loadedLevelName)
		{
			case "level":
				SpawnLevel();
				break;
			case "cutscene":
				SpawnLevel();		//cutscene is basically the same as a level
				break;
			case "Village":
				SpawnVillage();
				break;
			default:
				SpawnLevel();
				break;
		}

	}
	
	void SpawnLevel()
	{
		int playedSetup = 0;
		
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("Spawn");
		GameObject charPrefab = null;
		
		//if we are in a level, spawn the predefined characters
		foreach(GameObject go in spawnPoints)
		{
			// Only the first 13 characters are compared, so spawn points with suffixed names still
			// match their slot.
			switch(go.gameObject.name.Substring(0, 13)) {
				
				case "spawn_point_1":
					charPrefab = Resources.Load("Characters/" + CharacterPrefabs[0]) as GameObject;
					Character_Selector.characters[0] = SpawnCharacter(charPrefab, go.transform.position, charButtons[0]);
					Character_Selector.characters[0].activeOnStart = true;
					Character_Selector.characters[0].activateHotKey = "Char1";
					Character_Selector.selectedCharacter = Character_Selector.characters[0];
					
					// Without a selector in the scene, Niko is activated here and the camera jumps
					// straight to him.
					if(Character_Selector.instance == null)
					{
						Character_Selector.characters[0].ActivateCharacter(true);
						
						//instantly put the camera on the character...
						SnapCamera (Character_Selector.characters[0].transform);
					}
					
					// One bit per filled slot (1, 2, 4, 8); empty slots get their buttons hidden
					// afterwards.
					playedSetup |= 1;
					break;
					
				case "spawn_point_2":
					if(CharacterPrefabs[1] != string.Empty)
					{
						charPrefab = Resources.Load("Characters/" + CharacterPrefabs[1]) as GameObject;
						Character_Selector.characters[1] = SpawnCharacter(charPrefab, go.transform.position, 
						                                                  charButtons[1]);
						Character_Selector.characters[1].activeOnStart = false;
						Character_Selector.characters[1].activateHotKey = "Char2";
						playedSetup |= 2;
					}
					break;
					
				case "spawn_point_3":
					if(CharacterPrefabs[2] != string.Empty)
					{
						charPrefab = Resources.Load("Characters/" + CharacterPrefabs[2]) as GameObject;
						Character_Selector.characters[2] = SpawnCharacter(charPrefab, go.transform.position, 
						                                                  charButtons[2]);
						Character_Selector.characters[2].activeOnStart = false;
						Character_Selector.characters[2].activateHotKey = "Char3";
						playedSetup |= 4;
					}
					break;
					
				case "spawn_point_4":
					if(CharacterPrefabs[3] != string.Empty)
					{
						charPrefab = Resources.Load("Characters/" + CharacterPrefabs[3]) as GameObject;
						Character_Selector.characters[3] = SpawnCharacter(charPrefab, go.transform.position, 
						                                                  charButtons[3]);
						Character_Selector.characters[3].activeOnStart = false;
						Character_Selector.characters[3].activateHotKey = "Char4";
						playedSetup |= 8;
					}
					break;
					
				default:
					break;
			}
			
			// Every spawn point is removed, including unmatched ones.
			Destroy(go); //destroy spawn points, they are not needed anymore
		}
		
		//write warnings if we did not setup certain features
		if((playedSetup & 0x1) == 0)
			print(name + " WARNING! Niko not set up!");
		if((playedSetup & 0x2) == 0)
			DeactivateCharacterButton(charButtons[1]);
		if((playedSetup & 0x4) == 0)
			DeactivateCharacterButton(charButtons[2]);
		if((playedSetup & 0x8) == 0)
			DeactivateCharacterButton(charButtons[3]);
	}

	//sets the position for niko to spawn at next village load to whereever Niko currently is
	public void SetVillageSpawn()
	{
		// The controller center is added here because SpawnCharacter subtracts it again, so Niko
		// returns to the same spot.
		nikoVillageSpawn = Character_Selector.selectedCharacter.transform.position +
			Character_Selector.selectedCharacter.GetComponent<CharacterController>().center;
	}
	
	Vector3 nikoVillageSpawn = Vector3.zero;
	
	void SpawnVillage()
	{
		SGLevel villageLevel = GM.SG.GetLevel("gogapoe_map");
		if(!GM.SG.CheckEventTriggered("bazookaVillageStage1"))
		{
			//Case where level just finished and Niko is not in stage 2
			nikoVillageSpawn = GameObject.Find("spawn_point_2").transform.position;
		}
		
		// Zero stands for "no stored spawn"; it is cleared after use so a later load uses the
		// level spawn points.
		if(nikoVillageSpawn != Vector3.zero)
		{
			//Spawn Niko 
			GameObject charPrefab = Resources.Load("Characters/" + CharacterPrefabs[0]) as GameObject;
			Character_Selector.characters[0] = SpawnCharacter(charPrefab, nikoVillageSpawn, 
			                                                  charButtons[0]);
			Character_Selector.characters[0].activeOnStart = true;
			Character_Selector.characters[0].activateHotKey = "Char1";					
			Character_Selector.selectedCharacter = Character_Selector.characters[0];
			if(Character_Selector.instance == null)
			{
				Character_Selector.characters[0].ActivateCharacter(true);
				
				//instantly put the camera on the character...
				SnapCamera(Character_Selector.characters[0].transform);
			}
		
			nikoVillageSpawn = Vector3.zero;
		}
		//else it may be a level spawn, where there is no "spawn_point" object in the level, so spawn from other function
		else
		{
			// Companion slots are cleared first, so only Niko spawns from the level spawn points.
			ResetCharacters();
			SpawnLevel();
		}
	}
	
	/// <summary>
	/// This function performs the transition out from the currently playing level by activating events and sounds.
	/// </summary>
	/// <returns>
	/// Returns true if a transition out animation is successfully parsed.
	/// </returns>
	public bool TransitionIn()
	{

		// Pause and selection stay locked while the animation plays; the coroutine unlocks them
		// and loads the next scene. Returns false when the scene has no transition animation.
		if(transitionAnimation != null)
		{
			Pause_Button.pauseAllowed = false;
            Character_Selector.selectAllowed = false;
			GM.paused = true;
			GM.SM.PlayEffectOnce(transitionInSound, false, true, 1);
			transitionAnimation.Play("Transition1In");
			StartCoroutine(WaitForTransitionIn(transitionAnimation.clip.length));

			return true;
		}
		else
		{
			Pause_Button.pauseAllowed = true;
			Character_Selector.selectAllowed = true;
			GM.paused = false;
		}
		return false;
	}
	
	/// <summary>
	/// This function waits until the transition animation is done playing and loads the next level.
	/// </summary>
	/// <returns>
	/// The coroutine enumerator.
	/// </returns>
	/// <param name='duration'>
	/// - Length of the animation clip.
	/// </param>
	public IEnumerator WaitForTransitionIn(float duration)
	{
		yield return new WaitForSeconds(duration);

		if(loadingIcon != null)
		{
			loadingIcon.SetActive(true);//show the loading icon - cinematic duration will be longer than usual...
		}
		loadingIcon = null;
		
		// Waits one frame so the loading icon can draw before the blocking load.
		yield return 0;
		
		Pause_Button.pauseAllowed = true;
		Character_Selector.selectAllowed = true;
		GM.paused = false;

		GM.DeferredLoadLevel();
	}
	

	
	Player_Movement SpawnCharacter(GameObject character, Vector3 position, GUI_Character_Button button)
	{
		//check for null pointer 
		if(character == null)
		{
			DeactivateCharacterButton(button);
			return null;
		}
		
		//create game object and move to specified spawn point
		GameObject characterGO = null;
		// The spawn position is shifted by minus the controller center so the capsule sits on the
		// spawn point.
		characterGO = Instantiate(character, position, Quaternion.identity) as GameObject;
		characterGO.name = character.name;
		
		//spawn offsets are not being used correctly for all characters...
		Vector3 charSpawnOffset = characterGO.GetComponent<CharacterController>().center;
		characterGO.transform.Translate(-charSpawnOffset);
		
		Player_Movement playerChar = characterGO.GetComponent<Player_Movement>();
		
		//attach Gui Button to newly created character
		AttachCharacterToButton(button, playerChar);
		
		return playerChar;
	}
	
	void DeactivateCharacterButton(GUI_Character_Button button)
	{
		if(button == null)
			return;
		
		NGUITools.SetActive(button.monsterSprite.gameObject, false);
		NGUITools.SetActive(button.gameObject, false);
	}
	
	void AttachCharacterToButton(GUI_Character_Button button, Player_Movement playerChar)
	{
		if(button == null || playerChar == null)
			return;
		
		button.SetCharacter(playerChar);
	}
	
	/// <summary>
	/// This function resets the list of characters to only include the standard Niko character mame and is used when the user
	/// leaves the Darkvania development zone back to the Dog Day Afternoon zone.
	/// </summary>
	public void ResetCharacters()
	{
		for(int i = 1; i < CharacterPrefabs.Length; i++)
		{
			CharacterPrefabs[i] = "";
		}
	}
	
	/// <summary>
	/// 	KeyCollected is used by keys to show how many keys have been collected
	/// </summary>
	public void KeyCollected()
	{
		keyCount++;
		if(keyPanel)
		{
			keyPanel.UpdateKeys(keyCount);
		}
	}
	
	/// <summary>
	/// 	UseKey is used by doors which want to know if Niko has a key
	/// </summary>
	/// <returns>
	/// true if Niko had a key.
	/// </returns>
	public bool UseKey()
	{
		// The count never drops below zero; a door without a key returns false and changes
		// nothing.
		if(keyCount > 0)
		{
			keyCount -= 1;
			if(keyPanel)
			{
				keyPanel.UpdateKeys(keyCount);
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 	Manages saving and loading of zones to transition back and forth between the world screen and
	/// 	the individual zone screens.
	/// </summary>
	void SetupZone()
	{
		// -1 means this scene is not a zone; the last stored zone is then used.
		zoneID = Utils.ZoneToInt(Application.loadedLevelName);
		if(zoneID >= 0)
		{
			selectedZone = GM.SG.GetLevel(Application.loadedLevelName);
		}
		
		//if we don't have a zone pointer, get it from %selectedZone%
		if(zoneID == -1 && selectedZone != null)
		{
			zoneID = Utils.ZoneToInt(selectedZone.id);
		}
	}
			
	/// <summary>
	/// 	Manages the level transition animation including hiding and showing the loading icon.
	/// </summary>
	void SetupTransition()
	{
		loadingIcon = GameObject.Find("LoadingIcon");
		if(loadingIcon != null)
		{
			loadingIcon.SetActive(false);
		}
		
		GameObject transContainer = GameObject.Find("Transition Container");
		if(transContainer != null)
		{
			Pause_Button.pauseAllowed = false;
		    Character_Selector.selectAllowed = false;
			GM.paused = true;

			transitionAnimation = transContainer.GetComponent<Animation>();
			if(transitionAnimation != null)
			{
				transitionAnimation.Play("Transition1Out");
			}
			StartCoroutine(WaitForTransitionOut(transitionAnimation != null ? transitionAnimation.clip.length : 0f));
		}
		else
		{
			Pause_Button.pauseAllowed = true;
			Character_Selector.selectAllowed = true;
			GM.paused = false;
		}
	}
	
	public IEnumerator WaitForTransitionOut(float duration)
	{
		// One frame passes before the sound starts.
		yield return 0;
		GM.SM.PlayEffectOnce(transitionOutSound, false, true, 1);//loop = false, tween = true 
		yield return new WaitForSeconds(duration);
		Pause_Button.pauseAllowed = true;
		Character_Selector.selectAllowed = true;
		GM.paused = false;
	}
	
	void SnapCamera(Transform target)
	{
		Transform cameraPan = Camera.main.transform.transform.parent;
		//set camera target to character
		cameraPan.GetComponent<SimpleFollowTransform2d>().followTransform = target;
		//move camera right on top of character
		cameraPan.transform.position = new Vector3(target.position.x, target.position.y, cameraPan.transform.position.z);
	}
	
	GUI_Character_Button[] charButtons = new GUI_Character_Button[4];
	
	void FindCharButtons()
	{
		// Four fixed slots matching the CharacterPrefabs indices; a missing button is stored as
		// null, which the button helpers ignore.
		for(int i = 0; i < 4; i++)
		{
			GameObject b = GameObject.Find("Button " + (i+1));
			if(b)
			{
				charButtons[i] = b.GetComponent<GUI_Character_Button>();
			}
			else
			{
				charButtons[i] = null;
			}
		}
	}
}
