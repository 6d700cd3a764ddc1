/*
 * Plays the story content through the engine harness, with each scene built in code and registered
 * in Engine.Scenes. It covers bubbles, bottles, triggers and Poe's dialogs in a level; the dialog
 * box's typing, cues and rewards; cutscenes and their skips; the typed intro and arc scenes;
 * credits and movies; the Village; and the first-play tutorials of 1_1_1 and 1_1_5. Tests move
 * time with Engine.Step and Engine.Run and give input through Press, mouse presses and clicks,
 * reading the dialog panel through D. Each test ends with NoExceptions, so logged errors that
 * never throw into the test still fail it.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelScene;

/// <summary>Issue 9: dialogs, cutscenes, the intro, credits, the village and the tutorials.</summary>
public class StoryTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts from Fresh().
	/// </summary>
	public StoryTests() { Fresh(); }

	static void NoExceptions() { Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception")); }
	/// <summary>
	/// Read on every use rather than cached, since several scenes here build their own dialog box.
	/// </summary>
	static DialogPanel D { get { return DialogPanel.instance; } }
	static Dialog_Bubble Bubble(string name) { return GameObject.Find(name).GetComponentInChildren<Dialog_Bubble>(); }
	static bool Playing(string clip) { return GM.SM.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip); }
	/// <summary>Action (or a click with mouse) once, then time to type or close.</summary>
	static void Next(bool mouse = false, float wait = 0.5f)
	{
		// The press and release happen on separate steps at the screen origin, so each lands in
		// its own frame.
		if (mouse) { Engine.SetMouse(Vector3.zero, true); Engine.Step(); Engine.SetMouse(Vector3.zero, false); Engine.Step(); }
		else Press("Action");
		Engine.Run(wait);
	}

	/// <summary>The level prefabs with the story's own (Poe), and the zone the levels start from.</summary>
	static void StoryPrefabs()
	{
		Prefabs();
		// Poe gets four dialogs and a Poe_Filter_Dialogs; in poe_encounter1 only the first two
		// remain on its bubble.
		Talker("Characters/Poe", "poeEncounter1", "poeEncounter1b", "poeEncounter2", "poeEncounter4").AddComponent<Poe_Filter_Dialogs>();
		Engine.Scenes["level"] = Build; Engine.Scenes["nogport_meadows"] = Zone;
		// Levels then start from nogport_meadows, and the tests expect to come back to it.
		Application.LoadLevel("nogport_meadows"); Engine.Step();
	}

	/// <summary>The main camera under the rig that follows.</summary>
	static Transform Rig()
	{
		var rig = Obj("Camera Pan"); rig.AddComponent<SimpleFollowTransform2d>();
		// Size 384 is the zoom groggnar_intro's checks expect outside its dialog; during the
		// dialog they expect 192.
		var c = Obj("Main Camera", rig.transform, "MainCamera"); c.AddComponent<Camera>().orthographicSize = 384f;
		return c.transform;
	}
	/// <summary>A dialog box as a scene's UI holds it: sprites, labels and the opening tween that reports to it.</summary>
	static void DialogBox(Transform parent)
	{
		var d = Obj("DialogPanel", parent); var tw = d.AddComponent<TweenPosition>(); tw.duration = 0.2f; tw.eventReceiver = d; tw.callWhenFinished = "TweenEnd";
		var p = d.AddComponent<DialogPanel>(); p.dialogPortrait = Obj("portrait", d.transform).AddComponent<UISprite>(); p.dialogExpression = Obj("expression", d.transform).AddComponent<UISprite>();
		p.dialogCharacterName = Obj("name", d.transform).AddComponent<UILabel>(); p.dialogText = Obj("text", d.transform).AddComponent<UILabel>();
		p.actionButtonPanel = Obj("actions", d.transform).AddComponent<UIPanel>();
	}
	// Job 1
	[Fact]
	public void BubblesBottlesTriggersAndPoeShowTheirDialogs()
	{
		StoryPrefabs();
		Play("poe_encounter1");
		Engine.Run(1f);
		// One second in, the bottle's bubble is already out, playing TalkBubbleOut forward.
		Dialog_Bubble bottle = Bubble("u_messagebottle_0000"), poe = Bubble("Poe_0001");
		Assert.True(bottle.activated && bottle.bubbleAnimation["TalkBubbleOut"].speed == 1f);
		Assert.Equal(new[] { "poeEncounter1", "poeEncounter1b" }, poe.dialogNames);
		Next();
		// Reading the bottle pauses the game, counts ach_mystery_buff once and sets challenge bit
		// 1 (mask 2).
		Assert.True(GM.paused && D.dialogText.text.StartsWith("If found"));
		Assert.True(GM.SG.GetCreateAchievement("ach_mystery_buff").value == 1 && Scene_Manager.selectedLevel.challengesMask == 2);
		Next();
		Assert.True(D.hidden && !GM.paused);
		// Clicking the bottle reopens its message, but the stat stays at 1, so a bottle counts
		// only once.
		Vector3 s = Camera.main.WorldToScreenPoint(GameObject.Find("u_messagebottle_0000").transform.position);
		Engine.SetMouse(s, true); Engine.Step(); Engine.SetMouse(s, false); Engine.Run(0.5f);
		Assert.True(GM.paused && D.dialogText.text.StartsWith("If found"));
		Assert.Equal(1, GM.SG.GetCreateAchievement("ach_mystery_buff").value);
		Next();
		WalkTo(At(3, 3));
		// Leaving the bottle plays its bubble backwards (speed -1) and activates Poe's.
		Assert.True(!bottle.activated && bottle.bubbleAnimation["TalkBubbleOut"].speed == -1f && poe.activated);
		Next(false, 3f);
		Assert.StartsWith("A poem for you", D.dialogText.text);
		Next();
		// Closing Poe's first dialog records dialog_poeEncounter1, so the next talk gives the
		// second.
		Assert.True(D.hidden && GM.SG.CheckEventTriggered("dialog_poeEncounter1"));
		Next(false, 3f);
		Assert.StartsWith("I have no more poems", D.dialogText.text);
		Next();

		WalkTo(At(1, 5)); Engine.Run(2f);
		Assert.True(GM.paused && D.dialogText.text.StartsWith("Back in my day"));
		Next();
		WalkTo(At(1, 4)); WalkTo(At(1, 5));
		Assert.True(D.hidden && !GM.paused && Selected.transform.position.y < At(1, 4).y);
		WalkTo(At(5, 6));
		s = Camera.main.WorldToScreenPoint(GameObject.Find("Chest_0002").transform.position);
		Engine.SetMouse(s, true); Engine.Step(); Engine.SetMouse(s, false); Engine.Run(2f);
		Assert.True(GM.paused && D.dialogText.text.StartsWith("It's locked"));
		Next();

		// Once dialog_poeEncounter2 has happened, Poe is no longer placed in this level.
		GM.SG.TriggerEvent("dialog_poeEncounter2");
		Play("poe_encounter1");
		Engine.Run(1f);
		Assert.Null(GameObject.Find("Poe_0001"));
		NoExceptions();
	}

	// Job 2
	[Fact]
	public void DialogBoxTypesItsLinesPlaysItsCuesAndGivesItsRewardsAndTheWin()
	{
		StoryPrefabs();
		Play("poe_encounter1");
		Engine.Run(1f);
		int gold = GM.SG.Gold;
		WalkTo(At(5, 3)); Engine.Run(0.2f);
		// The dialog trigger stops play: the game is paused, the pause button is blocked, the
		// player is idle and the speaker's music is on.
		Assert.True(GM.paused && !Pause_Button.pauseAllowed && Selected.state == Player_Movement.STATE_IDLE);
		Assert.True(Playing("Music_Monster_Prizzy"));
		Assert.True(D.dialogPortrait.spriteName == "portrait_prizzy" && D.dialogExpression.enabled && D.dialogExpression.spriteName == "exp_grumpy");
		Assert.Equal("PRIZZY:", D.dialogCharacterName.text);
		// While the line is typing, the [252020] tag sits between the typed and untyped text, so
		// the shown string is the typed part, the tag, then the rest.
		Assert.Matches(@"^You.*\[252020\].+you\.$", D.dialogText.text);
		// The first click finishes the typing at once instead of moving on.
		Next(true, 0.4f);
		Assert.Equal("You found my cave! Fine, I'll light the way for you.[252020]", D.dialogText.text);
		Engine.SetMouse(Vector3.zero, true); Engine.Step();
		// The second click moves to Niko's line; five steps later the selected character plays
		// Success, and after another second the cake sound is heard.
		Engine.SetMouse(Vector3.zero, false); Engine.Step(5);
		Assert.True(Selected.GetComponentInChildren<exSpriteAnimation>().IsPlaying("Success"));
		Engine.Run(1f);
		Assert.Contains(GM.SM.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == "Cake_Eat");
		Assert.True(D.dialogPortrait.spriteName == "portrait_niko" && !D.dialogExpression.enabled && D.dialogCharacterName.text == "NIKO:");
		// Found is set only when the dialog closes, together with its dialog_ event, 5 gold, one
		// ach_poend step and challenge bit 0.
		Assert.False(GM.SG.CheckEventTriggered("prizzy_found"));
		Next(false, 0.3f);
		Assert.True(D.hidden && GM.SG.CheckEventTriggered("prizzy_found") && GM.SG.CheckEventTriggered("dialog_prizzyMeet"));
		Assert.True(GM.SG.Gold == gold + 5 && GM.SG.GetCreateAchievement("ach_poend").value == 1 && (Scene_Manager.selectedLevel.challengesMask & 1) == 1);
		Engine.Run(3f);
		Assert.Equal("nogport_meadows", Application.loadedLevelName);
		NoExceptions();
	}

	// Job 3
	/// <summary>The "cutscene" scene (and niko_house): camera, Scene_Manager, UI placeholder, bush and dust, Cutscene_Manager (its UI
	/// prefab: dialog box, transition, loading icon, skip button; Groggnar to spawn) and Generate_Level.</summary>
	static void CutsceneScene()
	{
		// The UI prefab is built and registered once; later loads of the scene in the same test
		// reuse it.
		if (!Engine.Prefabs.ContainsKey("UI Cutscene (2D)"))
		{
			Transform cam = Obj("Camera", P("UI Cutscene (2D)").transform).transform; cam.gameObject.AddComponent<Camera>();
			DialogBox(cam); Anim(Obj("Transition Container", cam), "Transition1Out", "Transition1In"); Obj("LoadingIcon", cam);
			var skip = Obj("Skip Button", cam); Box(skip, 100f, 100f); skip.AddComponent<Skip_Button>();
			Reg(cam.parent.gameObject);
		}
		Sprite(Obj("BG shader overlay", Rig()));
		Obj("Scene_Manager").AddComponent<Scene_Manager>().CharacterPrefabs = new string[4];
		Obj("UI Root (2D)");
		// The bush has a 20 s Shake clip and the dust starts playing; the cutscene is expected to
		// start the one and stop the other.
		Obj("Bush").AddComponent<Animation>().AddClip(new AnimationClip { length = 20f }, "Shake");
		Obj("Dust").AddComponent<ParticleSystem>().Play();
		Make<Cutscene_Manager>("Cutscene_Manager", null, m => { m.CutsceneUIPrefab = Engine.Prefabs["UI Cutscene (2D)"]; m.SpawnablePrefabs = new[] { Engine.Prefabs["Characters/Groggnar"] }; });
		Make<Generate_Level>("Generate_Level", null, g =>
		{
			// Five world slots each, BG as every background name, and no particle prefabs.
			g.overlayColorsByWorld = new Color[5]; g.bgPrefabNames = Enumerable.Repeat("BG", 5).ToArray(); g.particlePrefabs = new System.Collections.Generic.List<GameObject> { null, null, null, null };
			g.tunnelPrefab = Engine.Prefabs["Tunnel"]; g.dialogTriggerPrefab = Engine.Prefabs["DialogTrigger"]; g.doorButtonPrefab = Engine.Prefabs["DoorButton"];
		});
	}
	/// <summary>Plays a cutscene level from the zone map as the game does.</summary>
	static void PlayCutscene(string id)
	{
		// The prefabs and the cutscene builder are set up on the first call only. The method then
		// steps until the cutscene scene is the loaded one, with no step limit.
		if (!Engine.Scenes.ContainsKey("cutscene")) { StoryPrefabs(); Engine.Scenes["cutscene"] = CutsceneScene; }
		GM.LoadSGLevel(GM.SG.GetLevel(id));
		while (Application.loadedLevelName != "cutscene") Engine.Step();
	}
	static Transform Loc(string name) { return GameObject.Find(name).transform; }

	[Fact]
	public void CutsceneRunsItsInstructionsInOrderAndEndsTheLevel()
	{
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");	// a system that writes 0,5
		PlayCutscene("groggnar_intro");
		var follow = Camera.main.transform.parent.GetComponent<SimpleFollowTransform2d>();
		// Up to 900 steps wait for the first dialog. The cutscene's instructions run under the
		// French culture meanwhile, and then the culture is set back.
		for (int i = 0; i < 900 && D.hidden; i++) Engine.Step();
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Run(0.5f);
		GameObject niko = GameObject.Find("Niko_Normal"), groggnar = GameObject.Find("Groggnar");
		// By the first line, Groggnar is at the clearing and the camera follows the clearing at
		// size 192. Niko is by the rock facing right, and the walk, animation and focus helpers
		// are gone.
		Assert.Equal((Vector2)Loc("clearing").position, (Vector2)groggnar.transform.position);
		Assert.True(GameObject.Find("Bush").GetComponent<Animation>().isPlaying && !GameObject.Find("Dust").GetComponent<ParticleSystem>().isPlaying);
		Assert.Same(Loc("clearing"), follow.followTransform);
		Assert.Equal(192f, Camera.main.orthographicSize);
		Assert.True(Vector2.Distance(Loc("rock").position, niko.transform.position) < 10f);
		Assert.Equal(GM.directions.right, niko.GetComponentInChildren<Animate_Character>().GetDirection());
		Assert.True(GameObject.Find("walk") == null && GameObject.Find("animation") == null && GameObject.Find("focus") == null);
		Assert.True(Playing("Music_Monster_Friends") && GM.paused && D.dialogText.text.StartsWith("...H"));
		// Three lines, each given two seconds.
		Next(false, 2f); Next(false, 2f); Next(false, 2f);
		Assert.True(D.hidden && GM.SG.CheckEventTriggered("groggnar_found"));
		Engine.Run(1f);
		// The zoom returns to 384 after the dialog. Four seconds later the level ends on the zone
		// map with 1_1_5 unlocked.
		Assert.Equal(384f, Camera.main.orthographicSize);
		Engine.Run(4f);
		Assert.True(Application.loadedLevelName == "nogport_meadows" && GM.SG.GetLevel("groggnar_intro").played == 1 && GM.SG.GetLevel("1_1_5").unlocked);
		NoExceptions();
	}

	[Fact]
	public void FinalCutsceneFromTheDeadlandsMapSpawnsNikoOnItsMapAndEndsTheGame()
	{
		// The cutscene is entered from the deadlands map, which the game ends on.
		StoryPrefabs(); Engine.Scenes["cutscene"] = CutsceneScene; Engine.Scenes["deadlands"] = Zone;
		Application.LoadLevel("deadlands"); Engine.Step();
		PlayCutscene("final");
		for (int i = 0; i < 300 && D.hidden; i++) Engine.Step();
		Engine.Run(0.5f);
		// Niko stands at x = -Cell, y = Cell.
		Assert.True((Vector2)GameObject.Find("Niko_Normal").transform.position == new Vector2(-Cell, Cell) && D.dialogText.text.StartsWith("We got"));
		// Action is pressed whenever a dialog is open, else time steps, for at most 600 passes.
		for (int i = 0; i < 600 && Application.loadedLevelName != "deadlands"; i++) { if (D != null && !D.hidden) Press("Action"); else Engine.Step(); }
		Assert.True(Application.loadedLevelName == "deadlands" && GM.SG.CheckEventTriggered("game_end") && GM.SG.GetCreateAchievement("ach_not_invited").unlocked);
		NoExceptions();
	}

	[Fact]
	public void MenuTwiceOrTheSkipButtonAppliesTheDialogsAndEndsTheCutscene()
	{
		PlayCutscene("groggnar_intro");
		Engine.Run(1f);
		// One Menu press leaves the cutscene running; the second skips it, applying its dialogs
		// and finishing the level.
		Press("Menu"); Engine.Run(0.5f);
		Assert.Equal("cutscene", Application.loadedLevelName);
		Press("Menu"); Engine.Run(1f);
		Assert.True(GM.SG.CheckEventTriggered("groggnar_found") && GM.SG.CheckEventTriggered("dialog_groggnarMeet"));
		Assert.True(Application.loadedLevelName == "nogport_meadows" && GM.SG.GetLevel("groggnar_intro").played == 1 && GM.SG.GetLevel("1_1_5").unlocked);

		int gold = GM.SG.Gold;
		PlayCutscene("biff_continued");
		Engine.Run(2f);
		Assert.False(D.hidden);
		var skip = GameObject.Find("Skip Button").GetComponent<Skip_Button>();
		// Two clicks on the skip button skip the cutscene, disable the button, close the dialog
		// and pay its 5 gold.
		Engine.Click(skip.gameObject); Engine.Click(skip.gameObject);
		Assert.True(!skip.enabled && D.hidden);
		Assert.True(GM.SG.CheckEventTriggered("biff_found") && GM.SG.CheckEventTriggered("eek_found") && GM.SG.CheckEventTriggered("dialog_biffMeet"));
		Assert.Equal(gold + 5, GM.SG.Gold);
		Engine.Run(1f);
		Assert.True(Application.loadedLevelName == "nogport_meadows" && GM.SG.GetLevel("2_2_1").unlocked);

		PlayCutscene("biff_continued");	// again: the dialog read to its end, then a skip during the walk
		for (int i = 0; i < 300 && D.hidden; i++) Engine.Step();
		for (int i = 0; i < 10 && !D.hidden; i++) { Press("Action"); Engine.Run(0.5f); }
		// Reading the dialog to the end pays its 5 gold; the skip during the walk afterwards pays
		// nothing more, so gold stays at +10.
		Assert.Equal(gold + 10, GM.SG.Gold);
		skip = GameObject.Find("Skip Button").GetComponent<Skip_Button>();
		Engine.Click(skip.gameObject); Engine.Click(skip.gameObject);
		Assert.True(!skip.enabled && GM.SG.Gold == gold + 10);
		NoExceptions();
	}

	// Job 4
	/// <summary>A typed text scene: the label holds its localisation keys, one a line, and T takes DoneTyping.</summary>
	static UILabel Typer<T>(string keys) where T : Component
	{
		// Kept inactive until TextTyper's delays and the DoneTyping component are set; each delay
		// is 0.5 s.
		var go = Obj("Text"); go.SetActive(false);
		var label = go.AddComponent<UILabel>(); label.text = keys;
		var t = go.AddComponent<TextTyper>(); t.startDelay = 0.5f; t.afterLineDelay = 0.5f; t.fadeTime = 0.5f;
		go.AddComponent<T>(); go.SetActive(true);
		return label;
	}

	[Fact]
	public void IntroTypesAndFadesEachLineThenNikoHousePlaysItsCutscene()
	{
		UILabel label = null;
		Prefabs(); Engine.Scenes["niko_house"] = CutsceneScene;
		Engine.Scenes["intro"] = () => label = Typer<MainIntro_Done>("intro_1\nintro_2");
		Application.LoadLevel("intro"); Engine.Step();
		// The label is blank during the 0.5 s start delay.
		Assert.Equal("", label.text);
		Engine.Run(0.8f);
		// At 0.8 s the first line is partly typed, with the [000000] tag before the untyped text.
		Assert.Matches(@"^Niko.*\[000000\].+things\.$", label.text);
		Engine.Run(1f);
		Assert.Equal("Niko loved three things.[000000]", label.text);
		Engine.Run(0.75f);
		// About 2.55 s in, the finished line is fading out.
		Assert.InRange(label.alpha, 0.1f, 0.9f);
		Engine.Run(1.5f);
		Assert.True(label.text.StartsWith("Naps") && label.alpha == 1f);
		Engine.Run(3f);
		// Typing both lines ends in niko_house, played as a cutscene under its own id.
		Assert.True(Application.loadedLevelName == "niko_house" && Cutscene_Manager.cutsceneID == "niko_house");
		for (int i = 0; i < 300 && D.hidden; i++) Engine.Step();
		GameObject niko = GameObject.Find("Niko_Normal");
		Assert.True(niko && (Vector2)niko.transform.position == (Vector2)At(3, 2) && D.dialogText.text.StartsWith("Mmm"));
		Engine.Run(2f); Next(false, 2f); Next();
		// Steps until the next line, by which time Niko has walked to the exit.
		for (int i = 0; i < 600 && !D.dialogText.text.StartsWith("The"); i++) Engine.Step();
		Assert.True(Vector2.Distance(niko.transform.position, Loc("exit").position) < 1f && D.dialogText.text.StartsWith("The"));
		Engine.Run(2f); Next(false, 3f);
		// The last line closes the cutscene into the Village, marking niko_house played and
		// intro_done.
		Assert.True(Application.loadedLevelName == "Village" && GM.SG.GetLevel("niko_house").played == 1 && GM.SG.CheckEventTriggered("intro_done"));
		NoExceptions();
	}

	[Fact]
	public void ArcMusicPlaysThroughTheArcScenesAndIsDroppedAfter()
	{
		// A registered music prefab with Arc_Music. The test expects its volume partway up at 0.1
		// s and at 1 by 0.4 s, and the source to live through the scene loads.
		var music = P("ArcCutsceneMusic"); var src = music.AddComponent<AudioSource>(); src.clip = Resources.Load<AudioClip>("Music/Music_Arc"); src.loop = true;
		Reg(music).AddComponent<Arc_Music>();
		Engine.Scenes["arc_cutscene"] = () => { Typer<ArcCutscene_Done>("arc_1"); Box(Obj("Skip"), 100f, 100f).gameObject.AddComponent<Arc_Skip>(); };
		PlayCutscene("deadlands_intro");
		src = Object.FindObjectOfType<Arc_Music>().GetComponent<AudioSource>();
		Engine.Run(0.1f);
		Assert.InRange(src.volume, 0.1f, 0.9f);
		Engine.Run(0.3f);
		Assert.True(src.isPlaying && src.volume == 1f);
		// Action answers any open dialog until the arc scene loads, for at most 1200 steps.
		for (int i = 0; i < 1200 && Application.loadedLevelName != "arc_cutscene"; i++) { Engine.Step(); if (D != null && !D.hidden) Press("Action"); }
		Assert.True(src && src.isPlaying);
		for (int i = 0; i < 600 && Application.loadedLevelName != "cutscene"; i++) Engine.Step();
		Assert.True(src && src.isPlaying && Cutscene_Manager.cutsceneID == "deadlands_intro_p2");
		Press("Menu"); Press("Menu");
		Engine.Run(1f);
		// Skipping the second part ends at deadlands, and src then tests false because the music
		// object has been destroyed.
		Assert.True(Application.loadedLevelName == "deadlands" && !src);
		Application.LoadLevel("arc_cutscene"); Engine.Step();
		// The arc scene's own Skip also goes on to the cutscene's second part.
		Engine.Click(GameObject.Find("Skip"));
		Engine.Run(0.5f);
		Assert.True(Application.loadedLevelName == "cutscene" && Cutscene_Manager.cutsceneID == "deadlands_intro_p2");
		NoExceptions();
	}

	// Job 5
	/// <summary>Seconds until the main menu loads, giving input along the way.</summary>
	static float UntilMenu(System.Action input = null)
	{
		// Measures game time from before the input; the 300 s cap ends the loop if the menu never
		// loads.
		float t0 = Time.time;
		if (input != null) input();
		while (Application.loadedLevelName != "main_menu" && Time.time - t0 < 300f) Engine.Step();
		return Time.time - t0;
	}

	[Fact]
	public void CreditsScrollToTheMenuOrEndEarlyAndMoviesGoOnToTheirScene()
	{
		Engine.Scenes["credits"] = () =>
		{
			var panel = Obj("Credits"); panel.AddComponent<UIPanel>(); panel.AddComponent<UIDraggablePanel>();
			Obj("Content", panel.transform); panel.AddComponent<Credits_Scroll>();
			var skip = Obj("Skip"); Box(skip, 100f, 100f); skip.AddComponent<Credits_Skip>();
		};
		Application.LoadLevel("credits"); Engine.Step();
		Transform content = GameObject.Find("Credits/Content").transform;
		Engine.Run(10f);
		// After 10 s the content is near 1000, about 100 units a second.
		Assert.InRange(content.localPosition.y, 990f, 1010f);
		var drag = GameObject.Find("Credits").GetComponent<UIDraggablePanel>();
		drag.currentMomentum = Vector3.up;	// a 2 s drag pauses the scroll; it resumes when the momentum is zero
		Engine.Run(2f);
		Assert.InRange(content.localPosition.y, 990f, 1010f);
		drag.currentMomentum = Vector3.zero;
		// From here the menu loads about 180 s later.
		Assert.InRange(UntilMenu(), 179f, 181f);
		Application.LoadLevel("credits");
		// Back after 2 s reaches the menu about a second later; the Skip click after one step does
		// the same.
		Assert.InRange(UntilMenu(() => { Engine.Run(2f); Press("Back"); }), 2.9f, 3.1f);
		Application.LoadLevel("credits");
		Assert.InRange(UntilMenu(() => { Engine.Step(); Engine.Click(GameObject.Find("Skip")); }), 0.9f, 1.1f);

		Engine.Scenes["movie"] = () =>
		{
			// The movie object is set up inactive so movTitle is in place before Movie_Controller
			// starts.
			var movie = Obj("Movie"); movie.SetActive(false); movie.AddComponent<MeshRenderer>(); movie.AddComponent<Movie_Controller>().movTitle = "intro.mp4"; movie.SetActive(true);
		};
		Application.LoadLevel("movie"); Engine.Step(2);
		// The controller logs the full-screen movie call and goes on to SN_Splash.
		Assert.True(Application.loadedLevelName == "SN_Splash" && Engine.Log.Contains("PlayFullScreenMovie intro.mp4"));
		Engine.Scenes["SN_Splash"] = () => { var b = Obj("Skip"); Box(b, 100f, 100f); b.AddComponent<SkipMovieButton>().levelToLoad = "main_menu"; };
		Application.LoadLevel("SN_Splash"); Engine.Step(2);
		// Action on the splash skip loads the menu within 0.05 s.
		Assert.InRange(UntilMenu(() => Press("Action")), 0f, 0.05f);
		NoExceptions();
	}

	// Job 6 (the tutorial's UI is also job 7's)
	/// <summary>The touch tutorial's UI: its camera and the hints under the anchor, hidden until a stage shows them.</summary>
	static void TutorialPrefab()
	{
		// Both animated hints loop; Draw holds TutDraw and TutBlock, and DoubleTap holds
		// TutSingleTap and TutDoubleTap.
		var root = P("UI Tut (2D)"); Obj("Camera", root.transform).AddComponent<Camera>().orthographicSize = 384f;
		var t = root.AddComponent<Tutorial_UI>(); t.anchor = Obj("Anchor", root.transform);
		t.draw = Obj("Draw", t.anchor.transform); Anim(t.draw, "TutDraw", "TutBlock").wrapMode = WrapMode.Loop; t.draw.SetActive(false);
		t.doubleTap = Obj("DoubleTap", t.anchor.transform); Anim(t.doubleTap, "TutSingleTap", "TutDoubleTap").wrapMode = WrapMode.Loop; t.doubleTap.SetActive(false);
		(t.pinch = Obj("Pinch", t.anchor.transform)).SetActive(false);
		Reg(root);
	}
	static Door_Bubble Door(string name, Vector3 at, string level)
	{
		// A one-cell open door that leads to the given level and offers door_locked as its dialog.
		return Make<Door_Bubble>(name, null, d =>
		{
			d.transform.position = at; Box(d.gameObject, Cell, Cell); d.dialogNames = new[] { "door_locked" };
			d.bubbleAnimation = Anim(d.gameObject, "TalkBubbleOut"); d.levelName = level; d.doorOpen = true;
		});
	}
	/// <summary>The Village scene: camera, dialog box, pause menu, Character_Selector, spawn points, doors, Bazooka and his
	/// waypoints, the trigger by Altus, Dirk, objects that come and go with an event, and StartLevel.</summary>
	static void VillageScene()
	{
		Rig();
		var hud = Obj("Camera", Obj("UI Root (2D)").transform).transform; hud.gameObject.AddComponent<Camera>().orthographicSize = 384f;
		DialogBox(hud);
		var menu = Obj("Pause Menu", hud).AddComponent<Pause_Menu>();
		var tab2 = Obj("Tab 2", menu.transform).AddComponent<ControllerSelection>(); var play = Obj("Play Button", menu.transform).AddComponent<ControllerSelection>();
		play.up = play.left = Obj("Tab 1", menu.transform).AddComponent<ControllerSelection>();
		var manager = Obj("Selection", hud).AddComponent<ControllerSelectionManager>();
		Obj("Character_Selector").AddComponent<Character_Selector>();
		Obj("spawn_point_1", null, "Spawn").transform.position = At(1, 6);
		Obj("spawn_point_2", null, "Spawn").transform.position = At(1, 4);
		Door("door_shop", At(4, 6), "shop");
		var house = Door("door_house", At(2, 6), "niko_house");
		var fence = Obj("Fence"); var wp = new[] { Obj("wp1"), Obj("wp2") }; wp[0].transform.position = At(5, 4); wp[1].transform.position = At(6, 4);
		Make<Village_Bazooka_Waypoints>("Bazooka", null, b =>
		{
			// Bazooka is offset by GM.zOffset and walks the two waypoints at speed 400. The fence
			// is listed as blocking its path, and the house door as disabled while it runs.
			b.transform.position = At(2, 4) + Vector3.forward * GM.zOffset; var cc = b.gameObject.AddComponent<CharacterController>(); cc.radius = 50f; cc.height = 100f;
			var look = Obj("SpriteAnimationObject", b.transform); Sprite(look); Clips(look, "Idle_Side", "Walk_Side"); look.AddComponent<Animate_Character>();
			b.waypoints = wp.Select(w => w.transform).ToArray(); b.speed = 400f; b.blockPathObjects = new[] { fence }; b.disableDuringBazookaObjectsDoors = new[] { house };
		});
		Make<Village_Altus_PauseMenu>("Altus Trigger", null, a =>
		{
			a.transform.position = At(4, 2); Box(a.gameObject, Cell, Cell);
			// The Altus trigger gets the pause menu, its selection manager, Tab 2 and the Play
			// button, with Tab 2 on the list it disables.
			a.controllerManager = manager; a.uiTab2 = tab2; a.uiPlayButton = play; a.pauseMenu = menu; a.uiDisableList = new[] { tab2.gameObject };
		});
		var dirk = Obj("Dirk Bubble");
		Make<Village_Hide_Dirk>("Dirk", null, h => { h.craigery = Obj("Craigery"); h.dirkDialogBubble = dirk; });
		// The two villagers depend on one event: the first goes once it has happened, the second
		// while it has not.
		Make<DeleteIfEvent>("Villager", null, d => d.eventID = "bazookaVillageStage1");
		Make<DeleteIfEvent>("Villager Later", null, d => { d.eventID = "bazookaVillageStage1"; d.deleteBeforeEvent = true; });
		Obj("StartLevel").AddComponent<StartLevel>();
	}

	[Fact]
	public void VillageDoorsBazookaPauseLockAndEventObjectsWork()
	{
		StoryPrefabs(); TutorialPrefab();
		Engine.Scenes["Village"] = VillageScene;
		GM.LoadSGLevel(GM.SG.GetLevel("Village"));
		Engine.Run(1f);
		// First arrival spawns at spawn_point_2's position. The pause menu starts locked:
		// disabled, Tab 2 removed and Play's up link cleared.
		Assert.Equal((Vector2)At(1, 4), (Vector2)Selected.transform.position);
		var menu = Object.FindObjectOfType<Pause_Menu>();
		Assert.True(!menu.enabled && GameObject.Find("UI Tut (2D)") && GameObject.Find("Tab 2") == null && GameObject.Find("Play Button").GetComponent<ControllerSelection>().up == null);
		Assert.True(GameObject.Find("Villager") && !GameObject.Find("Villager Later") && GameObject.Find("Fence") && GameObject.Find("Craigery"));
		Engine.Run(1.5f);
		var bazooka = GameObject.Find("Bazooka");
		// After 2.5 s Bazooka is within 20 units of his first waypoint.
		Assert.True(Vector2.Distance(At(5, 4), bazooka.transform.position) < 20f);
		WalkTo(At(2, 6)); Next(false, 1f);
		Assert.StartsWith("Nobody's home", D.dialogText.text);
		Next();
		WalkTo(At(3, 4)); Engine.Run(2f);
		// Reaching him ends his stage: he is removed, bazookaVillageStage1 is set and the draw
		// hint is hidden.
		Assert.True(!bazooka && GM.SG.CheckEventTriggered("bazookaVillageStage1") && !Object.FindObjectOfType<Tutorial_UI>().draw.activeSelf);
		WalkTo(At(4, 2));
		// The Altus trigger unlocks the menu, restores Tab 2 and Play's up link, then removes
		// itself.
		Assert.True(menu.enabled && GameObject.Find("Tab 2") && GameObject.Find("Play Button").GetComponent<ControllerSelection>().up.name == "Tab 1");
		Assert.Null(Object.FindObjectOfType<Village_Altus_PauseMenu>());
		WalkTo(At(4, 6)); Vector3 spot = Selected.transform.position;
		Press("Action"); Engine.Run(1f);
		Assert.Equal("shop", Application.loadedLevelName);

		GM.SG.TriggerEvent("dialog_altusStage0"); GM.SG.TriggerEvent("dialog_poeEncounter4");
		GM.LoadSGLevel(GM.SG.GetLevel("Village"));
		Engine.Run(1f);
		// Coming back from the shop puts the player where they entered it, and each event-bound
		// object follows the events now set.
		Assert.Equal(spot, Selected.transform.position);
		Assert.True(!GameObject.Find("Bazooka") && !GameObject.Find("Fence") && !GameObject.Find("Villager") && GameObject.Find("Villager Later"));
		Assert.True(Object.FindObjectOfType<Pause_Menu>().enabled && Object.FindObjectOfType<Village_Altus_PauseMenu>() == null);
		Assert.True(!GameObject.Find("Craigery") && !GameObject.Find("Dirk Bubble") && !GameObject.Find("Dirk"));
		GM.LoadSGLevel(GM.SG.GetLevel("Village"));
		Engine.Run(1f);
		// The next load, made from the Village itself, uses the first spawn point.
		Assert.Equal((Vector2)At(1, 6), (Vector2)Selected.transform.position);
		NoExceptions();
	}

	// Job 7
	[Fact]
	public void FirstPlayOfLevel1_1ShowsTheBlockHintsStepByStep()
	{
		StoryPrefabs(); TutorialPrefab();
		var glow = P("Block Glow"); Sprite(glow); glow.AddComponent<Block_Glow>();
		// Every Block prefab is given the registered glow.
		Engine.Prefabs["Block"].GetComponent<Pushed_Object_Behavior>().blockGlowPrefab = Reg(glow).transform;
		Play("1_1_1");
		Engine.Run(1f);
		var tut = Object.FindObjectOfType<Tutorial_UI>();
		// The first hint stage is 20; standing beside the block moves it to 21 and shows the
		// double-tap hint.
		Assert.True(tut.stage == 20 && !tut.draw.activeSelf && !tut.doubleTap.activeSelf);
		Transform block = GameObject.Find("Block_0000").transform;
		WalkTo(block.position + new Vector3(Cell, 0f, 0f));
		Assert.True(tut.stage == 21 && tut.doubleTap.activeSelf);
		Vector3 b = Camera.main.WorldToScreenPoint(block.position);
		Engine.SetMouse(b, true); Engine.Step(); Engine.SetMouse(b, false); Engine.Run(1f);
		// Tapping the block goes to stage 22, swapping to the draw hint playing TutBlock.
		Assert.True(tut.stage == 22 && tut.draw.activeSelf && !tut.doubleTap.activeSelf && tut.draw.animation.IsPlaying("TutBlock"));
		Vector3 from = Selected.transform.position;
		// A drag of 150 units to the right over eleven steps of 15 units, then a release, pushes
		// the block and ends the tutorial at stage 0.
		for (int i = 0; i <= 10; i++) { Engine.SetMouse(Camera.main.WorldToScreenPoint(from + new Vector3(15f * i, 0f, 0f)), true); Engine.Step(); }
		Engine.SetMouse(Camera.main.WorldToScreenPoint(from + new Vector3(150f, 0f, 0f)), false); Engine.Run(1f);
		Assert.True(tut.stage == 0 && !tut.draw.activeSelf && block.position.x > -408f);
		NoExceptions();
	}

	[Fact]
	public void FirstPlayOfLevel1_5ShowsGroggnarsHintsStepByStep()
	{
		StoryPrefabs(); TutorialPrefab();
		var trunk = P("Tree Trunk"); Box(trunk, Cell, Cell, false); var tt = trunk.AddComponent<Tree_Trunk>();
		(tt.burst = Obj("burst", trunk.transform)).SetActive(false); tt.trunk = Obj("trunk", trunk.transform); Reg(trunk);
		var g = Engine.Prefabs["Characters/Groggnar"];
		// The charge parts are added only when the prefab lacks them, so a later run does not add
		// them twice.
		if (g.GetComponent<Charge_Behavior>() == null)
		{
			var c = g.AddComponent<Charge_Behavior>(); c.maxDistance = 600f; c.chargeSpeedModifier = 900f; c.hitMask = 1 << LayerMask.NameToLayer("Wall");
			Box(Obj("chargeCollision", g.transform), 100f, 100f).gameObject.AddComponent<Charge_BoxCollider>();
		}
		Play("1_1_5", "Groggnar");
		Engine.Run(1f);
		var tut = Object.FindObjectOfType<Tutorial_UI>();
		GameObject groggnar = GameObject.Find("Groggnar");
		// The hint's expected place is Groggnar's screen position turned back into the tutorial
		// camera's world space.
		Vector3 hint = tut.GetComponentInChildren<Camera>().ScreenToWorldPoint(Camera.main.WorldToScreenPoint(groggnar.transform.position));
		Assert.True(tut.stage == 30 && tut.doubleTap.activeSelf && tut.doubleTap.animation.clip.name == "TutSingleTap");
		Assert.Equal((Vector2)hint, (Vector2)tut.doubleTap.transform.position);
		// Selecting Groggnar with Char2 moves to stage 31 and hides the tap hint.
		Press("Char2");
		Assert.True(tut.stage == 31 && !tut.doubleTap.activeSelf);
		WalkTo(At(3, 1)); Engine.Run(4f);
		// Walking and waiting are not enough; stage 32 comes only after the next dialog is
		// dismissed.
		Assert.Equal(31, tut.stage);
		Next();
		Assert.True(tut.stage == 32 && tut.doubleTap.activeSelf && tut.doubleTap.animation.IsPlaying("TutDoubleTap"));
		// After Action the trunk part is gone and the stage is back to 0.
		Press("Action"); Engine.Run(1.5f);
		Assert.True(tut.stage == 0 && !tut.doubleTap.activeSelf && GameObject.Find("Tree Trunk_trunk") == null);
		NoExceptions();
	}
}
