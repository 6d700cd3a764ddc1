/*
 * Loads one cutscene's script from a shared XML resource and hands out its steps in order. The
 * constructor parses the matching Cutscene element into a list of Instruction records. While
 * parsing, it registers a Dialog for each dialog step and preloads the clip of each sound or music
 * step into dictionaries keyed by option name, which callers read. NextInstruction walks the list
 * with a cursor, and Reset rewinds it so the same cutscene can be played again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public class Cutscene
{	
	public string id;
	/// <summary>
	/// True only when the first instruction is music or stopmusic.
	/// </summary>
	public bool customMusic;
	
	/// <summary>
	/// Set only when the Cutscene element has a nextlevel attribute; otherwise left null.
	/// </summary>
	public SGLevel nextLevel;
	
	/// <summary>
	/// Index of the last instruction returned; -1 before the first call.
	/// </summary>
	private int currentInstruction;
	private List<Instruction> instructions;
	private int numInstructions = 0;
	
	public Dictionary<string,Dialog> dialogs;
	public Dictionary<string,AudioClip> audioClips;
	
	/// <summary>
	/// Parsed once and shared by every Cutscene instance.
	/// </summary>
	private static XmlDocument cutscenesXML = null;
	
	public Cutscene(string ID)
	{
		if(cutscenesXML == null)
			InitializeCutsceneLibrary();
		
		id = ID;
		
		// An empty ID skips parsing. instructions then stays null and numInstructions stays 0, so
		// NextInstruction returns null straight away.
		if(id != string.Empty)
		{
			// Selects the Cutscene element whose id attribute equals the given ID.
			this.fromXML(cutscenesXML.SelectSingleNode("Cutscenes/Cutscene[@id='"+id+"']"));
			this.Reset();
		}
	}
	
	private void InitializeCutsceneLibrary()
	{
		cutscenesXML = new XmlDocument();
		cutscenesXML.LoadXml(Resources.Load<TextAsset>("cutscenes").text);
	}
	
	public void Reset()
	{
		currentInstruction = -1;
	}
	
	/// <summary>
	/// Advances the cursor before reading, so after Reset the first call returns item 0. With three
	/// instructions, calls return items 0, 1 and 2, then null on every later call.
	/// </summary>
	public Instruction NextInstruction()
	{
		if(this.numInstructions <= 0)
			return null;
		
		this.currentInstruction++;
		if(this.currentInstruction >= this.numInstructions)
			return null;
		
		return this.instructions [this.currentInstruction];
	}
	
	private void fromXML(XmlNode cutsceneNode)
	{
		this.currentInstruction = -1;
		this.numInstructions = 0;
		this.instructions = new List<Instruction> ();
		this.dialogs = new Dictionary<string, Dialog> ();
		this.audioClips = new Dictionary<string, AudioClip> ();

		if(cutsceneNode.Attributes["nextlevel"] != null)
			nextLevel = GM.SG.GetLevel(cutsceneNode.Attributes["nextlevel"].Value);
		
		Instruction inst;
		bool first = true;
		
		foreach (XmlNode node in cutsceneNode.SelectNodes("Instruction"))
		{
			inst = new Instruction ();
			inst.type = node.Attributes ["type"].Value;
			
			if(first)
			{
				first = false;
				
				// Only the first instruction is checked; a music step later in the list does not
				// set customMusic.
				if(inst.type == "stopmusic" || inst.type == "music")
					this.customMusic = true;
			}
			
			switch (inst.type)
			{
			case "dialog":
				inst.option = node.Attributes ["option"].Value;
				// Dictionary.Add throws when two dialog steps share an option, so each dialog name
				// may appear only once per cutscene.
				this.dialogs.Add(inst.option, new Dialog(inst.option));
				
				// Required attributes are read without null checks, and a missing one throws;
				// numbers are read with a point as the decimal separator, whatever the culture.
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "pause":
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "transition":
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;

			case "walk":
				inst.character = node.Attributes ["character"].Value;
				inst.option = node.Attributes ["option"].Value;
				inst.duration = float.Parse (node.Attributes ["duration"].Value, CultureInfo.InvariantCulture);
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;

			case "spawn":
				inst.character = node.Attributes ["character"].Value;
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;

			case "facing":
				inst.character = node.Attributes ["character"].Value;
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "move":
				inst.character = node.Attributes ["character"].Value;
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "sound":
				// Duration 0 marks a plain sound. sound_overmusic below is renamed to sound and
				// given duration 1, so duration is what tells the two apart afterwards.
				inst.duration = 0;
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				preloadAudioClip(inst.option);
				break;

			case "sound_overmusic":
				inst.type = "sound";
				inst.duration = 1f;
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				preloadAudioClip(inst.option);
				break;
				
			case "music":
				inst.option = node.Attributes ["option"].Value;
				
				// Without a duration attribute, music and fademusic both default to 1.5.
				if(node.Attributes["duration"] != null)
					inst.duration = float.Parse (node.Attributes ["duration"].Value, CultureInfo.InvariantCulture);
				else
					inst.duration = 1.5f;
				
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				preloadAudioClip(inst.option);
				break;
				
			case "fademusic":
				if(node.Attributes["duration"] != null)
					inst.duration = float.Parse (node.Attributes ["duration"].Value, CultureInfo.InvariantCulture);
				else
					inst.duration = 1.5f;
				
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "stopmusic":
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "animation":
				inst.character = node.Attributes ["character"].Value;
				inst.option = node.Attributes ["option"].Value;
				if(node.Attributes["duration"] != null)
					inst.duration = float.Parse (node.Attributes ["duration"].Value, CultureInfo.InvariantCulture);
				else
					inst.duration = 0f;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;

			case "unityanimation":
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;

			case "stopparticles":
				inst.option = node.Attributes ["option"].Value;
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "zoom":
				inst.option = node.Attributes ["option"].Value;
				inst.duration = float.Parse(node.Attributes ["duration"].Value, CultureInfo.InvariantCulture);
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "shake":
				inst.option = node.Attributes ["option"].Value;
				inst.duration = float.Parse(node.Attributes ["duration"].Value, CultureInfo.InvariantCulture);
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "punch":
				inst.option = node.Attributes ["option"].Value;
				inst.duration = float.Parse(node.Attributes ["duration"].Value, CultureInfo.InvariantCulture);
				inst.delay = float.Parse (node.Attributes ["delay"].Value, CultureInfo.InvariantCulture);
				break;
				
			case "focus":
				inst.character = node.Attributes ["character"].Value;
				inst.option = node.Attributes ["option"].Value;
				inst.duration = float.Parse ( node.Attributes["duration"].Value, CultureInfo.InvariantCulture );
				inst.delay = float.Parse( node.Attributes["delay"].Value, CultureInfo.InvariantCulture );
				break;
			}
			
			// Types not listed in the switch are still added, with only their type set.
			this.instructions.Add (inst);
			this.numInstructions++;
		}
	}
	
	// preload an audio clip
	private void preloadAudioClip(string name)
	{
		// A name used by several steps is loaded only once per cutscene. Names starting with
		// Music_ load from the Music folder, all others from Effects.
		if(!this.audioClips.ContainsKey(name))
		{
			if(name.StartsWith("Music_"))
			{
				this.audioClips.Add(name, (AudioClip)Resources.Load("Music/"+name));
			}
			else
			{
				this.audioClips.Add(name, (AudioClip)Resources.Load("Effects/"+name));
			}
		}
	}
	
	// Instruction
	public class Instruction
	{
		public string type;
		public string character;
		public string option;
		/// <summary>
		/// Read only for some types. Fields a type does not read keep their defaults: null for
		/// strings, 0 for numbers.
		/// </summary>
		public float duration;
		public float delay;
	}
}
