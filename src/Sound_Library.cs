/*
 * Keeps a static table that maps names to UI and effect clips from Resources/Effects. Initialize
 * must run before GetSound; otherwise GetSound reads a null table.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Sound_Library {
	
	private static Dictionary<string, AudioClip> lib;
	
	public static void Initialize()
	{
		// Calling Initialize again replaces the table and reloads every clip.
		lib = new Dictionary<string, AudioClip>(10);
		
		lib.Add("UI_Click", Resources.Load<AudioClip>("Effects/UI_Click"));
		lib.Add("UI_No", Resources.Load<AudioClip>("Effects/UI_No"));
		lib.Add("Page_Turn", Resources.Load<AudioClip>("Effects/Page_Turn"));
		lib.Add("Pause", Resources.Load<AudioClip>("Effects/Pause"));
		lib.Add("Map_Move", Resources.Load<AudioClip>("Effects/Map_Move"));
		lib.Add("TreasureChest_Open", Resources.Load<AudioClip>("Effects/TreasureChest_Open"));
		lib.Add("Universal_Fall", Resources.Load<AudioClip>("Effects/Universal_Fall"));
		lib.Add("Environment_Splash", Resources.Load<AudioClip>("Effects/Environment_Splash"));
		lib.Add("Universal_Slam", Resources.Load<AudioClip>("Effects/Universal_Slam"));
	}
	
	public static AudioClip GetSound(string ind)
	{	
		AudioClip clip;
		// A clip missing from Resources is stored as null, so GetSound returns null for it without
		// logging.
		if (lib.TryGetValue(ind, out clip)) {
			return clip;
		}
		
		Debug.Log ("ERROR: Could not find specified sound with index: " + ind);
		return null;	
	}
	
	
}
