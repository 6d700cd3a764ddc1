using UnityEngine;

public class MusicManager : MonoBehaviour
{
	/// <summary>
	/// Set only by persistent managers; non-persistent ones never register here.
	/// </summary>
	public static MusicManager instance = null;
	public static string currentMusicName = null;
	public float volume = 1.0f;		//the factor by which to adjust volume - needs to be lower for some music tracks...
	public float fadeTime = 0.5f;	//the time with which to fade in/out the music
	
	public enum MusicCollection { UseMusicName, WorldMap, ZoneMap, Level, Shop }	//defines which initialization routine to execute in Start
	public MusicCollection musicCollection = MusicCollection.UseMusicName;
	
	public string musicName=null;	//sets the name of the music to play - classes will always search through the "Music" directory for the appropriate music name
	public bool persistant = false;	//if true, the manager persists across scene loads
	public bool loopMusic = true;	//if true, the music will loop continuously
	
	private AudioClip musicClip;
	private AudioClip altMusicClip;
	
	//these arrays are used to randomize which music plays where
	public static int[] levelMusicCounter = {0, 0, 0, 0, 0};
	public static string[][] levelMusic =
	{
		new string[] { "Village_Exterior" },
		new string[] { "Gameplay_Nogport_01", "Gameplay_Nogport_03", "Gameplay_Nogport_02", "Gameplay_Nogport_03" },
		new string[] { "Gameplay_Powder_01", "Gameplay_Powder_02" },
		new string[] { "Gameplay_Apricot_01", "Gameplay_Apricot_02" },
		new string[] { "Gameplay_Deadlands_01", "Gameplay_Deadlands_02" },
	};

	public static string[][] zoneMapMusic =
	{
		new string[] { "Village_Exterior" },
		new string[] { "Map_Nogport_01", "Map_Nogport_02", "Map_Nogport_03", "Map_Nogport_04", "Map_Nogport_Complete" },
		new string[] { "Map_Powder_01", "Map_Powder_02", "Map_Powder_03", "Map_Powder_04", "Map_Powder_Complete" },
		new string[] { "Map_Apricot_01", "Map_Apricot_02", "Map_Apricot_03", "Map_Apricot_04", "Map_Apricot_Complete" },
		new string[] { "Map_Deadlands_01", "Map_Deadlands_02", "Map_Deadlands_03", "Map_Deadlands_04", "Map_Deadlands_Complete" },
	};
	
	/// <summary>
	/// 	This awake routine permits us to make sure that this object persists through our scene switches by enabling the
	/// 	DontDestroyOnLoad function.  In order to have multiple managers of this sort, we can also destroy duplicate objects upon
	/// 	level load...
	/// </summary>
	public void Awake()
	{
		//this code is from singloton
		if(persistant)	//destroys duplicate objects otherwise...can have multiple managers because of this check
		{	//restricts instantiation of this object (no new instance) by declaring when this object is doubled
			// A persistent duplicate is destroyed at once so the first registered manager keeps
			// playing across scene loads.
			if (instance)
				DestroyImmediate(gameObject);
		
			else
			{
				DontDestroyOnLoad(gameObject);//contstructing this object has no inputs for constructors, that is why this function is here (no instantiation at all) and called by the object itself
				instance = this;//cast this to new type of singleton object
			}
		}
	}

	/// <summary>
	/// 	This function will initialize the music system by clamping possibly erroneous parameters, and will then determine how
	/// 	to initialize the song based on user settings via the musicCollection variable.
	/// </summary>
	public void Start()
	{
		//reset the global variables...
		volume = Mathf.Clamp(volume, 0, 1);
		
		switch(musicCollection)
		{
		case MusicCollection.UseMusicName:
			string currLvlName = Application.loadedLevelName;
			// In the cutscene scene the cutscene manager may own the music, so nothing is started
			// here.
			if (currLvlName == "cutscene" && Cutscene_Manager.instance.currentCutsceneHasCustomMusic()){
				//skip this routine if the music contains a custom cutscene entry - the system will take control of music play...
			}
			else 
			{
				Play(musicName);
			}
			
			break;
		case MusicCollection.WorldMap:
			// Checked from latest zone to earliest, so the furthest unlocked zone decides the
			// track.
			if(GM.SG.GetLevel ("deadlands").unlocked){
				Play ("Map_World_04");
			}
			else if(GM.SG.GetLevel ("apricot_acres").unlocked){
				Play ("Map_World_03");
			}
			else if(GM.SG.GetLevel ("powder_peaks").unlocked){
				Play ("Map_World_02");
			}
			else{
				Play ("Map_World_01");	//this is the default map music - is played when user has just started game.
			}
			break;
		case MusicCollection.ZoneMap:
			
			int index = Scene_Manager.instance.zoneID;
			// A random track of the zone's list is kept only when zoneID matches no case below;
			// every listed zone overwrites it.
			int musicIndex = Random.Range(0, zoneMapMusic[index].Length);
			
			switch(index)
			{
			case 1:
				
				// Progress checks run from latest to earliest unlock, so the highest reached
				// milestone wins.
				if(GM.SG.GetLevel ("powder_peaks").unlocked){
					
					musicIndex = zoneMapMusic[index].Length - 1;
					
				}
				else if(GM.SG.GetLevel ("1_1_11").unlocked){
					musicIndex = 3;	
				}
				else if(GM.SG.GetLevel ("1_2_5").unlocked){
					musicIndex = 2;
				}
				else if(GM.SG.GetLevel ("1_1_5").unlocked){
					musicIndex = 1;
				}
				else{
					//otherwise default to 0...
					musicIndex = 0;
				}
				
				break;
			case 2:
				if(GM.SG.GetLevel ("apricot_acres").unlocked){
					musicIndex = zoneMapMusic[index].Length - 1;	
				}
				else if(GM.SG.GetLevel ("2_1_7").unlocked){
					musicIndex = 3;	
				}
				else if(GM.SG.GetLevel ("2_2_1").unlocked){
					musicIndex = 2;
				}
				else if(GM.SG.GetLevel ("biff_continued").unlocked){
					musicIndex = 1;
				}
				else{
					musicIndex = 0;
				}
				
				break;
			case 3:
				if(GM.SG.GetLevel ("deadlands").unlocked){
					musicIndex = zoneMapMusic[index].Length - 1;	
				}
				else if(GM.SG.GetLevel ("3_0_5").unlocked){
					musicIndex = 3;	
				}
				else if(GM.SG.GetLevel ("1_0_4").unlocked){
					musicIndex = 2;
				}
				else if(GM.SG.GetLevel ("3_1_5").unlocked){
					musicIndex = 1;
				}
				else{
					musicIndex = 0;
				}
				
				break;
			case 4:
				
				if(GM.SG.CheckEventTriggered("game_end")){
					musicIndex = zoneMapMusic[index].Length - 1;		//this is the last element of the
				}
				else if(GM.SG.GetLevel("4_2_3").unlocked){
					musicIndex = 3;
				}
				else if(GM.SG.GetLevel("4_1_7").unlocked){
					musicIndex = 2;
				}
				else if(GM.SG.GetLevel("prizzy_encounter").unlocked){
					musicIndex = 1;
				}
				else{
					musicIndex = 0;
				}
				
				break;
			default:
				break;
			}
			
			string zoneMapMusicName = zoneMapMusic[index][musicIndex];
			Play (zoneMapMusicName);	//zone map music based on locked state...
			
			break;
		case MusicCollection.Level:
			
			string levelName = Scene_Manager.selectedLevel.id;

			//these are the four stock levels that we have music for...we switch for this information ad-hoc...
			switch(levelName)
			{
				case "1_1_5":
				case "1_2_5":
				case "1_2_6":
					Play("Monster_Friends");
					break;
				case "2_0_1":
				case "2_0_2":
					Play("Monster_Biff");
					break;
				case "yuckchuck_encounter":
					Play("Cutscene_Default");
					break;
				case "2_2_3":
				case "wattson_encounter":
					Play("Misc_Professor");
					break;
				case "terrance_encounter":
					Play("Gameplay_A");
					break;
				case "3_1_3":
					Play("Monster_Poot");
					break;
				case "krackles_encounter":
					Play("Gameplay_Deadlands_02");
					break;
				case "pip_encounter":
					Play ("Monster_Pip");
					break;
				case "awky_encounter":
					Play("Shop_02");
					break;
				case "4_1_5":
				case "4_1_7":
					Play("Monster_Prizzy");
					break;
				case "4_1_11":
					Play("Gameplay_Boogins_Lair");
					break;
				default:
					{
						string levelDisplayName = Scene_Manager.selectedLevel.name;
						// Names ending in A get Gameplay_A, except "3-A", which falls through to
						// the rotation.
						if (levelDisplayName.EndsWith("A") && levelDisplayName != "3-A")
							Play ("Gameplay_A");
						else if (levelDisplayName.EndsWith("C"))
							Play ("Gameplay_C");
						else if (levelDisplayName.EndsWith("H"))
							Play ("Monster_Hucklebaum");
						else
						{
							int zoneIndex = Scene_Manager.instance.zoneID;
							// Rotates through the zone's list, e.g. zone 1 with counter 5 gives 5
							// % 4 = 1, "Gameplay_Nogport_03".
							int levelMusicIndex = levelMusicCounter[zoneIndex] % levelMusic[zoneIndex].Length;
							Play (levelMusic[zoneIndex][levelMusicIndex]);
							levelMusicCounter[zoneIndex]++;
						}
					}
					break;
			}
			
			break;
		case MusicCollection.Shop:
			
			// The integer overload of Random.Range excludes its upper bound.
			int shopIndex = Random.Range(1, 4);	//generates 1, 2 or 3 because it is non inclusive of the 4th number
			Play ("Shop_0" + shopIndex);		//needs zero in front of number because the files are in format shop_01.ogg, shop_02, etc
			
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// 	This function will play the indicated music, grabbing one of the alternate playing instruments, if available.
	/// </summary>
	/// <param name='name'>
	/// 	-Name of the music to play, not including "Music" prefix
	/// </param>
	public void Play(string name)
	{
		currentMusicName = musicName = name;
		// Clips load from Resources/Music with a "Music_" prefix; the "_Dark" variant is optional
		// and plays only alongside a looping track.
		musicClip = Resources.Load("Music/Music_" + musicName) as AudioClip;
		altMusicClip = Resources.Load("Music/Music_" + musicName + "_Dark") as AudioClip;
		Play();		//just make the default play command play the appropriate sound...remove duplicate code...
	}
	
	/// <summary>
	/// 	This function will play the music files that are associated with this music player
	/// </summary>
	public void Play()
	{
		//play the previously indicated music
		if (this.loopMusic) 
		{
			GM.SM.PlayMusicLoop(musicClip, fadeTime, volume);
			
			if (altMusicClip != null) {
				GM.SM.PlayMusicLoopAlt (altMusicClip, true);
			}
		} 
		else
		{
			GM.SM.PlayMusicOnce(musicClip, fadeTime, volume);	//this is never used I dont think...
		}
	}
	
	/// <summary>
	/// 	This subfunction will make this manager never destroyed and allow us to switch to any level we want with the
	/// 	default music playing from our previous level still going...
	/// </summary>
	public void DontDestroy()
	{
		// Lets a manager placed in the scene become the persistent instance after Awake has run.
		persistant = true;
		DontDestroyOnLoad(gameObject);
		instance = this;	//casting to the new type
	}
}
