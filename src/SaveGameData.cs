/*
 * Keeps the game's persistent progress in one SaveGame instance: levels, events, items,
 * achievements, costume choices and counters. On construction, SaveGame reads a Base64 blob from
 * PlayerPrefs through ByteSerializer, or builds defaults when none exists. It then merges the item
 * and level definitions from the XML resources into the same dictionaries, so saved progress and
 * definition data share one SGItem or SGLevel per id. SGItem and SGLevel each pair a loadFromXML
 * method for definition data with Save and Load methods whose field order must match exactly.
 * Gameplay code changes progress through TriggerEvent, GiveRemoveItem, UnlockNextLevels and the
 * unlock checks, and SaveToDisk stamps the state and writes it back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

/// <summary>
/// One item entry that combines display data from the items XML with player state (unlocked,
/// quantity, is_new), all of which round-trips through Save and Load.
/// </summary>
public class SGItem
{
    /// <summary>
    /// Conditions evaluated by SaveGame.CheckPrereqs; an empty list means the item is unlocked as
    /// soon as loadFromXML runs.
    /// </summary>
    public List<SGPrereq> prereqs;

    /// <summary>
    /// New items start locked, with zero quantity and flagged new; loadFromXML or Load fills in the
    /// rest.
    /// </summary>
    public SGItem()
    {
        prereqs = new List<SGPrereq>();
        unlocked = false;
        quantity = 0;
        is_new = true;
    }

    public string id { get; set; }

    public string type { get; set; }

    public string category { get; set; }

    public string name { get; set; }

    public string icon { get; set; }

    public int cost { get; set; }

    /// <summary>
    /// Defaults to 1 when the XML omits a max attribute.
    /// </summary>
    public int max { get; set; }

    public string description { get; set; }

    public bool unlocked { get; set; }

    public int quantity { get; set; }

    public bool is_new { get; set; }

    /// <summary>
    /// Recomputes unlocked from the prerequisites on each call, so an item can also become locked
    /// again. On the change from locked to unlocked, the shop level's played counter is reset to 0
    /// unless the shop itself is the selected level; an item that was already unlocked leaves the
    /// counter alone.
    /// </summary>
    public void CheckUnlocked()
    {
        if (GM.SG.CheckPrereqs(prereqs))
        {
            if (unlocked == false)
            {
                if (Scene_Manager.selectedLevel != GM.SG.shopLevel)
                    GM.SG.shopLevel.played = 0;
            }
            unlocked = true;
        }
        else
        {
            unlocked = false;
        }
    }

    /// <summary>
    /// Rebuilds definition fields and prerequisites from an Item node but keeps quantity and
    /// is_new, so it can run over an item restored from the save data. The name, icon and cost
    /// attributes and the Description child are required; a missing one throws. unlocked is only
    /// ever raised here, never cleared, so a saved unlock survives.
    /// </summary>
    public void loadFromXML(string itemID, string itemType, string itemCategory, XmlNode itemNode)
    {
        id = itemID;
        type = itemType;
        category = itemCategory;
        name = itemNode.Attributes["name"].Value;
        icon = itemNode.Attributes["icon"].Value;
        cost = Int32.Parse(itemNode.Attributes["cost"].Value);
        if (itemNode.Attributes["max"] != null)
            max = Int32.Parse(itemNode.Attributes["max"].Value);
		else
			max = 1;

        description = itemNode.SelectSingleNode("Description").InnerText;

        // Cleared first so that reapplying the XML, as on a language change, does not duplicate
        // prerequisites.
        prereqs.Clear();
        XmlNodeList nodes;
        nodes = itemNode.SelectNodes("Prereq");
        foreach (XmlNode node in nodes)
        {
            SGPrereq pr = new SGPrereq();
            pr.id = node.Attributes["id"].Value;
            // A leading '!' marks an inverse prerequisite: '!key' is stored as id 'key' with
            // inverse set, and CheckPrereqs counts it as met only while that condition is false.
            if (pr.id.StartsWith("!"))
            {
                pr.id = pr.id.Substring(1);
                pr.inverse = true;
            }
            // Without a count attribute, the SGPrereq field initializer leaves count at 1.
            if (node.Attributes["count"] != null)
            {
                pr.count = Int32.Parse(node.Attributes["count"].Value);
            }
            prereqs.Add(pr);
        }

        //Set unlocked if there is no reqs.
        unlocked = unlocked || (prereqs.Count == 0);

        // Outfits with cost 0 are owned from the start: quantity becomes 1, replacing any saved
        // quantity.
        if (type == "outfit" && cost == 0)
            quantity = 1;
    }

    /// <summary>
    /// Writes every field, with prerequisites as a count followed by id, inverse and count for each
    /// one; Load must read in exactly this order, or every later value in the stream shifts.
    /// </summary>
    public virtual void Save(ByteSerializer serializer)
    {
        serializer.Add(id);
        serializer.Add(type);
        serializer.Add(category);
        serializer.Add(name);
        serializer.Add(icon);
        serializer.Add(cost);
        serializer.Add(max);
        serializer.Add(description);
        serializer.Add(prereqs.Count);
        foreach (SGPrereq prereq in prereqs)
        {
            serializer.Add(prereq.id);
            serializer.Add(prereq.inverse);
            serializer.Add(prereq.count);
        }
        serializer.Add(unlocked);
        serializer.Add(quantity);
        serializer.Add(is_new);
    }

    /// <summary>
    /// Appends prerequisites to the existing list, so it expects a freshly constructed SGItem whose
    /// list is empty, as loadFromSaveData provides.
    /// </summary>
    public virtual void Load(ByteSerializer serializer)
    {
        id = serializer.GetString();
        type = serializer.GetString();
        category = serializer.GetString();
        name = serializer.GetString();
        icon = serializer.GetString();
        cost = serializer.GetInt();
        max = serializer.GetInt();
        description = serializer.GetString();
        {
            int prereqCount = serializer.GetInt();
            for (int i = 0; i < prereqCount; i++)
            {
                SGPrereq pr = new SGPrereq();
                pr.id = serializer.GetString();
                pr.inverse = serializer.GetBoolean();
                pr.count = serializer.GetInt();
                prereqs.Add(pr);
            }
        }
        unlocked = serializer.GetBoolean();
        quantity = serializer.GetInt();
        is_new = serializer.GetBoolean();
    }
};

/// <summary>
/// Per-level record combining definition data from the levels XML with progress fields; only the
/// progress fields are persisted, and the rest is refilled by loadFromXML after each load.
/// </summary>
public class SGLevel
{
    public enum LevelType
    {
        normal,
        cutscene,
        encounter
    };

    public enum CakeType
    {
        cake,
        present
    };

    /// <summary>
    /// A challenge type and its option string as read from a Challenge node; option is empty when
    /// the attribute is absent.
    /// </summary>
    public class SGChallenge
    {
        public string type;
        public string option;
    };

    /// <summary>
    /// bestTime starts at -1, which CheckZoneCompleted treats as a level with no recorded
    /// completion; the lists are created here so loadFromXML can fill them.
    /// </summary>
    public SGLevel(string ID = "")
    {
        id = ID;
        name = string.Empty;
        type = LevelType.normal;
        cakeType = CakeType.cake;
        reqType = string.Empty;
        reqOption = string.Empty;
        custom = false;
        unlocked = false;
        played = 0;
        goldMask = 0;
        oneTimeObjectsMask = 0;
        challengesMask = 0;
        bestTime = -1;
        unlockAnimation = false;

        characters = new List<string>();
        challenges = new List<SGChallenge>();
        nextLevels = new List<string>();
    }

    public string id { get; set; }

    public string name { get; set; }

    public LevelType type { get; set; }

    public CakeType cakeType { get; set; }

    public List<string> characters;

    public string reqType { get; set; }

    public string reqOption { get; set; }

    public List<SGChallenge> challenges;

    public List<string> nextLevels;

    public bool custom { get; set; }

    public bool unlocked { get; set; }

    public int played { get; set; }

    /// <summary>
    /// Bit field; for the shop level, UnlockNextLevels sets one bit per zone.
    /// </summary>
    public int goldMask { get; set; }

    public int oneTimeObjectsMask { get; set; }

    /// <summary>
    /// UpdateStarCount compares this against each GM.CHALLENGES flag and awards one star per
    /// matching flag.
    /// </summary>
    public int challengesMask { get; set; }

    public int bestTime { get; set; }

    public bool unlockAnimation { get; set; }

    /// <summary>
    /// Fills definition data from a Level node; the id is passed in rather than read from the node.
    /// </summary>
    public void loadFromXML(string levelID, XmlNode levelNode)
    {
        id = levelID;
        if (levelNode.Attributes["name"] != null)
        {
            name = levelNode.Attributes["name"].Value;
        }
        else
        {
            // Fallback display name built from the id, e.g. "1_3" becomes "1-3" and "niko_house"
            // becomes "NIKO-HOUSE".
            name = id.Replace("_", "-").ToUpper();
        }
        // Only ever sets unlocked and never clears it, so unlocks restored from the save survive a
        // reload.
        if (levelNode.Attributes["default"] != null)
        {
            unlocked = true;
        }

        if (levelNode.Attributes["custom"] != null)
        {
            custom = true;
        }

        // Character nodes without an affinity attribute are skipped.
        characters.Clear();
        XmlNodeList nodes;
        nodes = levelNode.SelectNodes("Character");
        foreach (XmlNode node in nodes)
        {
            if (node.Attributes["affinity"] != null)
            {
                characters.Add(node.Attributes["affinity"].Value);
            }
        }

        SGChallenge ch;
        nodes = levelNode.SelectNodes("Challenge");
        foreach (XmlNode node in nodes)
        {
            ch = new SGChallenge();
            ch.type = node.Attributes["type"].Value;
            if (node.Attributes["option"] != null)
            {
                ch.option = node.Attributes["option"].Value;
            }
            else
            {
                ch.option = string.Empty;
            }
            challenges.Add(ch);
        }

        nodes = levelNode.SelectNodes("NextLevel");
        foreach (XmlNode node in nodes)
        {
            nextLevels.Add(node.Attributes["id"].Value);
        }

        //set the type, default is normal
        if (levelNode.Attributes["cutscene"] != null)
            type = LevelType.cutscene;
        // Checked after cutscene, so a node carrying both attributes becomes an encounter.
        if (levelNode.Attributes["encounter"] != null)
            type = LevelType.encounter;

        if (levelNode.Attributes["caketype"] != null)
        {
            // Matching ignores case; an unrecognised caketype leaves the current value, which is
            // cake by default.
            switch (levelNode.Attributes["caketype"].Value.ToLower())
            {
                case "cake":
                    cakeType = CakeType.cake;
                    break;
                case "present":
                    cakeType = CakeType.present;
                    break;
            }
        }

        // A Requirement node must carry both type and option attributes, or this throws.
        XmlNode reqNode = levelNode.SelectSingleNode("Requirement");
        if (reqNode != null)
        {
            reqType = reqNode.Attributes["type"].Value;
            reqOption = reqNode.Attributes["option"].Value;
        }
    }

    /// <summary>
    /// Persists only progress; name, type, characters, challenges, next levels and requirement come
    /// back from the levels XML. Field order must match Load.
    /// </summary>
    public virtual void Save(ByteSerializer serializer)
    {
        serializer.Add(id);
        serializer.Add(unlocked);
        serializer.Add(played);
        serializer.Add(goldMask);
        serializer.Add(oneTimeObjectsMask);
        serializer.Add(challengesMask);
        serializer.Add(bestTime);
        serializer.Add(unlockAnimation);
    }

    public virtual void Load(ByteSerializer serializer)
    {
        id = serializer.GetString();
        unlocked = serializer.GetBoolean();
        played = serializer.GetInt();
        goldMask = serializer.GetInt();
        oneTimeObjectsMask = serializer.GetInt();
        challengesMask = serializer.GetInt();
        bestTime = serializer.GetInt();
        unlockAnimation = serializer.GetBoolean();
    }
};

/// <summary>
/// One unlock condition: id names gold, an event, an item or a 'level_'-prefixed level, and count
/// is the threshold for gold and items.
/// </summary>
public class SGPrereq
{
    public string id;

    public bool inverse;

    /// <summary>
    /// Default threshold used when the XML has no count attribute.
    /// </summary>
    public int count = 1;
};

/// <summary>
/// Process-wide store reached through Instance; all state stays in memory until SaveToDisk.
/// </summary>
public class SaveGame
{
    //SaveGame singleton
    private static readonly SaveGame _instance = new SaveGame();

    public static SaveGame Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The setter applies the difference from the current total rather than storing value directly.
    /// While Niko's selected costume is "gnome", gains are doubled, but the achievement stat
    /// receives the undoubled gain, and a loss reports 0. Example: with 100 gold, setting 130 gives
    /// a difference of 30, doubled to 60, so the total becomes 160 while UpdateGoldStat gets 30.
    /// SelectedCostumeList must already contain "Niko".
    /// </summary>
    public int Gold
    {
        get { return _gold; }
        set
        {
            //Mod in gnome mode for this... when the level is complete it does its thing will null.
            int amount = value - _gold;
            if (SelectedCostumeList["Niko"].Equals("gnome") && amount > 0)
                amount = amount * 2;

            Achievements.UpdateGoldStat(Mathf.Max(0, value - _gold));
            _gold += amount;
        }
    }

    /// <summary>
    /// Stores the value as given and reports the new total, not a change, to the achievement stat.
    /// </summary>
    public int Cake
    {
        get { return _cake; }
        set
        {
            _cake = value;
            Achievements.UpdateCakeStat(_cake);
        }
    }

    /// <summary>
    /// Stamp of the data currently in memory; loadFromSaveData ignores stored data with a smaller
    /// stamp.
    /// </summary>
    private long timestamp;

    //Save Game Data
    private Dictionary<string, SGLevel> LevelList;

    private Dictionary<string, SGEvent> EventList;

    public Dictionary<string, SGItem> ItemList;

    public Dictionary<string, SGAchievement> AchievementList;

    public Dictionary<string, string> SelectedCostumeList;

    private int _gold;

    private int _cake;

    public int Stars;

    /// <summary>
    /// Its length of five sets how many strings Save writes and loadFromSaveData reads; the count
    /// itself is not stored.
    /// </summary>
    public string[] LastLevelsPlayed = new string[5];

    public int LastZonePlayed;

    //---

    public SGLevel shopLevel;

    //---- end save game data



    private SaveGame()
    {
        // If the stored data cannot be parsed, all PlayerPrefs are wiped and Load runs again on
        // the default path; an exception there propagates out of the constructor.
        try
        {
            Load();
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);

            //Reset save data
            PlayerPrefs.DeleteAll();
            Load();
        }
    }

    /// <summary>
    /// Restores progress from PlayerPrefs or creates defaults, then applies the item and level XML
    /// over the restored dictionaries. If the stored data is older than what is already in memory,
    /// it returns before that step and leaves the current state as it was.
    /// </summary>
    private void Load()
    {
        //Is there some data to process?
        string rawData = PlayerPrefs.GetString("SaveData", string.Empty);
        if (rawData != string.Empty)
        {
            if (!loadFromSaveData(rawData))
                return;
        }
        else
        {
            //This block loads if there is no existing save data.
            timestamp = 0;
            LevelList = new Dictionary<string, SGLevel>();
            EventList = new Dictionary<string, SGEvent>();
            // Only niko_found is created up front; other events are added on their first
            // TriggerEvent.
            EventList.Add("niko_found", new SGEvent("niko_found"));
            ItemList = new Dictionary<string, SGItem>();
            AchievementList = new Dictionary<string, SGAchievement>();

            //Create defaults
            SelectedCostumeList = new Dictionary<string, string>();
            SelectedCostumeList.Add("Niko", "normal");
            SelectedCostumeList.Add("Cursus", "Groggnar");
            SelectedCostumeList.Add("Attono", "Eek");
            SelectedCostumeList.Add("Mora", "Biff");
            SelectedCostumeList.Add("Infra", "Claude");
            SelectedCostumeList.Add("Vomo", "Prizzy");
            SelectedCostumeList.Add("Natura", "Poot");

            // Assigned through the property, which reads SelectedCostumeList["Niko"], so the
            // costume defaults must be added first. Whatever _gold held, the result is 0, because
            // negative differences are not doubled.
            Gold = 0;
            _cake = 0;
            Stars = 0;
            LastLevelsPlayed = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
            LastZonePlayed = 0;
        }

        //Load Items from resources
        TextAsset langXML = Resources.Load<TextAsset>("Items/items_" + Localization.instance.currentLanguage);
        // Falls back to the English item file when the current language has none.
        if (langXML == null)//if no xml, load up english.
            langXML = Resources.Load<TextAsset>("Items/items_English");

        loadItemsFromXML(langXML.text);
      
        // Levels are merged after items; both merges update existing entries in place and add new
        // ones.
        loadLevelsFromXML(Resources.Load<TextAsset>("levels").text);

        //Now sync everything
        shopLevel = GetLevel("shop");
    }

    /// <summary>
    /// Deletes the saved blob, the Language key and one '&lt;id&gt;_save' key per currently known
    /// level, then lets Load rebuild defaults. The level ids must be read before Load, because Load
    /// replaces LevelList.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteKey("SaveData");
        PlayerPrefs.DeleteKey("Language");
        foreach (string id in GetLevelIDs())
            PlayerPrefs.DeleteKey(id + "_save");
        Load();
    }

    /// <summary>
    /// Reapplies the item XML in the current language over the existing items; quantities and
    /// unlocks are kept, since SGItem.loadFromXML does not reset them.
    /// </summary>
    public void RefreshLocalization()
    {
        //Load Items from resources
        TextAsset langXML = Resources.Load<TextAsset>("Items/items_" + Localization.instance.currentLanguage);
        if (langXML == null)//if no xml, load up english.
            langXML = Resources.Load<TextAsset>("Items/items_English");

        loadItemsFromXML(langXML.text);
    }

    /// <summary>
    /// Rereads PlayerPrefs; stored data older than the in-memory timestamp is ignored.
    /// </summary>
    public void RefreshSaveData()
    {
        Load();
    }

    /// <summary>
    /// Decodes the Base64 blob and reads sections in the order Save wrote them: timestamp, levels,
    /// events, items, achievements, costumes, gold, cake, stars, recent levels and zone. Returns
    /// false without changing any state when the stored timestamp is below the current one.
    /// Duplicate ids in a section throw from Dictionary.Add, which, when called from the
    /// constructor, leads to the save being wiped.
    /// </summary>
    private bool loadFromSaveData(string data)
    {
        ByteSerializer serializer = new ByteSerializer(Convert.FromBase64String(data));
        serializer.BeginRead();
        long dataTimestamp = serializer.GetLong();

        if (dataTimestamp < timestamp)
            return false;

        timestamp = dataTimestamp;

        int count = serializer.GetInt();
        LevelList = new Dictionary<string, SGLevel>(count);
        for (int i = 0; i < count; ++i)
        {
            SGLevel level = new SGLevel();
            level.Load(serializer);
            LevelList.Add(level.id, level);
        }

        count = serializer.GetInt();
        EventList = new Dictionary<string, SGEvent>(count);
        for (int i = 0; i < count; ++i)
        {
            SGEvent ev = new SGEvent();
            ev.Load(serializer);
            EventList.Add(ev.id, ev);
        }

        count = serializer.GetInt();
        ItemList = new Dictionary<string, SGItem>(count);
        for (int i = 0; i < count; ++i)
        {
            SGItem item = new SGItem();
            item.Load(serializer);
            ItemList.Add(item.id, item);
        }

        count = serializer.GetInt();
        AchievementList = new Dictionary<string, SGAchievement>(count);
        for (int i = 0; i < count; ++i)
        {
            SGAchievement achiev = new SGAchievement(serializer);
            AchievementList.Add(achiev.id, achiev);
        }

        count = serializer.GetInt();
        SelectedCostumeList = new Dictionary<string, string>(count);
        for (int i = 0; i < count; ++i)
        {
            SelectedCostumeList.Add(serializer.GetString(), serializer.GetString());
        }

        // Written directly to the field, so the gnome doubling and the gold stat in the Gold
        // setter do not fire on load.
        _gold = serializer.GetInt();
        _cake = serializer.GetInt();
        Stars = serializer.GetInt();

        for (int i = 0; i < LastLevelsPlayed.Length; ++i)
        {
            LastLevelsPlayed[i] = serializer.GetString();
        }

        LastZonePlayed = serializer.GetInt();

        return true;
    }

    /// <summary>
    /// Walks Items/Category/Item; type and category come from the enclosing Category and apply to
    /// each Item in it. Existing items, including those restored from the save, are updated in
    /// place so player state is kept, and unknown ids are added.
    /// </summary>
    private void loadItemsFromXML(string data)
    {
        SGItem item;
        string id;
        string category;
        string type;

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(data);

        XmlNode root = doc.SelectSingleNode("/Items");

        XmlNodeList nodes = root.SelectNodes("Category");

        foreach (XmlNode node in nodes)
        {
            type = node.Attributes["type"].Value;
            category = node.Attributes["name"].Value;

            foreach (XmlNode itemNode in node.SelectNodes("Item"))
            {
                id = itemNode.Attributes["id"].Value;
                if (!ItemList.TryGetValue(id, out item))
                {
                    item = new SGItem();
                    item.loadFromXML(id, type, category, itemNode);
                    ItemList.Add(id, item);
                }
                else
                {
                    item.loadFromXML(id, type, category, itemNode);
                }
            }
        }
    }

    /// <summary>
    /// Walks Levels/Level, updating levels restored from the save in place and adding ones the save
    /// did not contain.
    /// </summary>
    private void loadLevelsFromXML(string data)
    {
        SGLevel level;
        string id;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(data);

        XmlNode root = doc.SelectSingleNode("/Levels");

        XmlNodeList nodes = root.SelectNodes("Level");

        foreach (XmlNode node in nodes)
        {
            id = node.Attributes["id"].Value;
            if (!LevelList.TryGetValue(id, out level))
            {
                level = new SGLevel() ;
                level.loadFromXML(id, node);
                LevelList.Add(id, level);
            }
            else
            {
                level.loadFromXML(id, node);
            }
        }
    }

    /// <summary>
    /// Until niko_house has been played, the stamp is 1, which loses the comparison in
    /// loadFromSaveData against any real-time stamp held in memory; after that it is the current
    /// UTC tick count. A level with id niko_house must exist. The stamp is set before Save
    /// serialises it, and PlayerPrefs.Save then flushes it to storage.
    /// </summary>
    public void SaveToDisk()
    {
        SGLevel nikos_house = GetLevel("niko_house");
        if (nikos_house.played == 0)
        {
            timestamp = 1;
        }
        else
        {
            timestamp = DateTime.UtcNow.Ticks;
        }

        //Order matters.
        Save();

        //Write to disk.
        PlayerPrefs.Save();

        //for debugging.
        string rawData = PlayerPrefs.GetString("SaveData", string.Empty);
    }

    /// <summary>
    /// Only places the data in PlayerPrefs; nothing reaches storage until PlayerPrefs.Save, which
    /// SaveToDisk calls. Each dictionary section is prefixed with its count so loadFromSaveData
    /// knows how many records to read.
    /// </summary>
    public void Save()
    {
        ByteSerializer serializer = new ByteSerializer();
        serializer.Add(timestamp);

        serializer.Add(LevelList.Count);
        foreach (KeyValuePair<string, SGLevel> LevelInfo in LevelList)
        {
            LevelInfo.Value.Save(serializer);
        }

        serializer.Add(EventList.Count);
        foreach (KeyValuePair<string, SGEvent> EventInfo in EventList)
        {
            EventInfo.Value.Save(serializer);
        }

        serializer.Add(ItemList.Count);
        foreach (KeyValuePair<string, SGItem> ItemInfo in ItemList)
        {
            ItemInfo.Value.Save(serializer);
        }

        serializer.Add(AchievementList.Count);
        foreach (KeyValuePair<string, SGAchievement> AchievInfo in AchievementList)
        {
            AchievInfo.Value.Save(serializer);
        }

        serializer.Add(SelectedCostumeList.Count);
        foreach (KeyValuePair<string, string> CostInfo in SelectedCostumeList)
        {
            serializer.Add(CostInfo.Key);
            serializer.Add(CostInfo.Value);
        }

        serializer.Add(Gold);
        serializer.Add(_cake);
        serializer.Add(Stars);

        for (int i = 0; i < LastLevelsPlayed.Length; ++i)
        {
            serializer.Add(LastLevelsPlayed[i]);
        }

        serializer.Add(LastZonePlayed);

        string saveData = Convert.ToBase64String(serializer.GetBytes());

        PlayerPrefs.SetString("SaveData", saveData);
    }

    /// <summary>
    /// Marks a known event as unlocked and triggered; an unknown id gets a new SGEvent whose flags
    /// come from its constructor. Any id ending in _found also reruns the all-monsters check.
    /// </summary>
    public void TriggerEvent(string id)
    {
        SGEvent ev;
        if (EventList.TryGetValue(id, out ev))
        {
            ev.unlocked = true;
            ev.triggered = true;
        }
        else
        {
            ev = new SGEvent(id);
            EventList.Add(id, ev);
        }

        if (id.EndsWith("_found")) CheckAllMonstersFound();
    }

    public bool CheckEventTriggered(string id)
    {
        SGEvent ev;
        if (EventList.TryGetValue(id, out ev))
            return ev.triggered;
        return false;
    }

    /// <summary>
    /// Adds quantity, or removes it when the value is negative, clamping at 0: holding 2 and
    /// passing -5 leaves 0. Unknown ids are ignored and do not set the refresh flag.
    /// </summary>
    public void GiveRemoveItem(string id, int quantity = 1)
    {
        SGItem item;
        if (ItemList.TryGetValue(id, out item))
        {
            item.quantity += quantity;
            Items_Section.forceRefresh = true;

            if (item.quantity < 0)
                item.quantity = 0;
        }
    }

    public SGLevel GetLevel(string id)
    {
        SGLevel level;
        if (LevelList.TryGetValue(id, out level))
            return level;
        return null;
    }

    /// <summary>
    /// Returns a copy of the keys, so callers can keep it after LevelList is replaced, as Reset
    /// does.
    /// </summary>
    public string[] GetLevelIDs()
    {
        string[] keyStrings = new string[LevelList.Count];
        LevelList.Keys.CopyTo(keyStrings, 0);
        return keyStrings;
    }

    /// <summary>
    /// Rebuilds Stars from scratch. It counts one star for each GM.CHALLENGES flag that shares a
    /// bit with a level's challengesMask, then adds the quantity of the 'stars' item if that item
    /// exists. Example: if the flags were 1, 2 and 4 and a level's mask were 5, that level would
    /// add 2.
    /// </summary>
    public void UpdateStarCount()
    {
        int newStars = 0;

        foreach (SGLevel level in LevelList.Values)
        {
            for (int i = 0; i < GM.CHALLENGES.Length; ++i)
            {
                if ((GM.CHALLENGES[i] & level.challengesMask) != 0)
                {
                    ++newStars;
                }
            }
        }

        SGItem item;
        if (ItemList.TryGetValue("stars", out item))
        {
            newStars += item.quantity;
        }

        Stars = newStars;
        Achievements.UpdateStarStat(Stars);
    }

    public SGEvent GetEvent(string id)
    {
        SGEvent evnt;
        if (EventList.TryGetValue(id, out evnt))
            return evnt;
        return null;
    }

    /// <summary>
    /// Creates and registers the achievement on first request, so later calls return the same
    /// object.
    /// </summary>
    public SGAchievement GetCreateAchievement(string id)
    {
        SGAchievement achievement;
        if (!AchievementList.TryGetValue(id, out achievement))
        {
            achievement = new SGAchievement(id);
            AchievementList.Add(id, achievement);
        }
        return achievement;
    }

    /// <summary>
    /// Items can lock here as well as unlock, since CheckUnlocked recomputes from the
    /// prerequisites.
    /// </summary>
    public void CheckItemUnlocks()
    {
        foreach (SGItem item in ItemList.Values)
            item.CheckUnlocked();
    }

    /// <summary>
    /// Unlocks each level listed in the current level's nextLevels; ids that are not found are
    /// logged and skipped.
    /// </summary>
    public void UnlockNextLevels(SGLevel currentLevel)
    {
        for (int i = 0; i < currentLevel.nextLevels.Count; i++)
        {
            SGLevel level = GetLevel(currentLevel.nextLevels[i]);
            if (level != null)
            {
                // The first time a locked custom level with a zone number above 1 is unlocked, the
                // Village level's played counter is reset to 0; a level with id Village must
                // exist.
                if ((!level.unlocked) && (level.custom) && (Utils.ZoneToInt(level.id) > 1))//castle must be complete to see the town...
                    GetLevel("Village").played = 0;

                level.unlocked = true;
                // Records the selected zone as a bit in the shop's goldMask; '& 31' keeps the
                // shift within an int, so zone 3 ORs in 8.
                if (level.id == "shop" && Scene_Manager.selectedZone != null)
                    level.goldMask |= 1 << (Utils.ZoneToInt(Scene_Manager.selectedZone.id) & 31);

            }
            else
            {
                Debug.Log("ERROR - Next Level to Unlock Not Found - " + currentLevel.nextLevels[i]);
            }

        }
    }

    /// <summary>
    /// Returns true only when every prerequisite is met; null or empty lists pass. unlockCount
    /// counts met prerequisites: an inverse one is credited up front and loses that credit when its
    /// condition holds. Ids resolve in this order: 'gold', then events, then items, then 'level_'
    /// plus a level id whose level is unlocked. An id found nowhere fails when normal and passes
    /// when inverse.
    /// </summary>
    public bool CheckPrereqs(List<SGPrereq> prereqs)
    {
        if (prereqs == null || prereqs.Count == 0)
            return true;

        SGItem item;
        SGEvent ev;
        SGLevel level;
        int unlockCount = 0;
        foreach (SGPrereq p in prereqs)
        {
            if (p.inverse) ++unlockCount;

            if (p.id == "gold")
            {
                if (Gold >= p.count)
                {
                    unlockCount = p.inverse ? unlockCount - 1 : unlockCount + 1;
                }
            }
            else if (EventList.TryGetValue(p.id, out ev))
            {
                // Events ignore count; only the triggered flag matters.
                if (ev.triggered)
                {
                    unlockCount = p.inverse ? unlockCount - 1 : unlockCount + 1;
                }
            }
            else if (ItemList.TryGetValue(p.id, out item))
            {
                if (item.quantity >= p.count)
                {
                    unlockCount = p.inverse ? unlockCount - 1 : unlockCount + 1;
                }
            }
            else if (p.id.StartsWith("level_")
                     && LevelList.TryGetValue(p.id.Substring(6), out level)
                     && level.unlocked)
            {
                unlockCount = p.inverse ? unlockCount - 1 : unlockCount + 1;
            }
        }

        // Example: for [gold with count 50, an inverse event], with 60 gold and the event
        // untriggered, unlockCount is 1 + 1 = 2, which equals the two prerequisites, so the result
        // is true.
        return unlockCount >= prereqs.Count;
    }

    /// <summary>
    /// Unlocks ach_all_monsters once every key of GM.TM.CharacterList has its '&lt;name&gt;_found'
    /// event triggered. It stops at the first missing event, and an empty list counts as success.
    /// </summary>
    public void CheckAllMonstersFound()
    {

        bool success = true;

        foreach (string npcName in GM.TM.CharacterList.Keys)
        {

            if (!GM.SG.CheckEventTriggered(npcName + "_found"))
            {

                success = false;
                break;
            }
        }

        if (success) Achievements.UnlockAchievement("ach_all_monsters");
    }

    /// <summary>
    /// Zones 1 to 4 map to a level-id prefix and an achievement; other values return early. A zone
    /// counts as complete when every level id starting with its prefix has a bestTime other than
    /// -1, so a zone with no such levels also passes.
    /// </summary>
    public void CheckZoneCompleted(int zone)
    {
        string zonePrefix;
        string achievement;
        switch (zone)
        {
            case 1:
                zonePrefix = "1_";
                achievement = "ach_nogport";
                break;
            case 2:
                zonePrefix = "2_";
                achievement = "ach_powder";
                break;

            case 3:
                zonePrefix = "3_";
                achievement = "ach_apricot";
                break;

            case 4:
                zonePrefix = "4_";
                achievement = "ach_deadlands";
                break;

            default:
                return;
        }


        bool success = true;
        string[] levelIDs = GetLevelIDs();
        for (int i = 0; i < levelIDs.Length; ++i)
        {
            if (levelIDs[i].StartsWith(zonePrefix)
                && GM.SG.GetLevel(levelIDs[i]).bestTime == -1)
            {
                success = false;
                break;
            }
        }

        if (success) Achievements.UnlockAchievement(achievement);
    }
}
