/*
 * Loads character records for the current language into CharacterList when the singleton is built,
 * and again on RefreshLocalization. It also wraps GM.L lookups for quick tips, zone names and
 * challenge descriptions. Each reload swaps in a new dictionary, so code holding the old one keeps
 * the previous language.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

/* This class is a singleton, created internally. Access it through Text_Manager.Instance. */
public class Text_Manager {
    public class TMCharacter 
    {
		public string id;
		public string name;
		public string affinity;
		public string bio;
    };
	
	private const int NumQuickTips = 11;
	
	
	private static readonly Text_Manager _instance = new Text_Manager();
	public static Text_Manager Instance {
		get { return _instance; }
	}

	public Dictionary<string, TMCharacter> CharacterList;
	
    private Text_Manager() {
		Load();
	}

	public void RefreshLocalization() {
		Load();
	}
	
    private void Load() {
		// Falls back to English when the current language has no file. If English is missing too,
		// charactersXML.text throws.
		TextAsset charactersXML = Resources.Load<TextAsset>("Characters/characters_" + Localization.instance.currentLanguage);
		if(charactersXML == null) {
			charactersXML = Resources.Load<TextAsset>("Characters/characters_English");
		}

		CharacterList = new Dictionary<string, TMCharacter>();
		loadCharactersFromXML(charactersXML.text);
		
	}

    private void loadCharactersFromXML(string data)
    {
		TMCharacter character;
		
		XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml (data);
		XmlNode node = xmlDoc.SelectSingleNode ("/Characters");
		foreach(XmlNode charNode in node.SelectNodes("Character")) {
			character = new TMCharacter();
			// Every Character element needs id, name and affinity attributes, and a repeated id
			// makes Dictionary.Add throw.
			character.id = charNode.Attributes["id"].Value;		
			character.name = charNode.Attributes["name"].Value;	
			character.affinity = charNode.Attributes["affinity"].Value;	
			character.bio = charNode.InnerText.Trim();		
			CharacterList.Add(character.id, character);
		}
    }

	
	/******************************************
	 * External Interface
	 */
	
	public TMCharacter GetCharacter(string id) 
	{
		TMCharacter character;
		// Returns null for an unknown id rather than throwing.
		if (CharacterList.TryGetValue(id, out character)) {
			return character;
		}
		
		return null;
	}

	public string GetRandomQuickTip()
	{
        // Random.Range with ints excludes the maximum, so keys run from qt_1 through qt_11.
        return GM.L.Get("qt_" + Random.Range(1, NumQuickTips+1));
	}

	public string GetZoneDisplayName(string zoneID) 
	{
		// Line breaks are removed from the localized name.
		return GM.L.Get ("zone_" + zoneID).Replace("\n", string.Empty);
	}
	
	public string GetChallengeDescription(SGLevel.SGChallenge ch)
	{
		string ret = "NO DESCRIPTION FOUND";
		switch(ch.type){
            case "timer":
                // The [opt] placeholder takes the full option text.
                ret = GM.L.Get("ch_" + ch.type).Replace("[opt]", ch.option);				
                break;
			
			case "noskill":
                // Only the first character of the option is inserted; for example, option "abc"
                // gives "a". An empty option makes Substring throw.
                ret = GM.L.Get("ch_" + ch.type).Replace("[opt]", ch.option.Substring(0,1));				
                break;

			default:
                ret = GM.L.Get("ch_" + ch.type);
				break;
		}

	    return ret;
	}


	
}
