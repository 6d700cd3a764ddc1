using UnityEngine;

/// <summary>
/// The manager references are read once, when this class is first used, so those singletons must
/// exist by then.
/// </summary>
public static class GM {
	public static Localization L = Localization.instance;
	public static SaveGame SG = SaveGame.Instance;
	public static Text_Manager TM = Text_Manager.Instance;
	public static Input_Manager IM = Input_Manager.Instance;
	public static Sound_Manager SM = Sound_Manager.Instance;
	
	public static int previousLevelIndex = 0;
	
	// do not change these anymore, adjust the cutout magnification instead
	// the cut outs are 152 pixels wide/tall. don't change this unless you have to
	public static int xAxisGridSize = 152;
	/// <summary>
	/// SetMapBounds allows a margin of three cells, 456 units, past each edge of the map.
	/// </summary>
	public static int yAxisGridSize = 152;
	
	public static float[] mapBounds = new float[]{0,0,0,0};
	public static float zOffset = 2000;
	public static float groundHeight = 4900;
	
	public static int CURSUSCLASS = 1;
	public static int ATTONOCLASS = 2;
	public static int MORACLASS = 4;
	public static int INFRACLASS = 8;
	public static int VOMOCLASS = 16;
	public static int NATURACLASS = 32;
	
	public static int[] CHALLENGES = new int[]{1,2,4};
	
	public static int VILLAGER_OBJ = 1;
	public static int CHEST_OBJ = 2;
	public static int WISP_OBJ = 4;
	
	public static bool DEMO_MODE = false;
	
	public static Color[] active_ic = new Color[] {Color.black,
		new Color (158f/255f, 112f/255f, 108f/255f, 1),
		new Color (131f/255f, 226f/255f, 222f/255f, 1),
		new Color (158f/255f, 112f/255f, 108f/255f, 1),
		new Color (180f/255f, 159f/255f, 139f/255f, 1) };

	public static Color[] inactive_ic = new Color[] {Color.black,
		new Color (109f/255f, 170f/255f, 102f/255f, 1),
		new Color (103f/255f, 166f/255f, 183f/255f, 1),
		new Color (178f/255f, 107f/255f, 83f/255f, 1),
		new Color (119f/255f, 105f/255f, 100f/255f, 1)
     };
     

	public static Color[] active = new Color[] {Color.black,
		new Color (129f/255f, 83f/255f, 78f/255f, 1),  // 129 83 78 81534E
		new Color (194f/255f, 1, 250f/255f, 1),  // 194 255 250 C2FFFA 
		new Color (119f/255f, 84f/255f, 81f/255f, 1),  // 119 84 81 775451
		new Color (137f/255f, 116f/255f, 110f/255f, 1) };  // 137 116 110 897470

	public static Color[] inactive = new Color[] {Color.black,
		new Color (95f/255f, 160f/255f, 90f/255f, 1),  // 95 160 90 5FA05A
		new Color (90f/255f, 147f/255f, 172f/255f, 1),  // 90 147 172 5A93AC
		new Color (154f/255f, 88f/255f, 81f/255f, 1),  // 154 88 81 9A5851
		new Color (102f/255f, 88f/255f, 88f/255f, 1) };

	// pause the engine
	public static bool paused = false;
	
	// returns a value of button down and the engine is not paused
	public static bool GetButtonDownUnpaused(string btn)
	{
		// A multi-touch gesture is never reported as a button press.
		if (paused || Input.touchCount > 1)
			return false;
		else
			return Input.GetButtonDown(btn);
	}
	
	private static string levelToLoad = string.Empty;
	private static bool deferredLoad = false;
	private static int levelToLoadIndex = -1;
	
	// load level wrappers that save and commit sg, play fade out music, and wait on a transition in level to be over
	private static bool BeforeLoadLevel()
	{
		SM.StopAllEffectLoops();
		SG.UpdateStarCount();
		SG.Save();
		PlayerPrefs.Save();
		
		if(Scene_Manager.instance != null)
		{
			SM.FadeOut(1f);
			return Scene_Manager.instance.TransitionIn();
		}
		else if (Cutscene_Manager.instance != null)
		{
			SM.FadeOut(1f);
			return Cutscene_Manager.instance.TransitionIn();
		}
		else
		{
			SM.StopMusic();
			return false;
		}
	}
	
	public static void LoadLevel(string name)
	{
		// A load requested during a transition is dropped, not queued.
		if (deferredLoad) return;
		if(name != Application.loadedLevelName)
		{
			previousLevelIndex = Application.loadedLevel;
		}
		levelToLoad = string.Empty;
		levelToLoadIndex = -1;
		if (BeforeLoadLevel() == true)
		{
			deferredLoad = true;
			levelToLoad = name;
		}
		else
		{
			Application.LoadLevel(name);
		}
	}
	
	public static void LoadLevel(int index)
	{
		if (deferredLoad) return;
		if(index != Application.loadedLevel)
		{
			previousLevelIndex = Application.loadedLevel;
		}
		levelToLoad = string.Empty;
		levelToLoadIndex = -1;
		
		if (BeforeLoadLevel() == true)
		{
			deferredLoad = true;
			levelToLoadIndex = index;
		}
		else
		{
			Application.LoadLevel(index);
		}
	}
	
	// load level wrapper that takes the words and redirects to the sg level id we want
	public static void LoadSGLevel(SGLevel level)
	{
		Scene_Manager.selectedLevel = level;
		// niko_house plays its intro cutscene only the first time it is played; after that no
		// cutscene id is set.
		if (level.custom)
		{
			// load a custom level from its respective folder
			if (level.id == "niko_house")
			{
				if (level.played > 0)
					Cutscene_Manager.cutsceneID = string.Empty;
				else
					Cutscene_Manager.cutsceneID = level.id;
			}
			if(Scene_Manager.instance != null) Scene_Manager.instance.ResetCharacters();
			LoadLevel(level.id);
		}
		else if (level.type == SGLevel.LevelType.cutscene)
		{
			// load the cutscene scene and the indicated cutscene
			Cutscene_Manager.cutsceneID = level.id;
			LoadLevel("cutscene");
		}
		else
		{
			// load a normal level
			LoadLevel("level");
		}
	}
	
	/// <summary>
	/// Exactly one of the name and the index is set; an empty name means the index is used.
	/// </summary>
	public static void DeferredLoadLevel()
	{
		SM.StopAllEffectLoops();
		deferredLoad = false;
		if(levelToLoad == string.Empty)
			Application.LoadLevel (levelToLoadIndex);
		else
			Application.LoadLevel (levelToLoad);
	}
	
	// direction enum
	public enum directions : int
	{
		up,
		left,
		down,
		right
	}
	
	// states compared with a character's state: any power active, and walking (a drawn path)
	public static class playerState
	{
		public const int sonar = Player_Movement.STATE_POWER_ACTIVE;
		public const int blockPulling = Player_Movement.STATE_MOVING;
	}
	
	// level bound sampling function that makes sure character cannot leave the level
	public static void SetMapBounds(float minX, float maxX, float minY, float maxY, float screenWidthInWorld, float screenHeightInWorld)
	{
		mapBounds[0] = minX + screenWidthInWorld/2 - xAxisGridSize*3;
		// Each bound is clamped to include 0: the minimum is never above 0 and the maximum never
		// below 0.
		mapBounds[0] = Mathf.Min(0,mapBounds[0]);
		mapBounds[1] = maxX - screenWidthInWorld/2 + xAxisGridSize*3;
		mapBounds[1] = Mathf.Max(0,mapBounds[1]);
		mapBounds[2] = minY + screenHeightInWorld/2 - yAxisGridSize*3;
		mapBounds[2] = Mathf.Min(0,mapBounds[2]);
		mapBounds[3] = maxY - screenHeightInWorld/2 + yAxisGridSize*3;
		mapBounds[3] = Mathf.Max(0,mapBounds[3]);
	}
	
	// function that reloads the xml files, so you don't need to restart the game for localization changes
	public static void ReloadXMLFiles()
	{
		Dialog.RefreshLocalization();
		SG.RefreshLocalization();
		TM.RefreshLocalization();
	}
}
