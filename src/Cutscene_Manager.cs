using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Drives one scripted scene at a time; only one instance is reachable through the static instance
/// field, and EndCutscene clears that field.
/// </summary>
public class Cutscene_Manager : MonoBehaviour {
	
	public static Cutscene_Manager instance;
	/// <summary>
	/// Static so it survives scene loads; LoadSGLevel sets it before loading the cutscene scene,
	/// and EndCutscene clears it to empty.
	/// </summary>
	public static string cutsceneID = "test_cutscene";
	
	[HideInInspector]
	public bool paused = true;
	
	private float skipInputTimer;
	
	// current cutscene that is playing
	private Cutscene currentCutscene;
	private SGLevel levelData;
	
	// camera that is running the cutscen
	private Camera cam;
	private float camOrigSize;
	private Transform camObjectTransform;
	private SimpleFollowTransform2d camFollow;
	
	// character that are involved in the cutscene
	public GameObject CutsceneUIPrefab;
	public GameObject[] SpawnablePrefabs;
	private Dictionary<string, CutsceneCharacter> Characters;
	
	// execution of cutscene instructions
	private float instructionDelay;
	private bool waitingForDialog;
	private Dictionary<string, Transform> MapLocations;
	private Animation transitionAnimation;
	private GameObject loadingIcon;
	
	public class CutsceneCharacter
	{
		public GameObject go;
		public Transform tr;
		public CharacterController controller;
		public Animate_Character anim;
	}
	
	// function that wakes up when this object is instantiated
	public void Awake()
	{
		// set the instance rererence to the loaded cutscene manager
		instance = this;
		
		// locate the current ui placeholder and replace it with the approporiate cutscene ui
		GameObject ui = GameObject.Find("UI Root (2D)");
		if (ui == null)
		{
			ui = GameObject.Find("UI Village House (2D)");
		}
		
		// When cutsceneID is empty the existing UI is left in place and no cutscene UI is created.
		if (ui != null && cutsceneID != string.Empty)
		{
			Vector3 pos = ui.transform.position;
			// Deactivating first hides the old UI at once, since Destroy only takes effect at the
			// end of the frame.
			ui.SetActive(false);
			Destroy(ui);
			ui = (GameObject)Instantiate(CutsceneUIPrefab, pos, Quaternion.identity);
			ui.name = CutsceneUIPrefab.name;
		}
		
		// get the camera and make a note of its original size
		cam = Camera.main;
		// The original size is the base for zoom: a zoom factor of 2 gives camOrigSize / 2, and
		// UpdateOrthoSize scales the camera parent by size / camOrigSize.
		camOrigSize = cam.orthographicSize;
		// Assumes the main camera has a parent carrying SimpleFollowTransform2d; the zoom and
		// focus instructions move and scale that parent.
		camObjectTransform = Camera.main.transform.parent;
		camFollow = camObjectTransform.GetComponent<SimpleFollowTransform2d>();
		
		// Characters and MapLocations are created after LoadCutscene, so LoadCutscene must not
		// touch them when called from here.
		LoadCutscene(cutsceneID);
		Characters = new Dictionary<string, CutsceneCharacter>();
		MapLocations = new Dictionary<string, Transform>();
	}
	
	// function that load a cutscene that will be played
	public void LoadCutscene (string id)
	{
		// load the cutscene
		cutsceneID = id;
		// Creating the cutscene resets its instruction position, so reloading the same id restarts
		// it from the first instruction.
		currentCutscene = new Cutscene(cutsceneID);
		
		// grab the level data for this cutscene
		levelData = GM.SG.GetLevel(cutsceneID);
		
		// if this is the first part of the deadlands cutscene, then play 'battle theme'
		if(cutsceneID == "deadlands_intro")
		{
			Instantiate(Resources.Load<GameObject>("ArcCutsceneMusic"),Vector3.zero,Quaternion.identity);
			currentCutscene.customMusic = true;
		}
		
		// if this is the second part of the deadlands cutscene, then include the custom music flag.
		else if(cutsceneID == "deadlands_intro_p2")
		{
			currentCutscene.customMusic = true;	
		}
	}
	
	// function that returns true the current cutscene is using custom music
	public bool currentCutsceneHasCustomMusic()
	{
		return currentCutscene.customMusic;	
	}
	
	// function that runs every game loop
	public void Update ()
	{
		// Stays paused until StartCutscene runs, and pauses again once the cutscene ends or is
		// skipped, so nothing here runs after EndCutscene.
		if (!paused)
		{
			// count down the skip input timer
			if(skipInputTimer > 0) skipInputTimer -= Time.deltaTime;
			
			// check for skip input
			if(Input.GetButtonDown("Menu"))
			{
				// The first press only arms a one second window; a second press inside that window
				// skips the scene.
				if(skipInputTimer <= 0)
				{
					skipInputTimer = 1;
				}
				else
				{
					// second press while the timer runs skips the cutscene
					Skip();
				}
			}
			
			// if the instruction delay has elapsed
			if (instructionDelay <= 0)
			{
				// execure instructions until the code is told to delay.
				while (instructionDelay <= 0)
				{	
					// Runs every instruction whose delay is zero in the same frame; the loop ends
					// only when an instruction sets a positive delay or the list runs out.
					if (ExecuteNextInstruction())
					{
						
					}
					else
					{
						// A positive delay is needed to leave the while loop, since EndCutscene
						// does not change instructionDelay.
						instructionDelay = 1;
						paused = true;
						EndCutscene();
					}
				}
			}
			
			// if the cutscene is waiting for dialog then 
			else if (waitingForDialog)
			{
				// While dialog is open the delay is held at 0.5 or more, so the next instruction
				// starts at least half a second after the panel hides.
				if (DialogPanel.instance.hidden) waitingForDialog = false;
				instructionDelay -= Time.deltaTime;
				if (instructionDelay < 0.5f) instructionDelay = 0.5f;
			}	
			
			// just decrese the instruction delay by the time it took to render the frame
			else
			{
				instructionDelay -= Time.deltaTime;
			}	
		}
	}
	
	/// <summary>
	/// Applies the rewards and events of the dialogs not yet shown to their end; then ends the
	/// cutscene.
	/// </summary>
	public void Skip ()
	{
		// reset the hud if it's currently pulling up dialog
		if (!DialogPanel.instance.hidden) DialogPanel.instance.Hide(false);
		
		// enumerate through all the dialogs in this cutscene...
		foreach(Dialog dialog in currentCutscene.dialogs.Values)
		{
			// A dialog read to its end has had its lines applied by the dialog panel.
			if(GM.SG.CheckEventTriggered("dialog_" + dialog.id)) continue;
			
			// reset and process the dialog
			dialog.Reset();
			
			// process every line of the dialog
			string[] line = dialog.NextLine();
			
			while(line != null)
			{
				// if it's an add/remove instruction then process that instruction
				if(line[0] == "R")
				{
					// A reward line reads [type, item or "gold", amount]; the amount may be
					// negative to remove items, and a malformed number makes int.Parse throw.
					int amount = int.Parse(line[2]);
					if(line[1] == "gold")
					{
						GM.SG.Gold += amount;
					}
					else
					{
						GM.SG.GiveRemoveItem (line[1], amount);
					}
				}
				
				// otherwise if it's an event trigger, handle the event trigger.
				else if(line[0] == "E")
				{
					GM.SG.TriggerEvent(line[1]);
				}
				
				// moving on to the next instruction, process that instruction
				line = dialog.NextLine();
			}
			
			// once the dialog is skipped, trigger an event on the dialog ID, because the instructions will not be polled after the dialogs in this cutscene are exhausted.
			GM.SG.TriggerEvent ("dialog_" + dialog.id);
		}
		
		// set the pause delay and pause
		instructionDelay = 1;
		paused = true;
		EndCutscene();
	}
	
	// function that executes the next instruction, returns true if instruction was executed succesfully, false of no instructions are found
	public bool ExecuteNextInstruction ()
	{
		// grab next instruction
		Cutscene.Instruction inst = currentCutscene.NextInstruction();
		if (inst == null) return false;
		
		// execute it
		switch (inst.type)
		{
			// dialog instruction, displays a dialog onscreen
			case "dialog":
				DialogPanel.instance.Show(currentCutscene.dialogs[inst.option], false);
				// Dialog always waits at least 0.5 seconds, even when the script gives a shorter
				// or zero delay.
				instructionDelay = Mathf.Max(0.5f,inst.delay);
				waitingForDialog = true;
				break;
				
			// pause instruction, don't do anthing but wait for the set intruction delay
			case "pause":
				instructionDelay = inst.delay;
				break;
				
			// transition instruction, transitions the screen in or out
			case "transition":
			
				if (inst.option == "in")
				{
					transitionAnimation.Play("Transition1In");
				}
				else if (inst.option == "out")
				{
					transitionAnimation.Play("Transition1Out");
				}
				
				instructionDelay = inst.delay;
				break;
				
			// walk instruction, moves a character to wherever they map location specifies over a duration
			case "walk":
				// A walk runs on its own object, so the next instruction can start while the
				// character is still moving.
				Instruction_WalkToMapLocation walkInst = new GameObject(inst.type).AddComponent<Instruction_WalkToMapLocation>();
				walkInst.character = Characters[inst.character];
				walkInst.mapLocation = MapLocations[inst.option];
				walkInst.duration = inst.duration;
				instructionDelay = inst.delay;
				break;
				
			// spawn instruction, spawns a character at a map location
			case "spawn":
				for (int i = 0; i < SpawnablePrefabs.Length; i++)
				{
					if (SpawnablePrefabs[i].name == inst.character)
					{
						// The option names either an existing character, whose position is used as
						// the spawn point, or a map location.
						if (Characters.ContainsKey(inst.option))
						{
							// Spawned objects are not added to Characters, so later instructions
							// can only reach them by name through GameObject.Find, as "move" does.
							Instantiate(SpawnablePrefabs[i], Characters[inst.option].tr.position, Quaternion.identity).name = inst.character;
						}
						else
						{
							Instantiate(SpawnablePrefabs[i], MapLocations[inst.option].position, Quaternion.identity).name = inst.character;
						}
						break;
					}
				}
				instructionDelay = inst.delay;
				break;
			
			// facing instruction, sets the sprite of a character to point towards a certain direction.
			case "facing":
				switch(inst.option)
				{
					case "up":
						Characters[inst.character].anim.AnimateCharacter(0,1,false);break;
					case "down":
						Characters[inst.character].anim.AnimateCharacter(0,-1,false);break;
					case "left":
						Characters[inst.character].anim.AnimateCharacter(-1,0,false);break;
					case "right":
						Characters[inst.character].anim.AnimateCharacter(1,0,false);break;
				}
				// The final zero-vector call stops the walk cycle while the direction set just
				// before is kept.
				Characters[inst.character].anim.AnimateCharacter(0,0,false);
				instructionDelay = inst.delay;
				break;	
			
			// move instruction, moves a character instantly to the map location
			case "move":
				if (Characters.ContainsKey(inst.character))
				{
					Characters[inst.character].tr.position = MapLocations[inst.option].position;
				}
				// move other game objects
				else
				{
					GameObject obj = GameObject.Find(inst.character);
					obj.transform.position = MapLocations[inst.option].position;
				}
				instructionDelay = inst.delay;
				break;
				
			// sound instruction, plays a sound file, if the delay is -1, then the delay will be the length of the whole sound effect.
			case "sound":
				AudioClip sound = currentCutscene.audioClips[inst.option];
				// A duration of exactly 1 is passed on as a true flag to PlayEffectOnce, not used
				// as a length.
				GM.SM.PlayEffectOnce(sound, inst.duration == 1, true, 1f);
				if (inst.delay == -1)
					instructionDelay = sound.length;
				else
					instructionDelay = inst.delay;
				break;
			
			// music instruction, plays a looping music track in the current cutscene
			case "music":
				AudioClip song = currentCutscene.audioClips[inst.option];
				GM.SM.PlayMusicLoop(song, inst.duration, 1f);
				instructionDelay = inst.delay;
				break;
			
			// fademusic instruction, fades the music over a duration
			case "fademusic":
				GM.SM.FadeOut(inst.duration);
				instructionDelay = inst.delay;
				break;
			
			// stopmusic instruction, stops the music entirely
			case "stopmusic":
				GM.SM.StopMusic();
				instructionDelay = inst.delay;
				break;
			
			// animation instruction, plays a character's animation. optional features: duration is the time to stay in the action, option can have an animation returning
			case "animation":
				float animLength;
				// With a duration of 0 the animation plays and nothing restores it afterwards.
				if (inst.duration != 0)
				{
					Instruction_Animation instAnim = new GameObject(inst.type).AddComponent<Instruction_Animation>();
					string[] splits = inst.option.Split(',');
					instAnim.animScript = Characters[inst.character].anim;
					animLength = instAnim.animScript.PlayAnimation(splits[0]);
					// A duration of -1 holds the animation for its own length; an option of
					// "attack,idle" plays attack first, then idle when the time is up.
					if (inst.duration == -1)
						instAnim.duration = animLength;
					else
						instAnim.duration = inst.duration;
					
					if (splits.Length > 1)
					{
						instAnim.anim = splits[1];
					}
					else
					{
						instAnim.anim = string.Empty;	
					}
				}
				else
				{
					animLength = Characters[inst.character].anim.PlayAnimation(inst.option);	
				}
				
				if (inst.delay == -1)
					instructionDelay = animLength;
				else
					instructionDelay = inst.delay;
				break;
			
			// unityanimation instructions, triggers and plays a regular unity animation
			case "unityanimation":
				GameObject animObj = GameObject.Find(inst.option);
				Animation animComponent = null;
				if (animObj != null)
				{
					animComponent = animObj.GetComponent<Animation>();
					animComponent.Play();
				}
				else
				{
					Debug.Log("ERROR - Could not find object with name: " + inst.option);	
				}
				// A delay of -1 waits for the clip length of the named object, if it was found.
				if (inst.delay == -1 && animComponent != null)
					instructionDelay = animComponent.clip.length;
				else
					instructionDelay = inst.delay;
				break;
				
			// stopparticles instructions, stops an instance of particle system rendering.
			case "stopparticles":
				GameObject particleCompObj = GameObject.Find(inst.option);
				ParticleSystem particles = null;
				if (particleCompObj != null)
				{
					particles = particleCompObj.GetComponent<ParticleSystem>();
					particles.Stop();
				}
				else
				{
					Debug.Log("ERROR - Could not find object with name: " + inst.option);
				}
				instructionDelay = inst.delay;
				break;
			
			// zoom instructions, zoom the camera
			case "zoom":
				// The option is a zoom factor: "2" tweens to half the original size, which looks
				// twice as close. A factor of 0 gives an infinite size.
				iTween.ValueTo(gameObject, iTween.Hash("from", cam.orthographicSize, "to", camOrigSize/float.Parse(inst.option, CultureInfo.InvariantCulture), "time", inst.duration, "onUpdate", "UpdateOrthoSize", "easeType", iTween.EaseType.easeInOutSine));
				instructionDelay = inst.delay;
				break;
				
			// shake instructions, shakes the screen
			case "shake":
				Vector3 shakeAmt = new Vector3(1,1,0);
				// The option scales a shake of equal strength on x and y; z is left at zero so the
				// camera depth does not change.
				shakeAmt *= float.Parse(inst.option, CultureInfo.InvariantCulture);
				iTween.ShakePosition(cam.gameObject,iTween.Hash("amount",shakeAmt,"time",inst.duration,"islocal",true));
				instructionDelay = inst.delay;
				break;
				
			// punch instructions, punches the screen
			case "punch":
				Vector3 punchAmt = new Vector3(1,1,0);
				punchAmt *= float.Parse(inst.option, CultureInfo.InvariantCulture);
				iTween.PunchPosition(cam.gameObject,iTween.Hash("amount",punchAmt,"time",inst.duration,"islocal",true));
				instructionDelay = inst.delay;
				break;
			
			// focus instructions, focus on either a character or a location
			case "focus":
				Transform focusTarget = null;
				// A character name takes priority over a map location; when both are empty the
				// camera ends up with no target.
				if(inst.character != string.Empty)
				{
					focusTarget = Characters[inst.character].tr;
				}
				else if(inst.option != string.Empty)
				{
					focusTarget = MapLocations[inst.option];
				}
				
				// if the focus has a duration, then move camera in terms of instruction
				if(inst.duration > 0)
				{
					Instruction_FocusCamera focusComp = new GameObject(inst.type).AddComponent<Instruction_FocusCamera>();
					focusComp.duration = inst.duration;
					focusComp.target = focusTarget;
					focusComp.camFollow = camFollow;
				}
				
				// otherwise, have camera follow focus
				else
				{
					camFollow.followTransform = focusTarget;
				}
				instructionDelay = inst.delay;
				break;
		}
		return true;
	}
	
	// function that starts the cutscene
	public void StartCutscene ()
	{
		// locate all the spawns in the scene and spawn the corresponding character, place him on the spawn, then remove the spawn
		GameObject[] spawns = GameObject.FindGameObjectsWithTag("Spawn");
		string characterName;
		GameObject prefab = null;
		foreach(GameObject spawn in spawns)
		{
			// Spawn objects are expected to carry a fixed 14 character prefix before the character
			// name; a shorter name makes Substring throw.
			characterName = spawn.name.Substring(14);
			if (characterName == "niko")
			{
				prefab = Resources.Load<GameObject>("Characters/Niko_Normal");
			}
			else
			{
				prefab = Resources.Load<GameObject>("Characters/" + characterName);
			}
			
			if(prefab != null)
			{
				// Two spawns with the same character name make Characters.Add throw.
				Characters.Add(characterName,SpawnCharacter (prefab,spawn.transform.position));
				// The first character spawned becomes the camera target unless something already
				// set one.
				if(camFollow.followTransform == null)
				{
					camFollow.followTransform = Characters[characterName].go.transform;
				}
				Destroy(spawn);
			}
			else
			{		
				Debug.Log("ERROR - Could not find appropriate character prefab - " + characterName);
			}
		}
		
		// locate all the map locations
		GameObject[] locs = GameObject.FindGameObjectsWithTag("MapLocation");
		foreach(GameObject loc in locs)
		{
			MapLocations.Add(loc.name, loc.transform);
		}
		
		// locate the loading icon
		loadingIcon = GameObject.Find("LoadingIcon");
		if (loadingIcon != null) loadingIcon.SetActive(false);
		
		// get the transition object, and load it in
		GameObject transObj = GameObject.Find("Transition Container");
		if (transObj != null) 
		{
			transitionAnimation = transObj.GetComponent<Animation>();
			if (transitionAnimation != null)
			{
				transitionAnimation.Play("Transition1Out");	
			}
		}
		
		// unpause the cutscene object
		paused = false;
	}
	
	// function that updates all necessary ui panels on level completion and loads the appropriate level
	private void EndCutscene ()
	{
		// levelData may be null here and is still passed to UnlockNextLevels.
		if(levelData != null) levelData.played++;
		GM.SG.UnlockNextLevels(levelData);
		
		if(Scene_Manager.selectedZone != null)
		{
			GM.SG.CheckZoneCompleted(Utils.ZoneToInt(Scene_Manager.selectedZone.id));
		}
		if(cutsceneID == "final")
		{
			Achievements.UnlockAchievement("ach_not_invited");
		}
		
		// Cleared before loading, so a later load of the cutscene scene without a new id leaves
		// the UI placeholder alone.
		cutsceneID = string.Empty;
		// Cleared before loading the next level, so BeforeLoadLevel skips this manager's
		// TransitionIn and loads right away with the music stopped.
		instance = null;
		if(currentCutscene.nextLevel != null)
		{
			GM.LoadSGLevel(currentCutscene.nextLevel);
		}
		else
		{
			GM.LoadLevel(GM.previousLevelIndex);
		}
	}
	
	// function that transitions into a level
	public bool TransitionIn()
	{
		if (transitionAnimation != null)
		{
			transitionAnimation.Play("Transition1In");
			// Returning true tells GM to hold the load until WaitForTransition calls
			// DeferredLoadLevel.
			StartCoroutine(WaitForTransition(transitionAnimation.clip.length));
			return true;
		}
		return false;
	}
	
	// co-routine that waits for the transition to load in and resets the loading icon
	public IEnumerator WaitForTransition(float duration)
	{
		yield return new WaitForSeconds(duration);
		if (loadingIcon != null) loadingIcon.SetActive(true);
		loadingIcon = null;
		// Waits one more frame so the loading icon shows before the blocking load starts.
		yield return 0;
		GM.DeferredLoadLevel();
	}
	
	/// <summary>
	/// Called by name by iTween's onUpdate in the zoom instruction; it must keep this name and take
	/// a single float.
	/// </summary>
	private void UpdateOrthoSize ( float size )
	{
		cam.orthographicSize = size;
		float newScaleAmount = size / camOrigSize;
		camObjectTransform.localScale = new Vector3 ( newScaleAmount, newScaleAmount, 1f );
	}
	
	private CutsceneCharacter SpawnCharacter (GameObject character, Vector3 position)
	{
		if (character == null) return null;
		GameObject newCharacter = (GameObject)Instantiate (character, position, Quaternion.identity);
		newCharacter.name = character.name;
		
		CutsceneCharacter cutsceneCharacter = new CutsceneCharacter();
		cutsceneCharacter.go = newCharacter;
		cutsceneCharacter.tr = newCharacter.transform;
		cutsceneCharacter.controller = newCharacter.GetComponent<CharacterController>();
		cutsceneCharacter.anim = newCharacter.GetComponentInChildren<Animate_Character>();
		// Moves the character by its controller centre so that the centre, not the pivot, lands on
		// the spawn point.
		newCharacter.transform.Translate(-cutsceneCharacter.controller.center);
		
		MonoBehaviour[] monobehaviours = newCharacter.GetComponents<MonoBehaviour>();
		for (int i = 0; i < monobehaviours.Length; i++)
		{
			// Turns off the character's own scripts, including Animate_Character, so only the
			// cutscene drives it.
			monobehaviours[i].enabled = false;	
		}
		return cutsceneCharacter;
	}
	
	public void OnDestroy()
	{
		SpawnablePrefabs = null;
		instance = null;
		Resources.UnloadUnusedAssets();
	}
}
