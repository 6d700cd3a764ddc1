/*
 * Parses one dialog, chosen by id, from an XML library that is loaded once per language into a
 * static field. Its entries become tagged string arrays that NextLine hands out one per call. Any
 * sounds they name are preloaded, and Prereq elements are collected into prereqs.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Dialog
{
	public string id;
	public string onComplete;
	
	/// <summary>
	/// Index of the entry that NextLine returned last; -1 means the next call yields entry 0.
	/// </summary>
	private int currentLine;
	/// <summary>
	/// The first element of each entry tags its kind. L holds portrait, expression, name, instant
	/// (yes or empty) and text. R holds item and count. E holds an event id. S holds a sound id and
	/// overmusic. A holds object and anim. UA holds object.
	/// </summary>
	public List<string[]> lines;
	public int numLines;
	
	public Dictionary<string, AudioClip> audioClips;
	
	public List<SGPrereq> prereqs;
	
	public Dialog(string ID) {
		if(dialogsXML == null) {
			InitializeDialogLibrary();
		}

		id = ID;
		onComplete = string.Empty;
		
		prereqs = new List<SGPrereq>();
		
		// The id must match the id attribute of a Dialog element; otherwise the node is null and
		// fromXML throws.
		fromXML(dialogsXML.SelectSingleNode("Dialogs/Dialog[@id='" + id + "']"));
	}
	
	/* Static Methods */
	static XmlDocument dialogsXML = null;
	
	/// <summary>
	/// Dialogs built before the refresh keep the lines they already parsed.
	/// </summary>
	public static void RefreshLocalization()
	{
		InitializeDialogLibrary();
	}

	static void InitializeDialogLibrary() 
	{ 
		TextAsset dialogsAsset = Resources.Load<TextAsset>("Dialogs/dialogs_" + Localization.instance.currentLanguage);
		if(dialogsAsset == null) {
			dialogsAsset = Resources.Load<TextAsset>("Dialogs/dialogs_English");
		}
		
		dialogsXML = new XmlDocument();
        dialogsXML.LoadXml (dialogsAsset.text);
	}
	
	/* End Static Methods */

	
	public void Reset() {
		currentLine = -1;
	}
	
	/// <summary>
	/// With two entries, calls return entry 0, then entry 1, then null, and the next call starts
	/// again at entry 0.
	/// </summary>
	public string[] NextLine ()
	{
		if(numLines <= 0) {
			return null;
		}
		
		currentLine++;
		if (currentLine >= numLines) {
			currentLine = -1;
			// End of list was heard. end.
			return null;
		}
			
		return lines[currentLine];
	}
	
	public void fromXML (XmlNode dialogNode) {		
		currentLine = -1;
		numLines = 0;
		
		if(dialogNode.Attributes["oncomplete"] != null) {
			onComplete = dialogNode.Attributes["oncomplete"].Value;
		}
		
		audioClips = new Dictionary<string, AudioClip>();
		
		string exp, inst, count;
		lines = new List<string[]>(dialogNode.ChildNodes.Count);
		// The union query keeps document order, so lines follow the order of the script.
		foreach(XmlNode node in dialogNode.SelectNodes("Line|Reward|Event|Sound|Animation|UnityAnimation")) {
			if(node.Name == "Line") {
				if(node.Attributes["expression"] != null) {
					exp = node.Attributes["expression"].Value;
				}
				else {
					exp = string.Empty;
				}
				 
				if(node.Attributes["instant"] != null) {
					inst = "yes";
				}
				else {
					inst = string.Empty;
				}
				
				lines.Add(new string[]{"L", node.Attributes["portrait"].Value, exp, node.Attributes["name"].Value, inst, node.InnerText});

			}
			else if(node.Name == "Reward") {
				if(node.Attributes["count"] != null) {
					count = node.Attributes["count"].Value;
				}
				else {
					count = "1";
				}
				
				lines.Add(new string[]{"R", node.Attributes["item"].Value, count});
			}
			else if(node.Name == "Event") {
				lines.Add(new string[]{"E", node.Attributes["id"].Value});
			}
			else if(node.Name == "Sound") {
				string overMusic = "false";
				if(node.Attributes["overmusic"] != null) {
					overMusic = node.Attributes["overmusic"].Value;
				}
				lines.Add(new string[]{"S", node.Attributes["id"].Value, overMusic});
				
				preloadAudioClip(node.Attributes["id"].Value);
			}
			else if(node.Name == "Animation") {
				lines.Add(new string[]{"A", node.Attributes["object"].Value, node.Attributes["anim"].Value});
			}
			else if(node.Name == "UnityAnimation") {
				lines.Add(new string[]{"UA", node.Attributes["object"].Value});
			}
			// Every matched node adds exactly one entry, so numLines equals lines.Count.
			numLines++;
		}
		
		SGPrereq prereq;
		XmlNodeList prereqNodes = dialogNode.SelectNodes("Prereq");
		foreach(XmlNode node in prereqNodes) {
			prereq = new SGPrereq();
			prereq.id = node.Attributes["id"].Value;
			// A leading ! marks the prerequisite as inverted; "!x" is stored as id x with inverse
			// set.
			if(prereq.id.StartsWith("!")) {
				prereq.id = prereq.id.Substring(1);
				prereq.inverse = true;
			}
			
			if(node.Attributes["count"] != null) {
				prereq.count = int.Parse(node.Attributes["count"].Value);
			}
			prereqs.Add(prereq);
		}
	}
	
	/// <summary>
	/// A repeated sound id loads only once. Names starting with Music_ load from Music, and all
	/// others load from Effects.
	/// </summary>
	private void preloadAudioClip(string name) {
		if (!audioClips.ContainsKey(name)) {
			if(name.StartsWith("Music_")) {
				audioClips.Add(name, Resources.Load<AudioClip>("Music/" + name));
			}
			else {
				audioClips.Add(name, Resources.Load<AudioClip>("Effects/" + name));
			}
		}
	}
}
