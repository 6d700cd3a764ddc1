/*
 * Builds the prefabs and scenes a level run needs and drives the engine frame by frame to start a
 * level and move the party. Prefabs fills Engine.Prefabs, and Build and Zone are stored in
 * Engine.Scenes as the builders of the "level" and "nogport_meadows" scenes. Play registers all of
 * these on its first call and loads the zone once, then picks the companions and loads the level,
 * so later calls reuse what is already registered. The helpers after Play read static state the
 * game sets while it runs: Scene_Manager.instance and the selected character. Fresh clears that
 * static state between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The "level" scene and the assets it loads, as the game's scene and prefabs hold them (issue 7; shared with 8 and 9).
/// Prefabs() registers every tile, object and character that the LevelData maps and level scripts load; Build() makes
/// the scene's objects; Play() starts a level from the zone map as the game does. Colliders reach deep in z, so only x
/// and y decide what touches; a bubble's or lock's trigger is the cell below its object.
/// </summary>
public static class LevelScene
{
	/// <summary>
	/// One map cell in world units; At centres cells on it, e.g. At(0, 0) = ((0-4)*152, (4-0)*152,
	/// 0) = (-608, 608, 0), and boxes of size Cell fill exactly one cell.
	/// </summary>
	public const float Cell = 152f;
	/// <summary>
	/// Button places each HUD button relative to this point, so moving it moves the whole HUD
	/// together.
	/// </summary>
	static readonly Vector3 UI = new Vector3(20000f, 20000f, 0f);	// the HUD sits away from the map

	/// <summary>
	/// Resets static fields that outlive a scene load, so one run's selected zone, level and
	/// overlap check do not leak into the next.
	/// </summary>
	public static void Fresh()
	{
		World.Fresh();
		Scene_Manager.selectedLevel = Scene_Manager.selectedZone = null;
		Player_Movement.performLateUpdateOverlapCheck = false;
	}

	/// <summary>World position of cell (x, y) of an 8x8 map, row 0 at the top.</summary>
	public static Vector3 At(float x, float y) { return new Vector3((x - 4f) * Cell, (4f - y) * Cell, 0f); }

	/// <summary>
	/// With a parent, the local position is zeroed so the child sits on its parent's origin; tag
	/// and layer are set only when given, the layer by name.
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null, string tag = null, string layer = null)
	{
		var go = new GameObject(name);
		if (parent != null) { go.transform.parent = parent; go.transform.localPosition = Vector3.zero; }
		if (tag != null) go.tag = tag;
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		return go;
	}
	/// <summary>
	/// The depth of 10000 keeps z from separating colliders; cy moves the box centre up or down,
	/// which Bubble uses to put a trigger one cell below.
	/// </summary>
	public static BoxCollider Box(GameObject go, float w, float h, bool trigger = true, float cy = 0f)
	{
		var b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(w, h, 10000f); b.center = new Vector3(0f, cy, 0f); b.isTrigger = trigger;
		return b;
	}
	/// <summary>
	/// Each named clip is an empty AnimationClip 0.2 seconds long.
	/// </summary>
	public static Animation Anim(GameObject go, params string[] clips)
	{
		var a = go.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(new AnimationClip { length = 0.2f }, c);
		return a;
	}
	/// <summary>
	/// Each clip lasts 0.2 seconds with WrapMode.Once, so exSpriteAnimation.Update calls Stop once
	/// 0.2 seconds have passed.
	/// </summary>
	public static exSpriteAnimation Clips(GameObject go, params string[] clips)
	{
		var a = go.AddComponent<exSpriteAnimation>();
		foreach (string c in clips) a.animations.Add(new exSpriteAnimClip { name = c, length = 0.2f });
		return a;
	}
	/// <summary>
	/// The atlas starts with an empty element list, so SetSprite on it keeps the sprite's width and
	/// height: any index is out of range.
	/// </summary>
	public static exSprite Sprite(GameObject go) { var s = go.AddComponent<exSprite>(); s.atlas = new exAtlas(); return s; }

	/// <summary>A prefab being built (inactive: nothing wakes); Reg registers it under its name or path when done.</summary>
	public static GameObject P(string name, string tag = null, string layer = null) { var go = Obj(name, null, tag, layer); go.SetActive(false); return go; }
	/// <summary>
	/// The key is path, or the object's name when path is null; registering the same key again
	/// replaces the earlier prefab.
	/// </summary>
	public static GameObject Reg(GameObject go, string path = null) { Engine.Prefabs[path ?? go.name] = go; return go; }
	/// <summary>A scene object whose inspector fields are set before it wakes.</summary>
	public static T Make<T>(string name, Transform parent, Action<T> fields) where T : Component
	{
		// Adding the component while the object is inactive delays Awake until fields has run, so
		// the component wakes with its inspector values in place.
		var go = Obj(name, parent); go.SetActive(false);
		T c = go.AddComponent<T>(); fields(c); go.SetActive(true);
		return c;
	}
	/// <summary>A sign-like prefab: its bubble trigger is the cell below, its click button on the object.</summary>
	public static GameObject Talker(string path, params string[] dialogs)
	{
		// The prefab is named after the last path segment; with no '/', LastIndexOf gives -1 and
		// the whole path is used, so "u_messagebottle" stays as it is.
		var go = P(path.Substring(path.LastIndexOf('/') + 1)); var b = Bubble(go, "Bubble");
		var db = b.AddComponent<Dialog_Bubble>(); db.dialogNames = dialogs; db.bubbleAnimation = Anim(b, "TalkBubbleOut");
		// The click button is a 100 by 100 trigger at the object's own origin, while the bubble
		// trigger stays one cell below.
		var button = Obj("button", go.transform); Box(button, 100f, 100f); button.AddComponent<Dialog_Bubble_Button>().dialogBubble = db;
		return Reg(go, path);
	}
	/// <summary>
	/// The trigger is one cell square and centred Cell below the root, so it covers the cell under
	/// the object.
	/// </summary>
	static GameObject Bubble(GameObject root, string name) { var b = Obj(name, root.transform); Box(b, Cell, Cell, true, -Cell); return b; }
	static T Lock<T>(GameObject root, params string[] dialogs) where T : Key_Bubble
	{
		// The bubble gets the dialog names and its own out animation, and the root gets the "Open"
		// animation that objectAnimation plays.
		var b = Bubble(root, "Bubble").AddComponent<T>();
		b.dialogNames = dialogs; b.bubbleAnimation = Anim(b.gameObject, "TalkBubbleOut"); b.objectAnimation = Anim(root, "Open");
		return b;
	}

	/// <summary>Every prefab of the maps and scripts, and the party: Niko_NORMAL, Niko_BADGER, Groggnar, Terrance (digs), Biff.</summary>
	public static void Prefabs()
	{
		// Plain prefabs with no components; Particle, WaterSplash and LavaSplash must be
		// registered here before the prefabs and characters below look them up.
		foreach (string n in new[] { "BG", "Tunnel", "Dirt Path", "bush", "Particle", "WaterSplash", "LavaSplash" }) Reg(P(n));
		// Five prefixes times two pieces give ten solid wall prefabs; the empty prefix gives the
		// plain "wall_end" and "wall_repeater".
		foreach (string w in new[] { "indoor", "", "PP_", "AA_", "DL_" })
			foreach (string t in new[] { "wall_end", "wall_repeater" }) { var go = P(w + t); Box(go, Cell, Cell, false); Reg(go); }
		foreach (string n in new[] { "Ground", "Ground End" }) { var go = P(n, "Water", "Water"); Box(go, Cell, Cell, false); Sprite(go); Reg(go); }
		GameObject particle = Engine.Prefabs["Particle"];
		// The coin's trigger is 100 by 220 and centred 55 below its origin.
		var coin = P("GoldCoin", "Gold"); Box(coin, 100f, 220f, true, -55f); Clips(coin, "CoinCollect");
		var gold = coin.AddComponent<Gold_Behavior>(); Reg(coin);
		var dig = P("Dig Spot", "Dig Spot"); Box(dig, 100f, 100f); Sprite(dig);
		// The dig spot and, below, the chest hold the coin's Gold_Behavior as their gold prefab.
		var ds = dig.AddComponent<Dig_Spot>(); ds.goldID = 1; ds.goldPrefab = gold; Reg(dig);
		foreach (string n in new[] { "Cake", "Present" })
		{
			var go = P(n); Box(go, 100f, 100f); var c = go.AddComponent<Cake_Behavior>();
			// Only the name "Cake" gives CakeType.cake; "Present" gives present.
			c.type = n == "Cake" ? SGLevel.CakeType.cake : SGLevel.CakeType.present; c.collectParticle = particle; Reg(go);
		}
		var key = P("Key"); Box(key, 100f, 100f); key.AddComponent<Key_Behavior>(); Reg(key);
		var wisp = P("Wisp"); Box(wisp, 100f, 100f); wisp.AddComponent<Wisp_Behavior>().wispCollectPrefab = particle; Reg(wisp);
		var item = P("ChestItem"); Sprite(item); var ci = item.AddComponent<ChestItem_Behavior>(); Reg(item);
		var chest = P("Chest"); var cb = Lock<Chest_Behavior>(chest, "chest_locked", "chest_locked"); cb.goldPrefab = gold; cb.chestItemPrefab = ci;
		Box(Obj("button", chest.transform), 100f, 100f).gameObject.AddComponent<Key_Bubble_Button>().keyBubble = cb; Reg(chest);	// its click button (issue 9)
		// The gate is solid on the Wall layer and names itself as the object it opens.
		var gate = P("Gate", null, "Wall"); Box(gate, Cell, Cell, false); Lock<Gate_Behavior>(gate, "gate_locked", "gate_locked").gateObject = gate; Reg(gate);
		foreach (string n in new[] { "CagedVillager", "CagedDirk" })
		{
			var cage = P(n); var v = Lock<CapturedVillager_Behavior>(cage, "villager_locked");
			// These replace the single name Lock set; each of the four rescue entries is one
			// comma-joined string.
			v.dialogNames = new[] { "villager_locked", "villager_freed" }; v.rescueDialogNames = Enumerable.Repeat("villager_locked,villager_freed", 4).ToArray();
			// The burst child is assigned and deactivated in one expression, so it starts hidden.
			v.exAnimation = Clips(cage, "Caged", "Freed"); (v.burst = Obj("burst", cage.transform)).SetActive(false);
			Sprite(Obj("button", Obj("bubble", v.transform).transform)); Reg(cage);
		}
		foreach (string n in new[] { "PressurePlate", "HitSwitch" })
		{
			var go = P(n); Box(go, 40f, 40f); var pp = go.AddComponent<Pressure_Plate>();
			pp.ppOff = Obj("off", go.transform); pp.ppOn = Obj("on", go.transform);
			// The plate and the switch share one setup: off and on children, a timer bubble
			// animation and a hand transform.
			pp.timerAnimation = Anim(go, "TimerBubbleOut"); pp.timerHand = Obj("hand", go.transform).transform; Reg(go);
		}
		var spikes = P("Spikes", null, "Trap"); Box(spikes, Cell, Cell, false); Clips(spikes, "SpikesRetract", "SpikesEject", "SpikesOutShake", "SpikesInShake");
		Obj("dust", spikes.transform).AddComponent<ParticleSystem>();
		// The 10 by 10 check trigger sits on the spikes' origin.
		var check = Obj("check", spikes.transform); Box(check, 10f, 10f); check.AddComponent<ObstructionCheck>();
		spikes.AddComponent<Spike_Behavior>(); Reg(spikes);
		var sign = P("Sign"); var db = Bubble(sign, "Bubble").AddComponent<Dialog_Bubble>();
		db.dialogNames = new[] { "sign_welcome" }; db.bubbleAnimation = Anim(db.gameObject, "TalkBubbleOut"); Reg(sign);
		// The message bottle has a single empty dialog name.
		Talker("u_messagebottle", "");
		var zone = P("Zone Out Trigger"); Box(zone, 100f, 100f); zone.AddComponent<Zone_Out_Trigger>(); Reg(zone);
		// The kinematic Rigidbody lets scripts move the block while physics forces do not.
		var block = P("Block", "Block", "Block"); Box(block, 140f, 140f, false); block.AddComponent<Rigidbody>().isKinematic = true; Sprite(block);
		block.AddComponent<Pushed_Object_Behavior>(); Reg(block);
		var tear = P("DarkRealmTear"); Box(tear, 100f, 100f); tear.AddComponent<DarkTear_Behavior>(); Reg(tear);
		var lava = P("LavaBubble"); var lb = Obj("bubble", lava.transform); Sprite(lb); Clips(lb, "LavaBubble"); lb.AddComponent<Random_Animation_EXFrame>(); Reg(lava);
		foreach (Type t in new[] { typeof(Growdi_Behavior), typeof(Goolog_Behavior) })
		{
			// The prefab name is the type name without "_Behavior", e.g. Growdi_Behavior gives
			// "Growdi"; Clips with no names adds an animation component with no clips.
			var e = P(t.Name.Replace("_Behavior", ""), "Enemy", "Trap"); Box(e, 100f, 100f, false); var s = Obj("sprite", e.transform); Sprite(s); Clips(s);
			e.AddComponent(t); Reg(e);
		}
		var trigger = P("DialogTrigger"); Box(trigger, Cell, Cell); trigger.AddComponent<Dialog_Trigger>(); Reg(trigger);
		var door = P("DoorButton"); Box(door, Cell, Cell); var d = door.AddComponent<Door_Bubble>();
		d.dialogNames = new[] { "door_locked" }; d.bubbleAnimation = Anim(door, "TalkBubbleOut"); Reg(door);
		// The characters read WaterSplash and LavaSplash, so they are built after those are
		// registered.
		Character("Niko_NORMAL", "Niko_Normal"); Character("Niko_BADGER", "Niko_Badger"); Character("Groggnar", "Groggnar"); Character("Biff", "Biff");
		Character("Terrance", "Terrance", go =>
		{
			// Only Terrance gets digging, with the shared Particle as its dirt trail and a 90 by
			// 90 obstruction check.
			go.AddComponent<Dig_Behavior>().dirtTrail = particle;
			var oc = Obj("check", go.transform); Box(oc, 90f, 90f); oc.AddComponent<ObstructionCheck>();
		});
	}

	/// <summary>A party member as Characters/&lt;path&gt; holds it; powers adds what its power needs.</summary>
	public static GameObject Character(string path, string name, Action<GameObject> powers = null)
	{
		var go = P(name, "Player");
		var cc = go.AddComponent<CharacterController>(); cc.radius = 50f; cc.height = 100f;
		var look = Obj("SpriteAnimationObject", go.transform); Sprite(look);
		// The child holding the sprite carries all eight character clips.
		Clips(look, "Idle_Down", "Idle_Side", "Walk_Side", "Walk_Down", "Walk_Up", "Die", "Fall", "Success"); look.AddComponent<Animate_Character>();
		Obj("shadow", go.transform);
		// Names starting with "Niko" get Niko_Player_Movement and all others Player_Movement; both
		// are used through Player_Movement here.
		var pm = (Player_Movement)go.AddComponent(name.StartsWith("Niko") ? typeof(Niko_Player_Movement) : typeof(Player_Movement));
		pm.characterSelectGlow = Obj("glow", go.transform).AddComponent<ParticleSystem>();
		// The icon name comes from the object name, e.g. "icon_Biff".
		pm.characterIcon = "icon_" + name; pm.waterSplashPrefab = Engine.Prefabs["WaterSplash"]; pm.lavaSplashPrefab = Engine.Prefabs["LavaSplash"];
		if (powers != null) powers(go);
		// The key and the object name can differ: "Characters/Niko_NORMAL" holds an object named
		// "Niko_Normal".
		return Reg(go, "Characters/" + path);
	}

	/// <summary>The "level" scene: camera rig, HUD (keys, cakes, timer, buttons, transition, challenges, dialog box), Scene_Manager,
	/// Character_Selector and Generate_Level.</summary>
	public static void Build()
	{
		var rig = Obj("Camera Pan"); rig.AddComponent<SimpleFollowTransform2d>();
		var cam = Obj("Main Camera", rig.transform, "MainCamera"); cam.AddComponent<Camera>().orthographicSize = 384f;
		Sprite(Obj("BG shader overlay", cam.transform));
		// The HUD root sits at UI with its own camera, so map colliders and HUD colliders never
		// meet.
		var ui = Obj("UI Root (2D)"); ui.transform.position = UI;
		Transform hud = Obj("Camera", ui.transform).transform; hud.gameObject.AddComponent<Camera>().orthographicSize = 384f;
		var keys = Obj("Keys", Obj("Panel", Obj("Top Left Anchor", hud).transform).transform).AddComponent<Keys_Panel>();
		keys.keys = new[] { Obj("key1", keys.transform), Obj("key2", keys.transform), Obj("key3", keys.transform) };
		var cakes = Obj("Cake Counter", hud); cakes.AddComponent<UILabel>(); cakes.AddComponent<Cake_Count>().cakeIcon = Obj("icon", cakes.transform).AddComponent<UISprite>();
		var timer = Obj("Timer", hud, "Timer"); timer.AddComponent<UILabel>(); timer.AddComponent<Timer_Behavior>();
		for (int i = 1; i <= 4; i++)
		{
			var b = Obj("Button " + i, hud).AddComponent<GUI_Character_Button>();
			b.charButton = Obj("selected", b.transform); b.monsterSprite = Obj("monster", b.transform).AddComponent<UISprite>();
		}
		var anchor = Obj("Action Anchor", hud); anchor.AddComponent<Action_Button_Anchor>();
		// Button places these at UI + (500, -250) and UI + (300, -250).
		Button<Action_Button>("Action Button", anchor.transform, 500f);
		Button<Cycle_Button>("Cycle Button", hud, 300f);
		Anim(Obj("Transition Container", hud), "Transition1Out", "Transition1In");
		Obj("Challenge_Manager").AddComponent<Challenge_Manager>();
		Make<ChallengePanel>("ChallengePanel", hud, p =>
		{
			p.gameObject.AddComponent<TweenPosition>();
			for (int i = 0; i < 3; i++)
			{
				p.icons[i] = Obj("icon" + i, p.transform).AddComponent<UISprite>();
				(p.checks[i] = Obj("check" + i, p.transform)).SetActive(false); (p.stars[i] = Obj("star" + i, p.transform)).SetActive(false);
			}
		});
		Make<DialogPanel>("DialogPanel", hud, d =>
		{
			// When the 0.2 second tween ends it sends TweenEnd to the panel's own object.
			var tw = d.gameObject.AddComponent<TweenPosition>(); tw.duration = 0.2f; tw.eventReceiver = d.gameObject; tw.callWhenFinished = "TweenEnd";
			d.dialogPortrait = Obj("portrait", d.transform).AddComponent<UISprite>(); d.dialogExpression = Obj("expression", d.transform).AddComponent<UISprite>();
			d.dialogCharacterName = Obj("name", d.transform).AddComponent<UILabel>(); d.dialogText = Obj("text", d.transform).AddComponent<UILabel>();
			d.actionButtonPanel = Obj("actions", d.transform).AddComponent<UIPanel>();
		});
		// Four null slots here, unlike Zone's empty strings; Play overwrites slots 1 to 3.
		Obj("Scene_Manager").AddComponent<Scene_Manager>().CharacterPrefabs = new string[4];
		Obj("Character_Selector").AddComponent<Character_Selector>();
		// Its fields are set before it wakes, and they look up prefabs, so Prefabs must have run
		// before Build.
		Make<Generate_Level>("Generate_Level", null, g =>
		{
			g.overlayColorsByWorld = new Color[5]; g.bgPrefabNames = Enumerable.Repeat("BG", 5).ToArray(); g.particlePrefabs = new List<GameObject> { null, null, null, null };
			g.tunnelPrefab = Engine.Prefabs["Tunnel"]; g.dialogTriggerPrefab = Engine.Prefabs["DialogTrigger"]; g.doorButtonPrefab = Engine.Prefabs["DoorButton"];
		});
	}
	// A HUD button at the bottom right: its icon, press scaling and collider.
	static void Button<T>(string name, Transform parent, float x) where T : Component
	{
		var go = Obj(name, parent); go.transform.position = UI + new Vector3(x, -250f, 0f);
		Obj("icon", go.transform).AddComponent<UISprite>(); go.AddComponent<UIButtonScale>();
		// The collider is only 1 deep, unlike the map's 10000.
		go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f); go.AddComponent<T>();
	}

	/// <summary>A zone map as far as a level needs it: its camera and the Scene_Manager that stays through the levels.</summary>
	public static void Zone()
	{
		Obj("Main Camera", null, "MainCamera").AddComponent<Camera>().orthographicSize = 384f;
		// This Scene_Manager supplies Scene_Manager.instance when Play fills the party.
		Obj("Scene_Manager").AddComponent<Scene_Manager>().CharacterPrefabs = new[] { "", "", "", "" };
	}

	/// <summary>Plays a level from the zone map (nogport_meadows) with the chosen companions, as the party choice and
	/// LoadSGLevel do; returns once the level scene is built (nothing has started yet).</summary>
	public static void Play(string level, params string[] party)
	{
		// Only the first call registers prefabs and scenes and loads the zone; one step lets the
		// load happen.
		if (!Engine.Scenes.ContainsKey("level"))
		{
			Prefabs();
			Engine.Scenes["level"] = Build; Engine.Scenes["nogport_meadows"] = Zone;
			Application.LoadLevel("nogport_meadows"); Engine.Step();
		}
		// Slot 0 is left alone; with party ("Groggnar"), slot 1 gets "Groggnar" and slots 2 and 3
		// get "".
		for (int i = 1; i < 4; i++) Scene_Manager.instance.CharacterPrefabs[i] = i <= party.Length ? party[i - 1] : "";
		// The old Generate_Level is kept so the wait below can tell it apart from the one the new
		// level scene makes.
		Generate_Level old = UnityEngine.Object.FindObjectOfType<Generate_Level>();
		GM.LoadSGLevel(GM.SG.GetLevel(level));
		// The wait is at most 300 steps, until a Generate_Level other than the old one exists.
		for (int i = 0; i < 300 && (UnityEngine.Object.FindObjectOfType<Generate_Level>() == null || UnityEngine.Object.FindObjectOfType<Generate_Level>() == old); i++) Engine.Step();
	}

	public static Player_Movement Selected { get { return Character_Selector.selectedCharacter; } }

	/// <summary>A tap in the draw style: the selected character walks to the point (and coasts ~18 units past it at full speed).</summary>
	public static void WalkTo(Vector3 p, float rest = 0.4f)
	{
		// A press and then a release at p's screen point, one step each.
		Engine.SetMouse(Camera.main.WorldToScreenPoint(p), true); Engine.Step();
		Engine.SetMouse(Camera.main.WorldToScreenPoint(p), false); Engine.Step();
		// The wait is at most 600 steps; it ends early once the waypoints run out or the game
		// pauses.
		for (int i = 0; i < 600 && Selected.waypoints.Count > 0 && !GM.paused; i++) Engine.Step();
		// Runs rest more seconds so the walk can settle.
		if (rest > 0f) Engine.Run(rest);
	}
	/// <summary>
	/// Holds the button for one step, then releases it for one step.
	/// </summary>
	public static void Press(string button) { Engine.SetButton(button, true); Engine.Step(); Engine.SetButton(button, false); Engine.Step(); }
}
