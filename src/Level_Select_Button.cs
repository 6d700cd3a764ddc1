using UnityEngine;
using System.Collections;

/// <summary>
/// One per level node on the map. The static fields are shared by every node, so an unlock
/// animation on one node blocks selection on all of them.
/// </summary>
public class Level_Select_Button : MonoBehaviour {
	/// <summary>
	/// Count of unlock animations in progress. Only the last one to finish pans the camera back to
	/// the player.
	/// </summary>
	private static int numAnimations = 0;
	private static bool allowSelect = false;

	public string levelName;
	public bool defaultLevel = false;
	public GameObject[] attachedPaths = null;
	public GameObject MonsterPrefab;
	[HideInInspector]
	public GameObject cutsceneIcon; // Indicator sprite for if this is a cutscene.
	[HideInInspector]
	public GameObject costIcon; // Indicator sprite for if this level costs something to unlock.
	[HideInInspector]
	public GameObject newLevelAlert; // Indicator for if you haven't played this level yet.
	public GameObject lockIcon; // Indicator sprite for if the level is locked.
	private exSprite stars;
	
	private bool activateLevelOnUpdate = false;
	
	private SGLevel levelData;
	private int zone;
	
	private bool isLevelActive = false; // Is the level "Played"
	private int numberOfCharacters;

	private float raycastDistance = 500;
	
	private bool currentlySelected = false;

	// Constants
	private const float INPUT_WAIT_TIME = 0.4f;
	private bool stopInitForKeypress = false;
	
	private MapChallengePanel challengesPanel;
	
	//Monster spawn variables
	private GameObject niko;
	private LayerMask layerMask;
	private GameObject monster;
	private Levelmap_Camera camera;
	
	private float prevTime = 0;
	private bool suppressKeypress = false;


	// Use this for initialization
	public void Awake () {
		// Static, so every node's Awake sets it back to true when the map scene loads.
		allowSelect = true;
		// Bit mask with only the "Trap" layer set, so key-direction raycasts hit only the
		// colliders on that layer.
		layerMask = 1 << LayerMask.NameToLayer("Trap");
		challengesPanel = GameObject.Find("Challenges_Panel").GetComponent<MapChallengePanel>();
        niko = GameObject.FindGameObjectWithTag("Player");
		camera = Camera.main.transform.parent.GetComponent<Levelmap_Camera>();
		
		prevTime = 0;
		suppressKeypress = false;

		// HACK - If you beat 2_1_9, unlock the levels that follow it
        if (levelName == "2_1_9")
        {
            SGLevel level = GM.SG.GetLevel(levelName);
            if (level.bestTime != -1)
            {
                GM.SG.UnlockNextLevels(level);
            }
        }

		// HACK - Codgers always show cardboard paths once you've unlocked codger_encounter
		if (levelName.StartsWith("c_"))
		{
			if (GM.SG.GetLevel("codger_encounter").unlocked)
			{
				GM.SG.GetLevel(levelName).unlocked = true;
			}
		}
	}

	public void Start () {
		levelData = GM.SG.GetLevel(levelName);
		if (levelData == null) {
			Debug.Log("Level_Select_Button - ERROR: Level name \""+levelName+"\" doesn't exist.");
			levelData = new SGLevel("NOT FOUND - "+levelName);
		}
		zone = Scene_Manager.instance.zoneID;

		// Set up requirements for this level. Add end condition, maybe cost something to play.
		SetupRequirements();

		numberOfCharacters = levelData.characters.Count;

		// A zone of -1 skips colouring, because SetLevelActive indexes the per-zone colour arrays
		// with it.
		if (zone != -1) {
			SetLevelActive(isLevelActive);
		}
		
		// Change level stars sprite based on how many challenges were completed.
		exSprite stars = transform.FindChild("Stars").GetComponent<exSprite>();
		if (stars == null) {
			MonoBehaviour.print("ERROR! Couldn't find stars!");
		}
		
		if (levelData.played == 0) {
			stars.enabled = false;
		} else {
			// Each challenge sets one bit of the mask, and the star count is the number of set
			// bits. For example, 5 (bits 1 and 4) shows two stars and 7 shows three.
			switch (levelData.challengesMask) {
			case 0:
				stars.enabled = false;
				break;
			case 1:
			case 2:
			case 4:
				stars.SetSprite(stars.atlas, stars.atlas.GetIndexByName("stars1"), false);
				break;
			case 3:
			case 5:
			case 6:
				stars.SetSprite(stars.atlas, stars.atlas.GetIndexByName("stars2"), false);
				break;
			case 7:
				stars.name = "Stars3";
				stars.SetSprite(stars.atlas, stars.atlas.GetIndexByName("stars3"), false);
				break;
			default:
				break;
			}
		}
		
		// This node becomes the start position if it was the zone's last played level, or if it is
		// the default level and nothing has been played in this zone yet.
		// Outside a zone (-1) nothing is recorded, so the default level is the start.
		if (zone != -1 && GM.SG.LastLevelsPlayed[zone] == levelData.id || ((defaultLevel && (zone == -1 || GM.SG.LastLevelsPlayed[zone].Equals(string.Empty))))) {
			
			NikoAnimation NA = niko.GetComponent<NikoAnimation>();
			
			
			//at least initialize the monster if the last level
			if(NA != null)
				NA.Init(transform.position, monster);
			
			Scene_Manager.selectedLevel = levelData;
			Scene_Manager.instance.ResetCharacters();
			// The camera move and panel show wait for the first Update, after every node has
			// finished Start.
			activateLevelOnUpdate = true;
		}
	}
	
	private void Update() {
		if (activateLevelOnUpdate) {
			ControllerSelectionManager.instance.enabled = false;
			activateLevelOnUpdate = false;
			Camera.main.transform.parent.GetComponent<Levelmap_Camera>().MoveToLocation (transform.parent.transform.position);

			challengesPanel.Show(levelData);
		}
		
		// While controller selection is active, mouse clicks on map nodes are ignored.
		if (ControllerSelectionManager.instance.enabled) {
			return;
		} else {

			if(GM.IM.detectClickOnCollider(collider)) {
				StartCoroutine(SelectLevel());
				return;
			}
		}
	}

	/// <summary>
	/// Blocks all further selection, then waits for the challenge panel to finish switching before
	/// it loads the level.
	/// </summary>
	private IEnumerator EnterLevel() {
		allowSelect = false;

		while (challengesPanel.Switching && !challengesPanel.Ready) {
			yield return new WaitForEndOfFrame();
		}

		if (zone != -1)
			GM.SG.LastLevelsPlayed[zone] = levelName;
		GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
		GM.LoadSGLevel(levelData);
	}
	
	private IEnumerator SelectLevel() {

		// return if level is not active or the dummy timer is going, need two conditions to make sure level doesn't get accidently triggered.
		if (!isLevelActive || !allowSelect) {
			yield break;
		}

		prevTime = Time.realtimeSinceStartup;

		currentlySelected = true;
		// A second selection of the node that is already selected enters the level. The first
		// selection only moves the marker there and shows the panel.
		if (Scene_Manager.selectedLevel == levelData) {
			StartCoroutine(EnterLevel()); // If they select the same level enter the level
		} else {
			Scene_Manager.selectedLevel = levelData;
			Scene_Manager.instance.ResetCharacters();
			StartCoroutine(MoveCharacter());
			challengesPanel.Show(levelData);
		}
	}

    private IEnumerator MoveCharacter()
    {
		GM.SM.PlayEffectOnceAllowOverlap("Map_Move");

        NikoAnimation NA = niko.GetComponent<NikoAnimation>(); 
		NA.PopDown(monster);
        
		// The marker is moved only after the pop-down clip has finished, so the jump is hidden.
		yield return new WaitForSeconds(NA.AnimationTime());
        
        niko.transform.position = new Vector3(transform.position.x, transform.position.y, niko.transform.position.z);
		NA.PopUp();
		camera.MoveToLocation(transform.parent.transform.position);
    }
	
	private void KeyPressed(Vector3 direction) {
		RaycastHit hit;
		// The first cast follows the full direction, and the second repeats it with z flattened to
		// 0. A hit from the second cast is assumed to carry a Level_Select_Button.
		if (Physics.Raycast(transform.position, direction, out hit, raycastDistance, layerMask)) {
			// Give it a little forgiveness in the z axis. If they are close enough to the same X or Y axis it should be fine.
			if (Physics.Raycast(transform.position, new Vector3(direction.x, direction.y, 0), out hit, raycastDistance, layerMask)) {
				if (hit.collider.gameObject.GetComponent<Level_Select_Button>().KeySelect()) {
					currentlySelected = false;
				} else {
					GM.SM.PlayEffectOnceAllowOverlap("UI_No");
					suppressKeypress = true;
				}
            }
        } else {
			suppressKeypress = true;
		}
	}

	/// <summary>
	/// Returns whether the selection was accepted, so the caller can play the refusal sound
	/// instead.
	/// </summary>
	public bool KeySelect() {
		if (allowSelect && isLevelActive) {
			StartCoroutine(SelectLevel());
			return true;
		} else {
			return false; // Return false if level is not active
		}
	}

	private void SetupRequirements() {
		// Stays true unless an event requirement, a star requirement or the shop's zone bit is
		// unmet.
		bool unlockRequirements = true; // By default requirements are free. (eg no play count, or event triggered).
		if (levelData.type == SGLevel.LevelType.cutscene) {
			cutsceneIcon.SetActive(true);
		} else {
			Destroy(cutsceneIcon);
		}
		
		if(levelData.type == SGLevel.LevelType.encounter) {
			monster = Instantiate(MonsterPrefab, transform.parent.transform.position, Quaternion.identity) as GameObject;
			monster.name = MonsterPrefab.name;
		}

		if (levelData.reqType == "event") {
			if (!GM.SG.CheckEventTriggered(levelData.reqOption)) {
				unlockRequirements = false;
			} else if (levelData.unlocked && !levelData.unlockAnimation) {
				StartCoroutine(AnimateUnlock());
				return;
			}
		} else if (levelData.reqType == "stars") {
			costIcon.SetActive(true);
			costIcon.GetComponentInChildren<UILabel>().text = "(star)" + levelData.reqOption;
			// int.Parse throws if reqOption is not a number.
			if (GM.SG.Stars < int.Parse(levelData.reqOption)) {
				unlockRequirements = false;
			} else if (levelData.unlocked && !levelData.unlockAnimation) {
				StartCoroutine(AnimateUnlock());
				return;
			}
		}

		if (levelData.id == "shop") {
			if (Scene_Manager.selectedZone != null) {
				// The shop opens only if goldMask has the bit for the selected zone. With no
				// selected zone, the shop is not restricted.
				if ((levelData.goldMask & (1 << Utils.ZoneToInt(Scene_Manager.selectedZone.id))) == 0) {
					unlockRequirements = false;
				}
			}
		}

		if (levelData.unlocked && unlockRequirements) {
			if(lockIcon)
				Destroy(lockIcon);
			Destroy(costIcon);
			isLevelActive = true;
		}
	}

	private IEnumerator AnimateUnlock() {
		if(lockIcon) {
			Levelmap_Camera camera = Camera.main.transform.parent.GetComponent<Levelmap_Camera>();
			numAnimations++;
			// Animations run one at a time. Each waits for allowSelect and then clears it, so the
			// player cannot select anything during the sequence.
			while(!allowSelect) { yield return new WaitForEndOfFrame(); }
			allowSelect = false; 

			// Set before the animation plays so the unlock is not replayed the next time the map
			// loads.
			levelData.unlockAnimation = true;

			yield return new WaitForSeconds(0.5f);
			
			camera.MoveToLocation(lockIcon.transform.position);

			yield return new WaitForSeconds(0.5f);
			
			lockIcon.animation.Play();
			GM.SM.PlayEffectOnce("TreasureChest_Open");

			// Waits for the full lock clip to finish before the lock is removed.
			yield return new WaitForSeconds(lockIcon.animation.clip.length);

			Destroy(lockIcon);
			Destroy(costIcon);
			isLevelActive = true;
			SetLevelActive(isLevelActive);
			yield return new WaitForSeconds(0.5f);
			if (numAnimations == 1) {
				camera.MoveToLocation(niko.transform.position);
			}
			numAnimations--;
			allowSelect = true;
		} else {
			Destroy(costIcon);
			isLevelActive = true;
			SetLevelActive(isLevelActive);
		}
	}

	private void SetLevelActive(bool active) {
		if (active) {
			// The colour arrays are indexed by zone, so zone must be a valid index here.
			GetComponent<exSprite>().color = GM.active_ic[zone];
			transform.root.GetComponent<exSprite>().color = GM.active[zone];
			for (int i = 0; i < attachedPaths.Length; i++) {
				attachedPaths[i].GetComponent<exSprite>().color = GM.active[zone];
			}
			
			// Update item list every time we set the level active...
			//Available items aren't available until we go to shop. This should fix the problem.
			if (levelData == GM.SG.shopLevel)
			{
				GM.SG.CheckItemUnlocks();
			}
			
			if(newLevelAlert) {
				if (levelData.played == 0) {
					newLevelAlert.SetActive(true);
				} else {
					newLevelAlert.SetActive(false);
				}
			}
		} else {
			GetComponent<exSprite>().color = GM.inactive_ic[zone];
			transform.root.GetComponent<exSprite>().color = GM.inactive[zone];
			for (int i = 0; i < attachedPaths.Length; i++) {
				attachedPaths[i].GetComponent<exSprite>().color = GM.inactive[zone];
			}
			if(newLevelAlert)
				newLevelAlert.SetActive(false);
		}
	}
}
