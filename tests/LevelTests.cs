/*
 * Each test plays whole levels through LevelScene's helpers and steps the Engine's simulated
 * frames, mouse, axes and button clicks. Assertions then read the scene's components, the saved
 * game state and the loaded level name. Many tests play the same level a second time, to check
 * what must stay taken or opened across plays and what must reset. Every test ends with
 * NoExceptions, so an exception logged anywhere along the way fails it even when all other checks
 * pass.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelScene;

/// <summary>Issue 7: playing a level. LevelScene builds the scene and its prefabs and starts from the zone map.</summary>
public class LevelTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so Fresh runs before each one and no test sees
	/// the objects or state left by another.
	/// </summary>
	public LevelTests() { Fresh(); }

	/// <summary>
	/// One simulated second runs after Play, so the assertions see the level after it has been
	/// running rather than the moment it was built.
	/// </summary>
	static void Begin(string level, params string[] party) { Play(level, party); Engine.Run(1f); }
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	/// <summary>
	/// The component may sit on a child of the named object; a name with no object makes
	/// GameObject.Find return null, and the call then throws.
	/// </summary>
	static T One<T>(string name) where T : Component { return GameObject.Find(name).GetComponentInChildren<T>(); }
	/// <summary>
	/// Gives pixel coordinates from the main camera, which is the form Engine.SetMouse takes in
	/// these tests.
	/// </summary>
	static Vector3 Screen(Vector3 p) { return Camera.main.WorldToScreenPoint(p); }
	/// <summary>
	/// All log lines starting with "Exception" are joined; an empty result passes, otherwise the
	/// joined lines become the failure message.
	/// </summary>
	static void NoExceptions() { string e = string.Join("\n", Engine.Log.Where(l => l.StartsWith("Exception"))); Assert.True(e == "", e); }

	[Fact]
	public void MapFileBecomesItsTilesObjectsAndLocations()
	{
		// The map is loaded while the decimal separator is a comma, so numbers in the map file
		// must be read independent of culture; the culture is set to invariant right after Play.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");	// a system that writes 1,5
		Play("3_0_5");
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Assert.Equal(new[] { -116f, 0f, -412f, 564f }, GM.mapBounds);
		GameObject spawn = GameObject.Find("spawn_point_1");
		// Positions are compared as Vector2, so only x and y must match and any difference in z is
		// ignored.
		Assert.True(spawn.tag == "Spawn" && (Vector2)spawn.transform.position == (Vector2)At(1, 2) && GameObject.Find("wp_a").tag == "MapLocation");
		Assert.Equal(new[] { "codgerTalk", "sign_welcome" }, One<Dialog_Trigger>("dialog_intro").dialogNames);
		Assert.Equal(new Vector3(304f, 152f, 456f), GameObject.Find("dialog_intro").GetComponent<BoxCollider>().size);
		Assert.Equal("1_1_5", One<Door_Bubble>("door_1_1_5").levelName);
		var plate = One<Pressure_Plate>("PressurePlate_plate");
		// Assert.Equal on sequences checks order too, so the plate's targets must come out in this
		// order.
		Assert.Equal(new[] { "Spikes_spikes", "Spikes_spikes2" }, plate.targets.Select(t => t.name));
		Assert.Equal(2f, plate.timer);
		Assert.Equal(new[] { "Spikes_spikes2" }, One<Pressure_Plate>("HitSwitch_switch").targets.Select(t => t.name));
		var spikes = One<Spike_Behavior>("Spikes_spikes");
		// The first spikes need two activations and start down, while the second ones start up.
		Assert.True(!spikes.upByDefault && spikes.multiPlateToggle && spikes.activatesRequired == 2 && One<Spike_Behavior>("Spikes_spikes2").upByDefault);
		Assert.True(Find<Pushed_Object_Behavior>().respawn && Find<Pushed_Object_Behavior>().respawnTimer == 4f);
		var growdi = Find<Growdi_Behavior>();
		Assert.Equal(new[] { At(4, 2).x, At(6, 2).x }, growdi.waypoints.Select(w => w.x));
		Assert.True(growdi.respawn && growdi.respawnTimer == 5f && growdi.transform.parent.name == "Enemy_Bin");
		Assert.True(Find<Goolog_Behavior>().respawn && Find<Goolog_Behavior>().respawnTimer == 3f);
		Gold_Behavior coin = Assert.Single(Object.FindObjectsOfType<Gold_Behavior>());
		Assert.True(coin.goldValue == 5 && (Vector2)coin.transform.position == (Vector2)At(1, 4) + new Vector2(0f, 110f));
		Assert.True(Find<Chest_Behavior>().reward == "golden_acorn" && Find<Chest_Behavior>().rewardCount == 2);
		Assert.Equal(1.5f, Find<Random_Animation_EXFrame>().delay);
		Assert.True(Find<Zone_Out_Trigger>().levelName == "1_1_5" && Find<Zone_Out_Trigger>().setNextLevels && Find<DarkTear_Behavior>().destroyOnUse);
		Assert.Equal(new[] { "wall_end", "DarkRealmTear_0008" }, DarkTear_Behavior.LightRealmObjects.Select(o => o.name));
		Assert.True(DarkTear_Behavior.DarkRealmObjects.Count == 2 && DarkTear_Behavior.DarkRealmObjects.All(o => !o.activeSelf));
		Assert.True(Cake_Count.cakeCount == 1 && GameObject.Find("bush_0010").transform.parent.name == "Doodad_Bin");
		Assert.Equal(8, GameObject.Find("Tunnel_Bin").transform.childCount);
		// Water Bins 1, 2 and 3 must hold 2, 1 and 1 children, in that order.
		Assert.Equal(new[] { 2, 1, 1 }, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Water Bin " + i).transform.childCount));
		Assert.True(GameObject.Find("Water Bin 3").GetComponentInChildren<Water_Behavior>().isLava);
		NoExceptions();
	}

	[Fact]
	public void PartySpawnsOnTheSpawnPointsAndTheCameraFollows()
	{
		// With Niko's costume set to "badger", the first character must be named "Niko_Badger".
		GM.SG.SelectedCostumeList["Niko"] = "badger";
		Begin("1_1_11", "Groggnar", "Terrance");
		Player_Movement[] c = Character_Selector.characters;
		Assert.Equal(1, Scene_Manager.selectedLevel.played);
		Assert.Equal(new[] { "Niko_Badger", "Groggnar", "Terrance" }, c.Take(3).Select(p => p.name));
		Assert.Equal(new[] { At(1, 2), At(6, 6), At(6, 2) }.Select(p => (Vector2)p), c.Take(3).Select(p => (Vector2)p.transform.position));
		// Three characters leave the fourth slot null; the UI has a "Button 3" but no "Button 4".
		Assert.True(c[3] == null && GameObject.Find("Button 3") != null && GameObject.Find("Button 4") == null);
		Assert.True(Selected == c[0] && Camera.main.transform.parent.GetComponent<SimpleFollowTransform2d>().followTransform == c[0].transform);
		// The current "level" builder is captured before it is replaced, so the new lambda calls
		// the original builder and not itself.
		System.Action build = Engine.Scenes["level"];
		Engine.Scenes["level"] = () => { build(); Object.DestroyImmediate(GameObject.Find("Transition Container").animation); };	// a transition with no animation
		Begin("1_1_11");
		// Even with the transition's animation destroyed, the level must not stay paused and must
		// allow pausing and character selection.
		Assert.True(!GM.paused && Pause_Button.pauseAllowed && Character_Selector.selectAllowed);
		NoExceptions();
	}

	// How far the selected character goes while the input is given.
	static Vector2 Moved(System.Action input, float seconds)
	{
		Vector2 from = Selected.transform.position;
		input(); Engine.Run(seconds);
		return (Vector2)Selected.transform.position - from;
	}

	[Fact]
	public void DrawnPathIsWalkedWhileSwipeFingerAndKeysSteer()
	{
		Begin("1_1_11");
		var timer = Find<Timer_Behavior>();
		Vector3 s = Screen(Selected.transform.position);
		Vector2 d = Moved(() =>
		{
			// The mouse is held and dragged 150 pixels down in 11 frames of 15 pixels each, then
			// released at the end of the path; the character must then walk down the drawn path.
			for (int i = 0; i <= 10; i++) { Engine.SetMouse(s - new Vector3(0f, 15f * i, 0f), true); Engine.Step(); }
			Engine.SetMouse(s - new Vector3(0f, 150f, 0f), false);
		}, 1.5f);
		// The timer must have started once the character moved.
		Assert.True(d.y < -120f && Mathf.Abs(d.x) < 5f && timer.timer > 0f, "draw " + d);
		Assert.True(Moved(() => Engine.SetAxis("Vertical", 1f), 0.5f).y > 80f);
		// Zeroing the axis and waiting half a second lets the character stop before the next input
		// mode is tried.
		Engine.SetAxis("Vertical", 0f);
		Engine.Run(0.5f);
		GM.IM.SetInputType(Input_Manager.InputType.SwipeJoystick);
		// The mouse is held and dragged 100 pixels right over six frames and never released here;
		// the swipe must keep moving the character right.
		d = Moved(() => { for (int i = 0; i <= 5; i++) { Engine.SetMouse(s + new Vector3(20f * i, 0f, 0f), true); Engine.Step(); } }, 0.4f);
		Assert.True(d.x > 60f && Mathf.Abs(d.y) < 5f, "swipe " + d);
		// Releasing the mouse must stop the character: less than 30 units of movement in the next
		// half second.
		Assert.True(Moved(() => Engine.SetMouse(s, false), 0.5f).magnitude < 30f);
		GM.IM.SetInputType(Input_Manager.InputType.FingerFollowJoystick);
		// The mouse is held 150 world units below the character, so the character should walk
		// towards the finger.
		d = Moved(() => Engine.SetMouse(Screen(Selected.transform.position + new Vector3(0f, -150f, 0f)), true), 0.5f);
		Assert.True(d.y < -100f && Mathf.Abs(d.x) < 20f, "finger " + d);
		Assert.True(Moved(() => Engine.SetMouse(s, false), 0.5f).magnitude < 30f);
		NoExceptions();
	}

	[Fact]
	public void ChosenCharacterIsSelectedAndFollowedWhileTheOthersStandIdle()
	{
		Begin("2_2_1", "Groggnar", "Terrance");	// the companions start after Niko
		Player_Movement[] c = Character_Selector.characters;
		var follow = Camera.main.transform.parent.GetComponent<SimpleFollowTransform2d>();
		// Cycling moves the selection to the second character, and the camera follows it while the
		// first character goes idle.
		Engine.Click(GameObject.Find("Cycle Button"));
		Assert.True(Selected == c[1] && follow.followTransform == c[1].transform && c[0].state == Player_Movement.STATE_IDLE);
		Engine.Click(GameObject.Find("Button 3"));
		Assert.Same(c[2], Selected);
		Press("Char1");
		Assert.Same(c[0], Selected);
		// Zoom pauses the game, turns off camera following and widens the view beyond the normal
		// size of 384.
		Press("Zoom");
		Engine.Run(1f);
		Assert.True(GM.paused && !follow.enabled && Camera.main.orthographicSize > 384f);
		// Choosing a character while zoomed must undo the zoom completely: unpaused, following
		// again, and the size back to exactly 384.
		Press("Char2");
		Engine.Run(1f);
		Assert.True(Selected == c[1] && !GM.paused && follow.enabled && follow.followTransform == c[1].transform && Camera.main.orthographicSize == 384f);
		Press("Zoom");
		Engine.Run(1f);
		// In the zoomed view, one press and release on the third character's screen position
		// selects it.
		Engine.SetMouse(Screen(c[2].transform.position), true); Engine.Step(); Engine.SetMouse(Screen(c[2].transform.position), false);
		Engine.Run(1f);
		Assert.True(Selected == c[2] && follow.followTransform == c[2].transform && c[2].state != Player_Movement.STATE_IDLE);
		Assert.True(c[0].state == Player_Movement.STATE_IDLE && c[1].state == Player_Movement.STATE_IDLE);
		NoExceptions();
	}

	[Fact]
	public void ActionReachesTheListenersAndTheSelectedCharacter()
	{
		Begin("1_1_11", "Terrance");
		GM.IM.SetInputType(Input_Manager.InputType.SwipeJoystick);
		Engine.Step();
		Engine.Click(GameObject.Find("Action Button"));
		// The Action button reaches a listener whose dialog text starts with the level's name.
		Assert.StartsWith("Nogport Meadows", Said());
		Dismiss();
		Assert.True(Find<Timer_Behavior>().timer > 0f);
		GM.IM.SetInputType(Input_Manager.InputType.DrawJoystick);
		Press("Char2");
		Vector3 s = Screen(Selected.transform.position + new Vector3(0f, 40f, 0f));
		// Two taps 40 units above Terrance, each a press in one frame and a release in the next,
		// must put him into his power state on the "Tunnel" layer.
		for (int i = 0; i < 2; i++) { Engine.SetMouse(s, true); Engine.Step(); Engine.SetMouse(s, false); Engine.Step(); }
		Engine.Run(0.5f);
		Assert.True(Selected.name == "Terrance" && Selected.state == Player_Movement.STATE_POWER_ACTIVE && Selected.gameObject.layer == LayerMask.NameToLayer("Tunnel"));
		NoExceptions();
	}

	[Fact]
	public void PickupsCountGoldCakesKeysAndTheWispOnce()
	{
		Begin("1_1_11");
		int gold = GM.SG.Gold;
		UILabel cakes = GameObject.Find("Cake Counter").GetComponent<UILabel>();
		Assert.Equal("2", cakes.text);
		// One walk must collect 5 gold and one of the two cakes, leave key1 in the scene without
		// key2, add a wisp and open a dialog.
		WalkTo(At(5, 2));
		Assert.True(GM.SG.Gold == gold + 5 && cakes.text == "1" && GameObject.Find("key1") != null && GameObject.Find("key2") == null);
		Assert.True(GM.SG.ItemList["wisp"].quantity == 1 && !DialogPanel.instance.hidden);
		// On a second play, gold and the wisp are gone for good, while the cake count starts again
		// at 2.
		Begin("1_1_11");
		Assert.True(Object.FindObjectsOfType<Gold_Behavior>().Length == 0 && Find<Wisp_Behavior>() == null);
		Assert.Equal("2", GameObject.Find("Cake Counter").GetComponent<UILabel>().text);
		NoExceptions();
	}

	/// <summary>
	/// 2.5 simulated seconds pass first so the dialog's text is in place before it is read.
	/// </summary>
	static string Said() { Engine.Run(2.5f); return DialogPanel.instance.dialogText.text; }
	/// <summary>
	/// Action is pressed at most four times, half a second apart, while the panel shows, so a
	/// dialog that never hides cannot loop forever; the last half second lets the panel finish
	/// hiding.
	/// </summary>
	static void Dismiss() { for (int i = 0; i < 4 && !DialogPanel.instance.hidden; i++) { Press("Action"); Engine.Run(0.5f); } Engine.Run(0.5f); }
	static string TryLock(Vector3 at) { WalkTo(at); Press("Action"); return Said(); }
	/// <summary>Issue 17: walks the path, picking up what lies on it, and uses the bottle, chest or cage whose bubble is its last cell.</summary>
	static void Use(params Vector3[] path) { foreach (Vector3 p in path.Take(path.Length - 1)) WalkTo(p); TryLock(path.Last()); Dismiss(); }
	/// <summary>
	/// Looks up the challenge with the given type, takes the GM.CHALLENGES entry at its index, and
	/// tests that bit in the level's challengesMask.
	/// </summary>
	static bool Met(SGLevel level, string type) { return (level.challengesMask & GM.CHALLENGES[level.challenges.FindIndex(c => c.type == type)]) != 0; }

	[Fact]
	public void KeysOpenChestsGatesAndCagesOnceAndWithoutOneTheirDialogShows()
	{
		Begin("1_1_11", "Groggnar");
		SGLevel level = Scene_Manager.selectedLevel;
		int gold = GM.SG.Gold;
		System.Func<string, bool> shown = text => Said().StartsWith(text) && !DialogPanel.instance.hidden;
		// Groggnar walks through the sign's bubble, so only Niko's own Action opens the sign's
		// dialog afterwards.
		Press("Char2"); WalkTo(At(6, 3)); WalkTo(At(1, 3)); WalkTo(At(1, 2)); WalkTo(At(1, 3));	// through the sign's bubble, where Niko stands
		Press("Char1"); Press("Action");
		Assert.True(shown("Nogport Meadows."));
		Dismiss();
		// Without a key, the chest only shows its locked dialog.
		Assert.StartsWith("It's locked", TryLock(At(1, 5)));
		Dismiss();
		// Groggnar's walk through the chest's bubble must not open it; Niko's Action then still
		// shows the locked dialog.
		Press("Char2"); WalkTo(At(1, 5)); WalkTo(At(2, 5));	// through the chest's bubble, where Niko stands
		Press("Char1"); Press("Action");
		Assert.True(shown("It's locked"));
		Dismiss();
		WalkTo(At(1, 6));
		TryLock(At(1, 5));
		// After the walk, a second try opens the chest; key1 being gone shows the key was used,
		// and the chest is recorded in the one-time mask.
		Assert.True(Find<Chest_Behavior>().opened && (level.oneTimeObjectsMask & GM.CHEST_OBJ) != 0 && GameObject.Find("key1") == null && DialogPanel.instance.hidden);
		// The chest's gold is checked as a range from 2 to 4, not as an exact amount.
		Assert.InRange(GM.SG.Gold - gold, 2, 4);
		Assert.StartsWith("This gate", TryLock(At(3, 5)));
		Dismiss();
		WalkTo(At(3, 6));
		TryLock(At(3, 5));
		// Once unlocked, the gate's collider is off and no dialog is left showing.
		Assert.True(!GameObject.Find("Gate_0006").GetComponent<BoxCollider>().enabled && DialogPanel.instance.hidden);
		Assert.StartsWith("Help!", TryLock(At(5, 5)));
		Dismiss();
		WalkTo(At(3, 2));
		TryLock(At(5, 5));
		// Freeing the villager sets the "dirkRescued" event, the villager's one-time bit and the
		// second challenge bit.
		Assert.True(GM.SG.CheckEventTriggered("dirkRescued") && (level.oneTimeObjectsMask & GM.VILLAGER_OBJ) != 0 && (level.challengesMask & 2) != 0);
		// On a replay the chest stays opened and the villager is gone.
		Begin("1_1_11");
		Assert.True(Find<Chest_Behavior>().opened && Find<CapturedVillager_Behavior>() == null);
		NoExceptions();
	}

	[Fact]
	public void PlateLowersItsSpikesUntilItsTimerEndsAndRisingSpikesKillThenTheLevelReloads()
	{
		PowerScene.Begin("3_0_5");
		Dismiss();
		var toggle = One<Spike_Behavior>("Spikes_spikes");
		WalkTo(At(1, 3)); WalkTo(At(1, 2), 3f);
		Assert.False(toggle.GetComponent<BoxCollider>().enabled);	// the map's count 2: one press and its release leave them down
		toggle.activatesRequired = 1;	// toggle spikes that one plate flips
		WalkTo(At(1, 3)); WalkTo(At(1, 2), 3f);
		Assert.True(toggle.GetComponent<BoxCollider>().enabled);	// raised, and left so when the plate lets go
		Begin("2_2_1");
		BoxCollider spikes = Find<Spike_Behavior>().GetComponent<BoxCollider>();
		Player_Movement niko = Selected;
		Assert.False(spikes.enabled);
		WalkTo(At(1, 1) + new Vector3(70f, 0f, 0f), 0.25f);
		Assert.False(spikes.enabled);
		// Up to 60 frames are stepped until Niko dies, so a failure ends the loop instead of
		// hanging.
		for (int i = 0; i < 60 && niko.state != Player_Movement.STATE_DEAD; i++) Engine.Step();
		Assert.True(niko.state == Player_Movement.STATE_DEAD && spikes.enabled);
		Assert.Contains(GM.SM.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "Music_Jingle_Death");
		Engine.Run(1f);
		// A Unity object compares equal to null once destroyed, so niko == null shows the reload
		// replaced him; played == 2 counts the reload as a second play.
		Assert.True(niko == null && Selected.state != Player_Movement.STATE_DEAD && Scene_Manager.selectedLevel.played == 2);
		NoExceptions();
	}

	[Fact]
	public void WaterLavaAndPitsKillTheCharactersOverThem()
	{
		Begin("2_2_1", "Groggnar", "Terrance", "Biff");
		Player_Movement[] c = Character_Selector.characters;
		// The flag is set and one frame stepped so the overlap check runs once with every
		// character already placed.
		Player_Movement.performLateUpdateOverlapCheck = true;
		Engine.Step();
		Assert.True(c[0].state != Player_Movement.STATE_DEAD && c.Skip(1).All(p => p.state == Player_Movement.STATE_DEAD));
		// Groggnar's and Terrance's sprites must be hidden after dying, and Biff's shadow hidden.
		Assert.False(c[1].transform.Find("SpriteAnimationObject").gameObject.activeSelf || c[2].transform.Find("SpriteAnimationObject").gameObject.activeSelf);
		Assert.True(GameObject.Find("WaterSplash(Clone)") != null && GameObject.Find("LavaSplash(Clone)") != null);
		Assert.False(c[3].transform.Find("shadow").gameObject.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void LastCakeOrTheZoneOutTriggerEndsTheLevel()
	{
		// Every level whose ID starts with "1_" gets a best time of 60, then 1_1_1 alone is
		// cleared to -1, so its first finish must record the timer, truncated to int.
		foreach (string id in GM.SG.GetLevelIDs().Where(i => i.StartsWith("1_"))) GM.SG.GetLevel(id).bestTime = 60;
		SGLevel level = GM.SG.GetLevel("1_1_1");
		level.played = 1;	// no first-play tutorial
		level.bestTime = -1;
		Begin("1_1_1");
		WalkTo(At(6, 3), 0f);
		Assert.Equal((int)Find<Timer_Behavior>().timer, level.bestTime);
		// 1 | 4 is 5: the first and third challenge bits, matching the panel checks true, false,
		// true.
		Assert.Equal(1 | 4, level.challengesMask);
		Assert.Equal(new[] { true, false, true }, ChallengePanel.instance.checks.Select(g => g.activeSelf));
		Assert.True(GM.SG.GetLevel("groggnar_intro").unlocked && GM.SG.GetCreateAchievement("ach_nogport").unlocked);
		Assert.Equal(Player_Movement.STATE_WIN, Selected.state);
		Engine.Run(1f);
		Assert.Equal("nogport_meadows", Application.loadedLevelName);
		// Removing two challenges from index 1 leaves only the first.
		level.challenges.RemoveRange(1, 2);	// a level with one challenge still shows its panel
		Begin("1_1_1");
		WalkTo(At(6, 3), 0f);
		Assert.True(ChallengePanel.instance.checks[0].activeSelf && ChallengePanel.instance.GetComponent<TweenPosition>().enabled);
		Engine.Run(1f);
		Begin("2_2_1");
		// Using the three objects in 2_2_1 must meet its treasure challenge before the exit is
		// reached.
		Use(At(1, 5), At(2, 5), At(4, 6));
		WalkTo(At(1, 6), 1f);
		Assert.True(Met(GM.SG.GetLevel("2_2_1"), "treasure") && GM.SG.GetLevel("2_1_7").unlocked && GM.SG.GetLevel("shop").unlocked && Application.loadedLevelName == "nogport_meadows");
		NoExceptions();
	}

	// Issue 14: each played from its zone map with a friend for each affinity, walking to the cake or Prizzy's winning dialog.
	[Fact]
	public void LevelsThatHadNoMapBuildSpawnThePartyAndEndWithTheirUnlocks()
	{
		Vector3[] spawns = { At(1, 3), At(1, 1), At(1, 5), At(3, 5) };
		foreach (var (id, zone, next) in new[] { ("codger_encounter", "nogport_meadows", ""), ("2_1_1", "powder_peaks", "biff_continued"),
			("3_1_1", "apricot_acres", "3_1_5"), ("4_1_1", "deadlands", "prizzy_encounter"), ("prizzy_encounter", "deadlands", "4_1_7") })
		{
			SGLevel level = GM.SG.GetLevel(id);
			Assert.False(next != "" && GM.SG.GetLevel(next).unlocked);
			// Zones other than nogport_meadows are built with Zone and loaded first, so each level
			// starts from its own zone map.
			if (zone != "nogport_meadows") { Engine.Scenes[zone] = Zone; Application.LoadLevel(zone); Engine.Step(); }
			// Companions are taken in order, as many as the level has character slots.
			Begin(id, new[] { "Groggnar", "Biff", "Terrance" }.Take(level.characters.Count).ToArray());
			// Niko plus each companion must stand on the first count + 1 spawn points, in order.
			Assert.Equal(spawns.Take(level.characters.Count + 1).Select(p => (Vector2)p), Character_Selector.characters.Where(c => c != null).Select(c => (Vector2)c.transform.position));
			if (level.challenges.Exists(c => c.type == "bottle")) Use(At(3, 2));
			WalkTo(At(5, 3), 0f);
			// For up to 600 iterations, Action is pressed whenever a dialog shows and a frame is
			// stepped otherwise, until the zone map is loaded again.
			for (int i = 0; i < 600 && Application.loadedLevelName != zone; i++) { if (DialogPanel.instance != null && !DialogPanel.instance.hidden) Press("Action"); else Engine.Step(); }
			// The level ID is passed as the message so a failure names the level.
			Assert.True(Application.loadedLevelName == zone && (level.challengesMask & 1) == 1 && (next == "" || GM.SG.GetLevel(next).unlocked), id);
		}
		Assert.True(GM.SG.CheckEventTriggered("prizzy_found") && Met(GM.SG.GetLevel("codger_encounter"), "bottle") && Met(GM.SG.GetLevel("prizzy_encounter"), "bottle"));
		NoExceptions();
	}

	[Fact]
	public void EveryLevelOfTheZonesEndsAtItsCakeOrExitAndUnlocksItsNextLevels()
	{
		// Each tuple gives a level, the challenge type to meet or "" for none, the points handed
		// to Use, and the point that ends the level.
		foreach (var (id, find, use, end) in new[] { ("2_1_7", "", new Vector3[0], At(1, 3)), ("3_1_5", "villager", new[] { At(2, 1), At(2, 2), At(4, 4) }, At(3, 1)),
			("1_0_4", "bottle", new[] { At(5, 3) }, At(6, 4)), ("4_1_7", "treasure", new[] { At(5, 5), At(5, 3) }, At(6, 2)), ("4_2_3", "", new Vector3[0], At(2, 1)) })
		{
			PowerScene.Begin(id);
			if (find != "") Use(use);
			WalkTo(end, 3f);
			SGLevel level = GM.SG.GetLevel(id);
			Assert.True(level.played == 1 && (level.challengesMask & 1) == 1 && level.nextLevels.All(n => GM.SG.GetLevel(n).unlocked), id);
			Assert.True(find == "" || Met(level, find), id);
			// Only 4_2_3 must end in the cutscene scene, with cutscene ID "final"; every other
			// level returns to nogport_meadows.
			Assert.Equal(id == "4_2_3" ? "cutscene" : "nogport_meadows", Application.loadedLevelName);
		}
		Assert.Equal("final", Cutscene_Manager.cutsceneID);
		NoExceptions();
	}

	[Fact]
	public void PresentLevelGivesItsPresentsOnceAndItsChestTheItem()
	{
		Begin("1_2_5");
		Assert.Equal("presentIcon", GameObject.Find("Cake Counter").GetComponent<Cake_Count>().cakeIcon.spriteName);
		// Opening the chest gives one golden acorn.
		Assert.StartsWith("You found a golden acorn", TryLock(At(1, 4)));
		Assert.Equal(1, GM.SG.ItemList["golden_acorn"].quantity);
		Dismiss();
		WalkTo(At(4, 1), 1f);
		// Reaching the end meets all three challenge bits (7) and adds one present.
		Assert.True(GM.SG.GetLevel("1_2_5").challengesMask == 7 && GM.SG.ItemList["present"].quantity == 1);
		Begin("1_2_5");
		Assert.True(Find<Chest_Behavior>().opened);
		WalkTo(At(4, 1), 1f);
		// A second finish keeps the present count at 1 while the chest stays opened.
		Assert.Equal(1, GM.SG.ItemList["present"].quantity);
		NoExceptions();
	}

	/// <summary>
	/// Counts only coins whose goldID is -1, the ones this test treats as dug up.
	/// </summary>
	static int DugCoins() { return Object.FindObjectsOfType<Gold_Behavior>().Count(g => g.goldID == -1); }

	[Fact]
	public void DigSpotGivesCoinsOnceAGame()
	{
		Begin("1_1_11", "Terrance");
		Press("Char2");
		int gold = GM.SG.Gold;
		// Seeding Random makes the dig repeat the same draws, so the later dig after Reset is
		// compared under the same seed.
		Random.seed = 1;
		Press("Action");
		Engine.Run(1f);
		Assert.True(DugCoins() > 0 && Selected.gameObject.layer == LayerMask.NameToLayer("Tunnel"));
		// The second Action must pick up every dug coin and raise the gold.
		Press("Action");
		Engine.Run(1f);
		Assert.True(GM.SG.Gold > gold && DugCoins() == 0);
		Press("Action");
		Engine.Run(1f);
		Assert.Equal(0, DugCoins());
		// A fresh play of the level gives no new coins, so the dig spot is spent once per game and
		// not once per play.
		Begin("1_1_11", "Terrance");
		Press("Char2");
		Press("Action");
		Engine.Run(1f);
		Assert.Equal(0, DugCoins());
		// Only resetting the game makes the dig spot give coins again.
		GM.SG.Reset();	// a new game
		Begin("1_1_11", "Terrance");
		Press("Char2");
		Random.seed = 1;
		Press("Action");
		Engine.Run(1f);
		Assert.True(DugCoins() > 0);
		NoExceptions();
	}
}
