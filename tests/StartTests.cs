/*
 * Tests the save game GM.SG against the data files it is built from. It covers a new game's state,
 * progress written to PlayerPrefs and read back, prerequisite and unlock rules, reset, counted
 * achievements, localised text, a language switch and the music each scene's MusicManager picks.
 * NewProcess imitates a restart, so whatever a test expects to survive must reach PlayerPrefs
 * before it is called. PlayIn builds each scene through a registered builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>[start]: the new game, the save game kept on disk, unlock rules, reset and achievements.</summary>
public class StartTests
{
	public StartTests() { World.Fresh(); }

	/// <summary>What a new process does: read the saved prefs, then build the save game on first use.</summary>
	internal static void NewProcess()
	{
		PlayerPrefs.Reload();
		// The true argument lets Activator call a non-public constructor. Only GM.SG is replaced;
		// a test holding the earlier SaveGame keeps that object, which the timestamp and reset
		// tests depend on.
		GM.SG = (SaveGame)Activator.CreateInstance(typeof(SaveGame), true);
	}

	/// <summary>
	/// ContainsKey is checked first so an achievement with no entry reads as locked.
	/// </summary>
	static bool Unlocked(string ach) { return GM.SG.AchievementList.ContainsKey(ach) && GM.SG.AchievementList[ach].unlocked; }

	[Fact]
	public void NewGameBuildsTheSaveGameFromTheDataFiles()
	{
		SaveGame sg = GM.SG;
		// Ordinal ordering keeps the expected list independent of the current culture.
		Assert.Equal(new[] { "1_1_1", "gogapoe_map", "niko_house", "nogport_meadows" },
			sg.GetLevelIDs().Where(id => sg.GetLevel(id).unlocked).OrderBy(id => id, StringComparer.Ordinal));
		Assert.Equal("normal,Groggnar,Eek,Biff,Claude,Prizzy,Poot", string.Join(",", sg.SelectedCostumeList.Values));
		Assert.True(sg.CheckEventTriggered("niko_found"));
		Assert.Equal(0, sg.Gold);
		Assert.Equal(1, sg.ItemList["normal_outfit"].quantity);
		Assert.Equal(0, sg.ItemList["gnome_outfit"].quantity);
		Assert.Equal("Shop", sg.shopLevel.name);
		// The ids the scripts look up without a null check are all in the data.
		foreach (string id in "niko_house Village gogapoe_map powder_peaks apricot_acres deadlands 1_1_1 codger_encounter deadlands_intro_p2 3_0_5 1_1_11 1_2_5 1_1_5 2_1_7 2_2_1 biff_continued 1_0_4 3_1_5 4_2_3 4_1_7 prizzy_encounter".Split(' '))
			Assert.NotNull(sg.GetLevel(id));
		SGLevel level = sg.GetLevel("1_2_5");
		Assert.Equal(new[] { "cake", "treasure", "noskill" }, level.challenges.Select(c => c.type));
		Assert.Equal(SGLevel.CakeType.present, level.cakeType);
		Assert.Equal("stars 3", level.reqType + " " + level.reqOption);
		Assert.Equal(SGLevel.LevelType.encounter, sg.GetLevel("codger_encounter").type);
	}

	[Fact]
	public void ProgressIsWrittenOnLoadLevelAndReadBackByANewProcess()
	{
		SaveGame sg = GM.SG;
		// These changes live only in memory until GM.LoadLevel; the checks after NewProcess show
		// the load wrote all of them.
		sg.Gold += 40;
		sg.TriggerEvent("groggnar_found");
		sg.GiveRemoveItem("present", 2);
		SGLevel level = sg.GetLevel("1_1_1");
		level.played = 1; level.bestTime = 42; level.challengesMask = 5;
		sg.GetLevel("1_1_5").unlocked = true;
		sg.SelectedCostumeList["Niko"] = "gnome";
		sg.LastLevelsPlayed[1] = "1_1_1"; sg.LastZonePlayed = 1;
		GM.LoadLevel("gogapoe_map");
		Engine.Step();
		Assert.Equal("gogapoe_map", Application.loadedLevelName);

		NewProcess();
		sg = GM.SG;
		Assert.Equal(40, sg.Gold);
		// Two stars come from challengesMask 5 on 1_1_1, which is binary 101.
		Assert.Equal(2, sg.Stars);
		Assert.True(sg.CheckEventTriggered("groggnar_found"));
		Assert.Equal(2, sg.ItemList["present"].quantity);
		level = sg.GetLevel("1_1_1");
		Assert.Equal("1 42 5", level.played + " " + level.bestTime + " " + level.challengesMask);
		Assert.Equal(3, level.challenges.Count);
		Assert.True(sg.GetLevel("1_1_5").unlocked);
		Assert.Equal("gnome", sg.SelectedCostumeList["Niko"]);
		Assert.Equal("1_1_1", sg.LastLevelsPlayed[1]);
		Assert.Equal(1, sg.LastZonePlayed);
	}

	[Fact]
	public void SaveToDiskPinsItsTimestampUntilNikoHouseIsPlayed()
	{
		SaveGame first = GM.SG;
		// first saves before niko_house has been played. The next SaveGame plays it, adds 10 gold
		// and saves, and the refreshes on first show which stored save wins.
		first.SaveToDisk();
		NewProcess();
		GM.SG.GetLevel("niko_house").played = 1;
		GM.SG.Gold += 10;
		GM.SG.SaveToDisk();
		// The pinned save is outranked by the one written after niko_house...
		first.RefreshSaveData();
		Assert.Equal(10, first.Gold);
		Assert.Equal(1, first.GetLevel("niko_house").played);
		// ...and a pinned save written later does not outrank it.
		PlayerPrefs.DeleteAll();
		NewProcess();
		GM.SG.SaveToDisk();
		first.RefreshSaveData();
		Assert.Equal(10, first.Gold);
	}

	[Fact]
	public void UnlockRules()
	{
		SaveGame sg = GM.SG;
		// check builds a single prerequisite: a leading ! is stripped from the id and sets
		// inverse. The ids cover gold, an event, an item, a level through the level_ prefix and an
		// unknown id, which passes only inverted.
		Func<string, int, bool> check = (id, count) =>
		{
			var p = new SGPrereq { id = id.TrimStart('!'), inverse = id.StartsWith("!"), count = count };
			return sg.CheckPrereqs(new List<SGPrereq> { p });
		};
		Assert.False(check("gold", 30));
		Assert.False(check("groggnar_found", 1));
		Assert.False(check("present", 3));
		Assert.False(check("level_powder_peaks", 1));
		Assert.False(check("nothing_known", 1));
		Assert.True(check("!nothing_known", 1));
		// An empty prerequisite list passes.
		Assert.True(sg.CheckPrereqs(new List<SGPrereq>()));
		// The costume is still normal here, so the 30 gold is added as is.
		sg.Gold += 30; sg.TriggerEvent("groggnar_found"); sg.GiveRemoveItem("present", 3); sg.GetLevel("powder_peaks").unlocked = true;
		Assert.True(check("gold", 30) && check("groggnar_found", 1) && check("present", 3) && check("level_powder_peaks", 1));
		Assert.False(check("!groggnar_found", 1));

		// Item unlocks follow their prereqs both ways; a new unlock resets the shop's played count.
		sg.shopLevel.played = 2;
		sg.CheckItemUnlocks();
		Assert.True(sg.ItemList["gnome_outfit"].unlocked);
		Assert.Equal(0, sg.shopLevel.played);
		// The gnome outfit needs 3 presents, so dropping to 2 locks it again.
		sg.GiveRemoveItem("present", -1);
		sg.CheckItemUnlocks();
		Assert.False(sg.ItemList["gnome_outfit"].unlocked);

		// Next levels: the shop records the zone it was opened from; a new zone past 1 resets the Village.
		Scene_Manager.selectedZone = sg.GetLevel("nogport_meadows");
		sg.UnlockNextLevels(sg.GetLevel("1_1_5"));
		Assert.True(sg.GetLevel("1_2_5").unlocked && sg.GetLevel("codger_encounter").unlocked && sg.shopLevel.unlocked);
		// 1 << 1 is 2: only bit 1 is set.
		Assert.Equal(1 << 1, sg.shopLevel.goldMask);
		sg.GetLevel("Village").played = 3;
		// powder_peaks is locked first so that 1_1_11 unlocks it as new, which is what resets the
		// Village count.
		sg.GetLevel("powder_peaks").unlocked = false;
		sg.UnlockNextLevels(sg.GetLevel("1_1_11"));
		Assert.Equal(0, sg.GetLevel("Village").played);

		// Stars: one per challenge bit, plus the stars item.
		sg.GetLevel("1_1_1").challengesMask = 7;
		sg.GetLevel("1_1_5").challengesMask = 2;
		sg.GiveRemoveItem("stars", 2);
		sg.UpdateStarCount();
		// 7 has three bits, 2 has one, and the stars item adds 2: 3 + 1 + 2 = 6.
		Assert.Equal(6, sg.Stars);

		// A zone is complete when each of its levels has a best time.
		sg.CheckZoneCompleted(2);
		Assert.False(Unlocked("ach_powder"));
		// Zone 2's levels are the ids starting with 2_; each gets a best time.
		foreach (string id in sg.GetLevelIDs().Where(id => id.StartsWith("2_"))) sg.GetLevel(id).bestTime = 50;
		sg.CheckZoneCompleted(2);
		Assert.True(Unlocked("ach_powder"));

		// The gnome costume doubles gains, not losses.
		sg.SelectedCostumeList["Niko"] = "gnome";
		sg.Gold += 10;
		// Gold was 30: the gain is doubled, so +10 becomes +20 for 50, while -5 stays -5 for 45.
		Assert.Equal(50, sg.Gold);
		sg.Gold -= 5;
		Assert.Equal(45, sg.Gold);
	}

	[Fact]
	public void ResetDropsTheProgressAndTheLanguageAndRebuildsTheDefaults()
	{
		SaveGame sg = GM.SG;
		sg.Gold += 50;
		sg.TriggerEvent("groggnar_found");
		sg.GetLevel("niko_house").played = 1;
		sg.GetLevel("powder_peaks").unlocked = true;
		sg.GiveRemoveItem("present", 3);
		sg.SelectedCostumeList["Niko"] = "gnome";
		Achievements.UnlockAchievement("ach_chill");
		// Saved first, so the reset has to clear the stored data as well as the object.
		sg.SaveToDisk();

		sg.Reset();
		Assert.False(PlayerPrefs.HasKey("SaveData"));
		Assert.False(PlayerPrefs.HasKey("Language"));
		// Save then NewProcess shows the deleted keys stay deleted across a restart.
		PlayerPrefs.Save();
		NewProcess();
		// Both the reset object and one built from the cleared prefs must hold the defaults,
		// niko_found included.
		foreach (SaveGame s in new[] { sg, GM.SG })
		{
			Assert.Equal(0, s.Gold);
			Assert.False(s.CheckEventTriggered("groggnar_found"));
			Assert.True(s.CheckEventTriggered("niko_found"));
			Assert.Equal(0, s.GetLevel("niko_house").played);
			Assert.False(s.GetLevel("powder_peaks").unlocked);
			Assert.Equal(0, s.ItemList["present"].quantity);
			Assert.Equal("normal", s.SelectedCostumeList["Niko"]);
			Assert.Empty(s.AchievementList);
		}
	}

	[Fact]
	public void EachStatReachingItsTargetUnlocksItsAchievement()
	{
		var counted = new (Action inc, string id, int target)[] {
			(Achievements.IncMessageBottleStat, "ach_mystery_buff", 13), (Achievements.CostumeUnlocked, "ach_suit_looter", 5),
			(Achievements.TreasureChestOpened, "ach_finders_keepers", 25), (Achievements.SpareBooginChallengeCompleted, "ach_sparing", 5),
			(Achievements.VillagerFreed, "ach_free_beard", 10), (Achievements.PoeQuestCompleted, "ach_poend", 4) };
		foreach (var a in counted)
		{
			// Each stat is raised one short of its target and must still be locked; one more call
			// unlocks it. For ach_mystery_buff that is 12 calls, then the 13th.
			for (int i = 1; i < a.target; i++) a.inc();
			Assert.False(Unlocked(a.id));
			a.inc();
			Assert.True(Unlocked(a.id), a.id);
		}

		// The cake achievement fires from the Cake setter, at 100 and not at 99.
		GM.SG.Cake = 99;
		Assert.False(Unlocked("ach_stomach_cake"));
		GM.SG.Cake = 100;
		Assert.True(Unlocked("ach_stomach_cake"));

		// The star achievement waits for UpdateStarCount: 149 stars leave it locked, and 150
		// unlock it.
		GM.SG.GiveRemoveItem("stars", 149);
		GM.SG.UpdateStarCount();
		Assert.False(Unlocked("ach_twinkle"));
		GM.SG.GiveRemoveItem("stars", 1);
		GM.SG.UpdateStarCount();
		Assert.True(Unlocked("ach_twinkle"));

		// Every character but groggnar is found first, so the last event is the one that completes
		// the set.
		foreach (string id in GM.TM.CharacterList.Keys.Where(id => id != "groggnar")) GM.SG.TriggerEvent(id + "_found");
		Assert.False(Unlocked("ach_all_monsters"));
		GM.SG.TriggerEvent("groggnar_found");
		Assert.True(Unlocked("ach_all_monsters"));
	}

	[Fact]
	public void TextComesFromTheEnglishFiles()
	{
		Assert.Equal("Play", GM.L.Get("ui_play"));
		// A missing key comes back as the key itself.
		Assert.Equal("no_such_key", GM.L.Get("no_such_key"));
		Text_Manager.TMCharacter groggnar = GM.TM.GetCharacter("groggnar");
		Assert.Equal("Groggnar Cursus", groggnar.name + " " + groggnar.affinity);
		Assert.NotEmpty(groggnar.bio);
		var tips = new HashSet<string>();
		// 300 draws are used to collect every tip. The set must equal qt_1 to qt_11 exactly,
		// sorted on both sides because a HashSet keeps no set order.
		for (int i = 0; i < 300; i++) tips.Add(GM.TM.GetRandomQuickTip());
		Assert.Equal(Enumerable.Range(1, 11).Select(i => GM.L.Get("qt_" + i)).OrderBy(t => t), tips.OrderBy(t => t));
		Assert.Equal("Powder Peaks", GM.TM.GetZoneDisplayName("powder_peaks"));
		Assert.Equal("Finish in 60 seconds", GM.TM.GetChallengeDescription(GM.SG.GetLevel("1_1_1").challenges[2]));
		Assert.Equal("Finish without this power: c", GM.TM.GetChallengeDescription(GM.SG.GetLevel("1_2_5").challenges[2]));
		Assert.Equal("Eat all the cake", GM.TM.GetChallengeDescription(GM.SG.GetLevel("1_2_5").challenges[0]));
	}

	[Fact]
	public void ChangingTheLanguageStoresItReloadsTheDataAndReturnsToTheMainMenu()
	{
		Localization loc = GameObject.Find("Localization").GetComponent<Localization>();
		// The language list becomes the first entry plus French, and Localization_Refresh is
		// attached before any scene is loaded.
		loc.languages = new[] { loc.languages[0], Resources.Load<TextAsset>("Localization/French") };
		loc.gameObject.AddComponent<Localization_Refresh>();
		Application.LoadLevel("gogapoe_map");
		Engine.Step();
		var label = World.Make<UILabel>("Play Label");
		label.gameObject.AddComponent<UILocalize>().key = "ui_play";
		Engine.Step();
		// A stale item name and the old character list are kept to show that the data is rebuilt,
		// not edited in place.
		GM.SG.ItemList["present"].name = "stale";
		var characters = GM.TM.CharacterList;

		// Setting the language stores it and relabels the UILocalize label at once, before any
		// step.
		loc.currentLanguage = "French";
		Assert.Equal("French", PlayerPrefs.GetString("Language"));
		Assert.Equal("Jouer", label.text);
		Engine.Step();
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Equal("Present", GM.SG.ItemList["present"].name);
		Assert.NotSame(characters, GM.TM.CharacterList);
		Assert.Equal("Pics Poudreux", GM.TM.GetZoneDisplayName("powder_peaks"));
	}

	/// <summary>
	/// Returns the looping sources that are playing, in component order; the order matters for the
	/// pair expected from main_menu.
	/// </summary>
	static string[] Music() { return GM.SM.GetComponents<AudioSource>().Where(s => s.isPlaying && s.loop).Select(s => s.clip.name).ToArray(); }

	/// <summary>Loads a scene holding a camera, the Scene_Manager and a MusicManager of the given collection; returns the tracks playing.</summary>
	static string[] PlayIn(string scene, MusicManager.MusicCollection collection, string name = null)
	{
		Engine.Scenes[scene] = () =>
		{
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			World.Make<Scene_Manager>("Scene_Manager");
			var m = World.Make<MusicManager>("MusicManager");
			m.musicCollection = collection;
			m.musicName = name;
		};
		Application.LoadLevel(scene);
		Engine.Step(2);
		return Music();
	}

	[Fact]
	public void MusicManagerPlaysTheTrackItsCollectionPicksWithItsDarkTrack()
	{
		// A named collection plays the track and its _Dark partner together.
		Assert.Equal(new[] { "Music_Main_Menu", "Music_Main_Menu_Dark" }, PlayIn("main_menu", MusicManager.MusicCollection.UseMusicName, "Main_Menu"));
		Assert.Equal("Music_Map_World_01", PlayIn("gogapoe_map", MusicManager.MusicCollection.WorldMap)[0]);
		// World map and zone map tracks follow progress: each unlock here moves to a later track,
		// and powder_peaks unlocked gives Nogport's complete track.
		GM.SG.GetLevel("apricot_acres").unlocked = true;
		Assert.Equal("Music_Map_World_03", PlayIn("gogapoe_map", MusicManager.MusicCollection.WorldMap)[0]);

		Assert.Equal("Music_Map_Nogport_01", PlayIn("nogport_meadows", MusicManager.MusicCollection.ZoneMap)[0]);
		GM.SG.GetLevel("1_2_5").unlocked = true;
		Assert.Equal("Music_Map_Nogport_03", PlayIn("nogport_meadows", MusicManager.MusicCollection.ZoneMap)[0]);
		GM.SG.GetLevel("powder_peaks").unlocked = true;
		Assert.Equal("Music_Map_Nogport_Complete", PlayIn("nogport_meadows", MusicManager.MusicCollection.ZoneMap)[0]);
		// Eight loads, so a Village track that differed only now and then would still fail.
		for (int i = 0; i < 8; i++)
			Assert.Equal("Music_Village_Exterior", PlayIn("Village", MusicManager.MusicCollection.ZoneMap).FirstOrDefault());

		Scene_Manager.selectedLevel = GM.SG.GetLevel("1_1_5");
		Assert.Equal("Music_Monster_Friends", PlayIn("level", MusicManager.MusicCollection.Level)[0]);
		Scene_Manager.selectedLevel = GM.SG.GetLevel("1_1_1");
		Scene_Manager.selectedZone = GM.SG.GetLevel("nogport_meadows");
		Assert.StartsWith("Music_Gameplay_Nogport_0", PlayIn("level", MusicManager.MusicCollection.Level)[0]);
		Scene_Manager.selectedZone = GM.SG.GetLevel("Village");
		Assert.Equal("Music_Village_Exterior", PlayIn("level", MusicManager.MusicCollection.Level)[0]);
		// The shop may pick any of three tracks.
		Assert.Matches("^Music_Shop_0[123]$", PlayIn("shop", MusicManager.MusicCollection.Shop)[0]);
	}
}
