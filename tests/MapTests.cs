/*
 * Builds map scenes in code and drives them frame by frame through the test engine to check the
 * world map, the zone maps, the party and costume pickers and the map camera. The helpers create
 * each object under an inactive root, fill the inspector fields that the map scripts read, and
 * then activate the root so the scripts wake with those fields already set. A test first seeds the
 * save game through SG, then builds or loads a scene, steps frames, and taps, clicks or drags. The
 * niko, panel, slots, nikoButton and node fields keep the built pieces, so assertions can still
 * reach them after a scene load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 6: the world map, the zone maps with their party and costume choice, and the map camera.</summary>
public class MapTests
{
	/// <summary>
	/// Set by ZoneScene or by the world map test, so assertions can read Niko's position and
	/// animation after taps.
	/// </summary>
	NikoAnimation niko;
	MapChallengePanel panel;
	Level_Select_Character_Button[] slots;
	Level_Select_Niko_Button nikoButton;
	/// <summary>
	/// Level buttons by level id, filled by Node. A repeated id replaces the earlier entry, so a
	/// later zone scene overwrites the buttons that an earlier one registered.
	/// </summary>
	readonly Dictionary<string, Level_Select_Button> node = new Dictionary<string, Level_Select_Button>();
	/// <summary>
	/// Reads GM each time, so it follows whatever save game World.Fresh installs.
	/// </summary>
	static SaveGame SG { get { return GM.SG; } }

	public MapTests()
	{
		// xUnit makes a new instance for each test, so every test starts from a fresh world.
		World.Fresh();
		// The selected zone and level are statics that outlive a test and change which node a map
		// scene starts on, so both are cleared.
		Scene_Manager.selectedZone = Scene_Manager.selectedLevel = null;
	}

	// ---- the objects the map scripts find: by tag, by name, through inspector fields ----
	static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
	{
		var go = new GameObject(name);
		// The parent is set before the position, and transform.position is a world position, so
		// the given x and y hold whatever the parent's placement.
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, 0f);
		return go;
	}
	static T Add<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	/// <summary>Levelmap_Camera sits on the parent of the main camera.</summary>
	static Levelmap_Camera Rig()
	{
		var rig = Obj("Camera Rig");
		var cam = Obj("Camera", rig.transform);
		cam.tag = "MainCamera";
		// An orthographic size of 384 is half the view height in world units; the camera test
		// derives its pan edge from this value.
		cam.AddComponent<Camera>().orthographicSize = 384f;
		return rig.AddComponent<Levelmap_Camera>();
	}

	static NikoAnimation Niko()
	{
		var go = Obj("Niko");
		go.tag = "Player";
		// Both clips last 0.5 s, so a move from tap to arrival fits in the 0.6 s that the world
		// map test waits.
		var a = go.AddComponent<Animation>();
		a.AddClip(new AnimationClip { length = 0.5f }, "NikoMap_PopDown");
		a.AddClip(new AnimationClip { length = 0.5f }, "NikoMap_PopUp");
		return go.AddComponent<NikoAnimation>();
	}

	/// <summary>Mouse down and up over a world point, seen through the main camera.</summary>
	static void Tap(Vector3 p)
	{
		// The point goes through Camera.main, so a rig with a MainCamera-tagged camera must exist
		// before any tap.
		Vector3 s = Camera.main.WorldToScreenPoint(p);
		// Down and up fall on separate frames, so the scripts see a press and then a release.
		Engine.SetMouse(s, true); Engine.Step();
		Engine.SetMouse(s, false); Engine.Step();
	}

	/// <summary>Mouse held down and moved left by the given pixels, 20 a frame, then let go.</summary>
	static void Drag(float pixels)
	{
		// Worked example: Drag(200) holds the mouse for 11 frames at x 1240, 1220, ..., 1040, all
		// at y 300.
		for (float d = 0f; d <= pixels; d += 20f) { Engine.SetMouse(new Vector3(1240f - d, 300f, 0f), true); Engine.Step(); }
		Engine.SetMouse(new Vector3(1240f - pixels, 300f, 0f), false);
		// The two seconds after release let the camera settle before anything is asserted.
		Engine.Run(2f);
	}

	/// <summary>
	/// Looks for any AudioSource on the sound manager whose clip has the given name.
	/// </summary>
	static bool Played(string clip) { return GM.SM.GetComponents<AudioSource>().Any(s => s.clip != null && s.clip.name == clip); }

	static Zone_Select_Button Zone(string id, float x)
	{
		var root = Obj("Zone " + id);
		// The root stays inactive while zoneID and the alert are set, so the Zone_Select_Button
		// wakes with both in place.
		root.SetActive(false);
		var go = Obj(id, root.transform, x);
		// The 150-unit collider gives Tap something to hit at the zone's x.
		go.AddComponent<BoxCollider>().size = new Vector3(150f, 150f, 1f);
		var z = go.AddComponent<Zone_Select_Button>();
		z.zoneID = id;
		z.newLevelAlert = Obj("New", go.transform);
		root.SetActive(true);
		return z;
	}

	/// <summary>A zone scene: camera rig, Scene_Manager, controller selection, Niko, the challenges panel and one node per level in a row.</summary>
	void ZoneScene(params string[] levels)
	{
		Rig();
		// Only the first of the four party entries names a prefab. The empty ones are filled from
		// found characters, as the party test shows with Groggnar and Biff at indices 1 and 2.
		Obj("Scene Manager").AddComponent<Scene_Manager>().CharacterPrefabs = new[] { "Niko_NORMAL", "", "", "" };
		Obj("Controller Selection").AddComponent<ControllerSelectionManager>();
		niko = Niko();
		Panel();
		// Worked example: with seven levels, x runs -600, -400, -200, 0, 200, 400, 600, so the
		// third level sits at -200.
		for (int i = 0; i < levels.Length; i++) Node(levels[i], -600f + 200f * i);
	}

	void Node(string id, float x)
	{
		var root = Obj("Island " + id, null, x);
		root.SetActive(false);
		root.AddComponent<exSprite>();
		var go = Obj(id, root.transform, x);
		go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		go.AddComponent<exSprite>();
		// Three star frames; the Stars sprite's index selects one of them from the level's cleared
		// challenges.
		var atlas = new exAtlas { elements = { new exAtlas.Element { name = "stars1" }, new exAtlas.Element { name = "stars2" }, new exAtlas.Element { name = "stars3" } } };
		Add<exSprite>("Stars", go.transform).atlas = atlas;
		var b = go.AddComponent<Level_Select_Button>();
		b.levelName = id;
		// 1_1_1 is the only default node, and a map scene outside the zones starts there.
		b.defaultLevel = id == "1_1_1";
		b.attachedPaths = new GameObject[0];
		b.lockIcon = Obj("Lock", go.transform, x, 60f);
		// The unlock clip lasts 0.5 s; the event-gated node plays it when its event has fired.
		b.lockIcon.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "Unlock");
		b.cutsceneIcon = Obj("Cutscene", go.transform, x);
		b.costIcon = Obj("Cost", go.transform, x);
		Add<UILabel>("Label", b.costIcon.transform);
		b.cutsceneIcon.SetActive(false);
		b.costIcon.SetActive(false);
		b.newLevelAlert = Obj("New", go.transform, x);
		// The encounter's monster template is kept inactive and registered both in Engine.Prefabs
		// and in the button field. Each Node call replaces it under the same key.
		var monster = Obj("Codger");
		monster.SetActive(false);
		monster.AddComponent<Animation>();
		Engine.Prefabs["Map/Codger"] = b.MonsterPrefab = monster;
		root.SetActive(true);
		node[id] = b;
	}

	void Panel()
	{
		var go = Obj("Challenges_Panel");
		// The panel stays inactive until its arrays and slots are filled below.
		go.SetActive(false);
		var tw = go.AddComponent<TweenPosition>();
		// When the tween finishes, TweenEnd is sent to the panel's own object.
		tw.duration = 0.25f; tw.eventReceiver = go; tw.callWhenFinished = "TweenEnd";
		panel = go.AddComponent<MapChallengePanel>();
		panel.MapLabel = Add<UILabel>("Zone Label", go.transform);
		panel.labels = new UILabel[3]; panel.icons = new UISprite[3]; panel.checks = new GameObject[3]; panel.stars = new GameObject[3];
		slots = panel.monsterButtons = new Level_Select_Character_Button[3];
		for (int i = 0; i < 3; i++)
		{
			panel.labels[i] = Add<UILabel>("Challenge " + i, go.transform);
			panel.icons[i] = Add<UISprite>("Icon " + i, go.transform);
			panel.checks[i] = Obj("Check " + i, go.transform);
			panel.stars[i] = Obj("Star " + i, go.transform);
			var s = Obj("Slot " + i, go.transform, 200f * i);
			s.AddComponent<ControllerSelection>();
			var c = slots[i] = s.AddComponent<Level_Select_Character_Button>();
			// Slot numbers start at 1. Slot 0 (characterSlot 1) drives CharacterPrefabs[1] in the
			// party test, which leaves index 0 for Niko.
			c.characterSlot = i + 1;
			c.monsterSprite = Add<UISprite>("Monster", s.transform);
			c.affinityIcon = Add<UISprite>("Affinity", s.transform);
			c.charButton = Add<UISprite>("Background", s.transform);
		}
		// Two affinity panels of two characters each. The party test opens the Cursus panel from
		// slot 0, while Mora's slot holds only Biff.
		panel.affinityPanels = new List<Level_Select_Affinity_Panel> { Affinity(go.transform, "Cursus", "Groggnar", "Boogin_King_Good"), Affinity(go.transform, "Mora", "Biff", "Pip") };
		go.SetActive(true);
	}

	static Level_Select_Affinity_Panel Affinity(Transform parent, string affinity, string first, string second)
	{
		var ap = Obj(affinity + " Panel", parent, 300f).AddComponent<Level_Select_Affinity_Panel>();
		ap.affinity = affinity;
		ap.button1 = Pick(ap, first);
		ap.button2 = Pick(ap, second);
		Add<Level_Select_Close_Button>("Close", ap.transform);
		return ap;
	}

	static Level_Select_Affinity_Button Pick(Level_Select_Affinity_Panel ap, string character)
	{
		var go = Obj(character, ap.transform);
		go.AddComponent<ControllerSelection>();
		var b = go.AddComponent<Level_Select_Affinity_Button>();
		b.character = character; b.affinityPanel = ap;
		b.charButton = Add<UISprite>("Background", go.transform);
		return b;
	}

	void NikoPicker(params string[] costumes)
	{
		var go = Obj("Niko_Button");
		go.SetActive(false);
		var cs = go.AddComponent<ControllerSelection>();
		nikoButton = go.AddComponent<Level_Select_Niko_Button>();
		nikoButton.nikoSprite = Add<UISprite>("Niko", go.transform);
		nikoButton.charButton = Add<UISprite>("Background", go.transform);
		nikoButton.characterPanel = Obj("Costume_Panel", go.transform);
		foreach (string c in costumes)
		{
			var b = Obj(c, nikoButton.characterPanel.transform);
			// The first costume button becomes the node that a controller enters from the Niko
			// button.
			if (cs.inside == null) cs.inside = b.AddComponent<ControllerSelection>();
			var cb = b.AddComponent<Level_Select_Costume_Button>();
			cb.costume = c; cb.callback = nikoButton;
			cb.background = Add<UISprite>("Background", b.transform);
			cb.costumeSprite = Add<UISprite>("Costume", b.transform);
		}
		go.SetActive(true);
	}

	/// <summary>
	/// A missing child name makes transform.Find return null, and reading .gameObject from it then
	/// throws.
	/// </summary>
	static GameObject Child(Component c, string name) { return c.transform.Find(name).gameObject; }

	// ---- job 1: the world map ----
	[Fact]
	public void WorldMapDropsLockedZonesStartsOnTheLastZoneAndLoadsAZoneOnItsSecondClick()
	{
		// Acres is unlocked and already played, LastZonePlayed is 3, and powder_peaks is left
		// locked.
		SG.GetLevel("apricot_acres").unlocked = true;
		SG.GetLevel("apricot_acres").played = 1;
		SG.LastZonePlayed = 3;
		Rig();
		niko = Niko();
		Zone_Select_Button meadows = Zone("nogport_meadows", -400f), peaks = Zone("powder_peaks", 0f), acres = Zone("apricot_acres", 400f);
		Engine.Step();
		// The locked zone is destroyed at start, so Unity's overloaded null check reports it as
		// null.
		Assert.True(peaks == null);
		// With LastZonePlayed at 3, Niko starts on acres at x 400, and only the unplayed meadows
		// shows its new-level alert.
		Assert.Equal(400f, niko.transform.position.x);
		Assert.True(meadows.newLevelAlert.activeSelf);
		Assert.False(acres.newLevelAlert.activeSelf);

		// A first tap on another zone only moves Niko there, with the pop-down clip and the move
		// sound.
		Tap(meadows.transform.position);
		Assert.True(niko.animation.IsPlaying("NikoMap_PopDown"));
		Assert.True(Played("Map_Move"));
		// 0.6 s covers the 0.5 s pop-down clip, after which Niko pops up at the target.
		Engine.Run(0.6f);
		Assert.Equal(-400f, niko.transform.position.x);
		Assert.True(niko.animation.IsPlaying("NikoMap_PopUp"));
		Assert.Equal("", Application.loadedLevelName);

		// A second tap on the zone Niko stands on marks it played, records it as zone 1 and loads
		// its scene.
		Tap(meadows.transform.position);
		Assert.Equal(1, SG.GetLevel("nogport_meadows").played);
		Assert.Equal(1, SG.LastZonePlayed);
		Assert.Equal("nogport_meadows", Application.loadedLevelName);
	}

	// ---- job 2: zone map nodes ----
	[Fact]
	public void ZoneNodesShowTheirStateAndAClickSelectsThenASecondClickLoadsTheLevel()
	{
		SG.GetLevel("1_1_1").played = 1;
		// Mask 3 sets the first two challenge bits. With the third challenge removed below, both
		// of the level's challenges are done.
		SG.GetLevel("1_1_1").challengesMask = 3;
		SG.GetLevel("1_1_1").challenges.RemoveAt(2);	// a level with two challenges
		foreach (string id in new[] { "groggnar_intro", "1_1_5", "1_2_5", "codger_encounter", "shop" }) SG.GetLevel(id).unlocked = true;
		// Recounts stars after the masks change and before the scene reads them.
		SG.UpdateStarCount();
		SG.TriggerEvent("groggnar_found");
		SG.LastLevelsPlayed[1] = "1_1_5";
		// The builder runs on load, and its level order fixes the x positions used below.
		Engine.Scenes["nogport_meadows"] = () => ZoneScene("1_1_1", "groggnar_intro", "1_1_5", "1_2_5", "codger_encounter", "1_1_11", "shop");
		Application.LoadLevel("nogport_meadows");
		Engine.Step(2);

		// played, open, new, cutscene, star requirement, locked, shop without its zone bit
		Level_Select_Button first = node["1_1_1"];
		// A played, open node takes index 1 of GM's colours: active_ic on the node and active on
		// its island root.
		Assert.Equal(GM.active_ic[1], first.GetComponent<exSprite>().color);
		Assert.Equal(GM.active[1], first.transform.root.GetComponent<exSprite>().color);
		// A played node loses its lock icon entirely.
		Assert.True(first.lockIcon == null);
		// Two of two challenges done gives index 1, the stars2 frame.
		Assert.Equal(1, Child(first, "Stars").GetComponent<exSprite>().index);
		Assert.False(first.newLevelAlert.activeSelf);
		Assert.True(node["groggnar_intro"].cutsceneIcon.activeSelf);
		Assert.True(node["1_1_5"].newLevelAlert.activeSelf);
		// A new node hides its stars.
		Assert.False(Child(node["1_1_5"], "Stars").GetComponent<exSprite>().enabled);
		// 1_2_5 shows a star cost of 3 and stays locked with the seeded star count.
		Assert.Equal("(star)3", node["1_2_5"].costIcon.GetComponentInChildren<UILabel>().text);
		foreach (string id in new[] { "1_2_5", "1_1_11", "shop" })
		{
			// The shop is unlocked in the save but drawn locked here. The next test sets a
			// goldMask bit, and the shop opens.
			Assert.Equal(GM.inactive_ic[1], node[id].GetComponent<exSprite>().color);
			Assert.True(node[id].lockIcon != null);
		}

		// the event-gated encounter plays its unlock once
		Assert.NotNull(GameObject.Find("Codger"));
		Level_Select_Button codger = node["codger_encounter"];
		// At 1.1 s the unlock clip is running. 1.2 s later the lock icon is gone, the node is
		// active, and the save flag is set so the clip will not replay.
		Engine.Run(1.1f);
		Assert.True(codger.lockIcon.animation.isPlaying);
		Engine.Run(1.2f);
		Assert.True(codger.lockIcon == null);
		Assert.Equal(GM.active_ic[1], codger.GetComponent<exSprite>().color);
		Assert.True(SG.GetLevel("codger_encounter").unlockAnimation);

		// the start node is the one played last: Niko stands there and the panel shows it
		Assert.Equal(-200f, niko.transform.position.x);
		Assert.Equal("Nogport Meadows: 1-5", panel.MapLabel.text);
		// Label 2 and icon 2 describe 1_1_5's third challenge, and slot 0 shows Groggnar's
		// affinity icon.
		Assert.Equal("Finish in 90 seconds", panel.labels[2].text);
		Assert.Equal("timer", panel.icons[2].spriteName);
		Assert.Equal("icon_charge", slots[0].affinityIcon.spriteName);
		Assert.Equal("Groggnar", Scene_Manager.instance.CharacterPrefabs[1]);

		// Selecting 1_1_1 moves Niko to -600 and redraws the panel from that level: two
		// challenges, so the third check is hidden and the third label is empty, and the first
		// party slot is cleared.
		Tap(first.transform.position);
		Engine.Run(1f);
		Assert.Equal(-600f, niko.transform.position.x);
		Assert.Equal("Nogport Meadows: 1-1", panel.MapLabel.text);
		Assert.True(panel.checks[1].activeSelf);
		Assert.False(panel.checks[2].activeSelf);
		Assert.Equal("", panel.labels[2].text);
		Assert.False(slots[0].monsterSprite.enabled);
		Assert.Equal("", Scene_Manager.instance.CharacterPrefabs[1]);
		Assert.Equal(300f, panel.GetAffinityPanel("Cursus").transform.position.x);	// let go where it stood

		// A second tap on the selected node records it as the zone's last level and loads the
		// level scene.
		Tap(first.transform.position);
		Assert.Equal("1_1_1", SG.LastLevelsPlayed[1]);
		Assert.Equal("level", Application.loadedLevelName);

		// a map scene outside the zones starts on its default level and loads it
		Scene_Manager.selectedZone = null;
		Engine.Scenes["map"] = () => ZoneScene("1_1_5", "1_1_1");
		Application.LoadLevel("map");
		Engine.Step(2);
		Assert.Equal(-400f, niko.transform.position.x);
		Tap(node["1_1_1"].transform.position);
		Assert.Equal("level", Application.loadedLevelName);
	}

	[Fact]
	public void LoadButtonLoadsTheSelectedCutsceneAndTheShopOpensWithItsZoneBit()
	{
		SG.GetLevel("groggnar_intro").unlocked = SG.GetLevel("shop").unlocked = true;
		// One goldMask bit set on the shop, which is what lets it draw active below.
		SG.GetLevel("shop").goldMask = 1 << 1;
		SG.LastLevelsPlayed[1] = "groggnar_intro";
		Engine.Scenes["nogport_meadows"] = () =>
		{
			ZoneScene("groggnar_intro", "shop");
			// A Play button at (0, -300) carrying Level_Load_Button, tapped below.
			Obj("Play", null, 0f, -300f).AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			GameObject.Find("Play").AddComponent<Level_Load_Button>();
		};
		Application.LoadLevel("nogport_meadows");
		Engine.Step(2);
		Assert.Equal(GM.active_ic[1], node["shop"].GetComponent<exSprite>().color);

		// The load button starts the selected node, a cutscene. It sets cutsceneID and loads the
		// cutscene scene instead of the level.
		Tap(new Vector3(0f, -300f, 0f));
		Assert.Equal("groggnar_intro", SG.LastLevelsPlayed[1]);
		Assert.Equal("groggnar_intro", Cutscene_Manager.cutsceneID);
		Assert.Equal("cutscene", Application.loadedLevelName);

		// The same builder is reused under the map name.
		Scene_Manager.selectedZone = null;	// the same map outside the zones
		Engine.Scenes["map"] = Engine.Scenes["nogport_meadows"];
		Application.LoadLevel("map");
		Engine.Step(2);
		Tap(new Vector3(0f, -300f, 0f));
		Assert.Equal("cutscene", Application.loadedLevelName);
	}

	// ---- job 3: party and costume choice ----
	[Fact]
	public void PartySlotsWithBothCharactersOpenTheirPanelAndNikosPickerSetsAnOwnedCostume()
	{
		SG.GetLevel("2_2_1").unlocked = true;
		SG.LastLevelsPlayed[2] = "2_2_1";
		// Three found events give Cursus both of its characters but give Mora only Biff.
		foreach (string found in new[] { "groggnar_found", "boogin_king_good_found", "biff_found" }) SG.TriggerEvent(found);
		SG.GiveRemoveItem("gnome_outfit");
		Engine.Scenes["powder_peaks"] = () => { ZoneScene("2_2_1"); NikoPicker("normal", "gnome", "unihorn"); };
		Application.LoadLevel("powder_peaks");
		Engine.Step(2);
		string[] party = Scene_Manager.instance.CharacterPrefabs;
		// Indices 1 and 2 are filled from found characters: Groggnar for Cursus and Biff for Mora.
		Assert.Equal(new[] { "Groggnar", "Biff" }, party.Skip(1).Take(2));

		Level_Select_Affinity_Panel cursus = panel.GetAffinityPanel("Cursus"), mora = panel.GetAffinityPanel("Mora");
		Assert.False(cursus.gameObject.activeSelf);
		// Slot 0 has two found Cursus characters, so a click opens its panel.
		Engine.Click(slots[0].gameObject);
		Assert.True(cursus.gameObject.activeSelf);
		// Picking button2 closes the panel, puts Boogin_King_Good in party index 1, saves it as
		// the Cursus choice and changes the slot icon.
		Engine.Click(cursus.button2.gameObject);
		Assert.False(cursus.gameObject.activeSelf);
		Assert.Equal("Boogin_King_Good", party[1]);
		Assert.Equal("Boogin_King_Good", SG.SelectedCostumeList["Cursus"]);
		Assert.Equal("char_icon_boogin_king_good", slots[0].monsterSprite.spriteName);

		// Close hides the panel without changing the choice.
		Engine.Click(slots[0].gameObject);
		Engine.Click(Child(cursus, "Close"));
		Assert.False(cursus.gameObject.activeSelf);
		Assert.Equal("Boogin_King_Good", party[1]);

		// only Biff is found for Mora: the slot shows him and will not open
		Engine.Click(slots[1].gameObject);
		Assert.False(mora.gameObject.activeSelf);
		Assert.True(Played("UI_No"));

		GameObject costumes = nikoButton.characterPanel;
		Assert.False(costumes.activeSelf);
		Assert.Equal("char_icon_niko_normal", nikoButton.nikoSprite.spriteName);
		Engine.Click(nikoButton.gameObject);
		Assert.True(costumes.activeSelf);
		// The unowned unihorn is drawn black, and clicking it leaves the costume at normal.
		Assert.Equal(Color.black, Child(costumes.transform, "unihorn").GetComponent<Level_Select_Costume_Button>().costumeSprite.color);
		Engine.Click(Child(costumes.transform, "unihorn"));
		Assert.Equal("normal", SG.SelectedCostumeList["Niko"]);
		// The owned gnome outfit is accepted: the costume is saved, Niko's icon changes and the
		// panel closes.
		Engine.Click(Child(costumes.transform, "gnome"));
		Assert.Equal("gnome", SG.SelectedCostumeList["Niko"]);
		Assert.Equal("char_icon_niko_gnome", nikoButton.nikoSprite.spriteName);
		Assert.False(costumes.activeSelf);
	}

	// ---- job 4: the map camera ----
	[Fact]
	public void MapCameraPansByDragWithinTheLevelSelectBoundsAndMovesToALocation()
	{
		Levelmap_Camera rig = Rig();
		// Both objects get the LevelSelect tag; at -2000 and 2000 they bound the pan.
		Obj("West", null, -2000f).tag = Obj("East", null, 2000f).tag = "LevelSelect";
		Engine.Step();
		Transform cam = Camera.main.transform;
		// Dragging the mouse left pans the camera right, inside the bounds, with y unchanged.
		Drag(200f);
		Assert.InRange(cam.position.x, 100f, 1900f);
		Assert.Equal(0f, cam.position.y);

		// long drags stop at the edge (2000 + 500 - half of 1.5 screens + three cells); the camera travels to within 10 of its target
		for (int i = 0; i < 3; i++) Drag(1200f);
		// Worked example: 384 × 1280/720 = 682.7, the half-width; × 1.5 gives 1024; and 2500 −
		// 1024 + 456 = 1932.
		float edge = 2500f - 384f * 1280f / 720f * 1.5f + 456f;
		Assert.InRange(cam.position.x, edge - 10f, edge);

		// The target has y 300, yet the camera's y stays 0 while x arrives within 10 of -800.
		rig.MoveToLocation(new Vector3(-800f, 300f, 0f));
		Engine.Run(2f);
		Assert.InRange(cam.position.x, -810f, -790f);
		Assert.Equal(0f, cam.position.y);
	}
}
