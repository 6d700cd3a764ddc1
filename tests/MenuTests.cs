/*
 * Drives the main menu, options and pause menu scripts through the test engine. Scene registers a
 * builder and loads it, then tests send clicks, button presses and stick axes and step frames. The
 * static fields keep the current scene's pieces. PauseScene builds a level with its pause button
 * and panels and lets a caller add more. NextRun imitates a restart, so tests can check what
 * persists through PlayerPrefs. Dispose restores the volumes and fails any test whose log holds an
 * exception.
 */
using System;
using System.Linq;
using PlayHaven;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu, options and pause menu through their scripts. A scene's objects are made under an
/// inactive root and woken together, as a scene load does, so their fields are set first.
/// </summary>
public class MenuTests : IDisposable
{
	/// <summary>
	/// The current scene's root. Go parents new objects here unless given another parent, so Scene
	/// must have set it first.
	/// </summary>
	static GameObject root;

	public MenuTests()
	{
		World.Fresh();
		// Statics a new process starts with (each menu's Awake clears its own).
		MainMenu_Options.optionsPanelActive = MainMenu_Options_Settings.settingsPanelActive = PauseMenu_Settings_Button.settingsPanelActive = false;
		// Both locks start open, the state the equip test expects again after No.
		Pause_Menu.switchingAllowed = Items_Section.selectionAllowed = true;
		Scene_Manager.selectedLevel = Scene_Manager.selectedZone = null;
	}

	public void Dispose()
	{
		// The volumes are statics that a test may change; restoring them keeps the next test at
		// full volume.
		Sound_Manager.MusicVolume = Sound_Manager.EffectVolume = 1f;
		// Any logged exception fails the test, including one thrown by a script during a step.
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));
	}

	static void Scene(string name, Action build)
	{
		// The builder runs at load time: the root is made inactive, build fills it, and activation
		// then wakes everything together.
		Engine.Scenes[name] = () => { root = new GameObject("UI Root"); root.SetActive(false); build(); root.SetActive(true); };
		Application.LoadLevel(name);
		Engine.Step(2);
	}
	static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		// With no parent given, the object goes under the current scene root.
		g.transform.parent = (parent ?? root).transform;
		// Panels created inactive this way are hidden when their scripts first find them.
		g.SetActive(active);
		return g;
	}
	static UILabel Label(string name, GameObject parent = null) { return Add<UILabel>(name, parent); }
	static T Add<T>(string name, GameObject parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }
	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
	/// <summary>
	/// Down for one frame and up the next, so a button is seen pressed once.
	/// </summary>
	static void Press(string button) { Engine.SetButton(button, true); Engine.Step(); Engine.SetButton(button, false); Engine.Step(); }
	static void Click(string name) { Engine.Click(GameObject.Find(name)); }
	static bool[] Shown(params GameObject[] gos) { return gos.Select(g => g.activeSelf).ToArray(); }
	static ControllerSelectionManager Manager() { return Add<ControllerSelectionManager>("Controller"); }
	/// <summary>n controller nodes linked top to bottom under the parent; returns the first.</summary>
	static ControllerSelection Chain(GameObject parent, int n)
	{
		var c = Add<ControllerSelection>("Entry" + n, parent);
		// Worked example: Chain(p, 3) makes Entry3, with Entry2 below it and Entry1 at the bottom.
		// Each lower node's up points back, and Entry3 is returned.
		if (n > 1) (c.down = Chain(parent, n - 1)).up = c;
		return c;
	}
	/// <summary>What a new process sees: Unity writes the prefs at quit; the next run reads them back.</summary>
	static void NextRun()
	{
		// Saved prefs survive Engine.Reset because Reload reads them back.
		PlayerPrefs.Save();
		Engine.Reset();
		PlayerPrefs.Reload();
		// A new process's statics: Sound_Manager's initialiser reads the volumes once.
		Sound_Manager.MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
		Sound_Manager.EffectVolume = PlayerPrefs.GetFloat("EffectVolume", 1f);
		// A new process starts with no waypoints and no controller.
		Input_Manager.useWaypoints = Input_Manager.controllerPresent = false;
		var go = new GameObject("Localization");
		go.SetActive(false);
		// Only English is loaded; the language test adds French itself.
		go.AddComponent<Localization>().languages = new[] { Resources.Load<TextAsset>("Localization/English") };
		go.SetActive(true);
		// Rebuilds GM on the reset engine.
		World.ResetGM();
	}

	static Pause_Button pause;
	static Play_Button playButton;
	static GameObject pausePanel, closePanel;
	/// <summary>
	/// The order is the one Shown reports: pause, close, action, top, top-left, top-right.
	/// </summary>
	static GameObject[] hud;	// the pause and close panels, then the level's own panels
	/// <summary>A level's pause button and panels; the persistent Scene_Manager comes from before (it allows pausing).</summary>
	static void PauseScene(Action more = null)
	{
		// The camera and Scene_Manager are made before the load and outside the scene root.
		new GameObject("Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
		new GameObject("Scene_Manager").AddComponent<Scene_Manager>().CharacterPrefabs = new string[4];
		Scene("level", () =>
		{
			Add<Camera>("Camera").gameObject.tag = "MainCamera";
			// The pause panel comes first, so its Play button updates before the pause button.
			playButton = Add<Play_Button>("Play Button", pausePanel = Go("PausePanel"));
			// Play is the controller selection when the pause menu opens.
			Manager().currentSelection = Add<ControllerSelection>(playButton.gameObject);
			pause = playButton.pauseBtn = Add<Pause_Button>("Pause Button");
			// The collider lets a click reach the pause button.
			Add<BoxCollider>(pause.gameObject);
			pause.PausePanel = pausePanel;
			pause.CloseButtonPanel = closePanel = Go("CloseButtonPanel", null, false);
			Add<Close_Button>("Close Button", closePanel).pauseBtn = pause;
			hud = new[] { pausePanel, closePanel, pause.ActionButtonPanel = Go("ActionButtonPanel"), pause.TopUIPanel = Go("TopUIPanel"),
				pause.TopLeftUIPanel = Go("TopLeftUIPanel"), pause.TopRightUIPanel = Go("TopRightUIPanel") };
			// The caller's extra pieces are built inside the same inactive root.
			if (more != null) more();
		});
	}
	/// <summary>The level's selected character (asleep: only DeactivateCharacter is called).</summary>
	static void Niko()
	{
		var go = new GameObject("Niko");
		go.SetActive(false);
		Character_Selector.selectedCharacter = go.AddComponent<Player_Movement>();
	}

	[Fact]
	public void PlayLoadsNikoHouseThenTheVillageThenTheMapInFullscreen()
	{
		// Each call rebuilds the main menu and clicks Play. It checks that fullscreen turns on and
		// that the game_play placement is requested, then returns the scene that loaded.
		Func<string> play = () =>
		{
			Scene("main_menu", () => { Add<MainMenu_Play>("Play"); World.Make<PlayHavenManager>("PlayHavenManager"); });
			Assert.False(Screen.fullScreen);
			Click("Play");
			Assert.True(Screen.fullScreen);
			Assert.Equal("game_play", PlayHavenManager.Instance.placements.Last());
			return Application.loadedLevelName;
		};
		// A first run goes to niko_house, a run after it is played goes to Village, and a run
		// after the village event goes to the map.
		Assert.Equal("niko_house", play());
		GM.SG.GetLevel("niko_house").played = 1;
		Assert.Equal("Village", play());
		GM.SG.TriggerEvent("bazookaVillageStage1");
		Assert.Equal("gogapoe_map", play());
	}

	[Fact]
	public void OptionsAndSettingsPanelsOpenOnClickAndCloseOnClickOrBack()
	{
		GameObject options = null, settings = null;
		AutoLayout layout = null;
		Scene("main_menu", () =>
		{
			Manager();
			var opt = Add<MainMenu_Options>("Options");
			opt.optionsPanel = options = Go("OptionsPanel", null, false);
			Add<ControllerSelection>(opt.gameObject).inside = Chain(options, 1);
			var set = Add<MainMenu_Options_Settings>("Settings");
			set.menuPanel = options;
			set.settingsPanel = settings = Go("SettingsPanel", null, false);
			Add<ControllerSelection>(set.gameObject).inside = Chain(settings, 3);
			layout = Add<AutoLayout>("Layout");
			layout.frame = Go("Frame", layout.gameObject);
			// The null pair leaves a gap in the list; nulls are skipped when scaling.
			layout.items = new[] { Go("Button1", layout.gameObject), Go("Label1", layout.gameObject), null, null, Go("Button2", layout.gameObject), Go("Label2", layout.gameObject) };
			foreach (GameObject i in layout.items) if (i != null) i.transform.localScale = new Vector3(200f, 50f, 1f);
		});
		Engine.Step();
		// Button1 and Button2 end 75 apart, at 37.5 and -37.5, around 0.
		Assert.Equal(new[] { 37.5f, -37.5f }, new[] { layout.items[0], layout.items[4] }.Select(i => i.transform.localPosition.y));	// stacked from the first, centred
		Click("Options");
		Assert.True(options.activeSelf);
		// A second click on Options closes the panel it opened.
		Click("Options");
		Assert.False(options.activeSelf);
		Click("Options");
		Click("Settings");
		Assert.Equal(new[] { true, true }, Shown(options, settings));
		// Back closes only the top panel, the settings.
		Press("Back");
		Assert.Equal(new[] { true, false }, Shown(options, settings));
		// Menu then closes the options.
		Press("Menu");
		Assert.False(options.activeSelf);

		// The pause menu's settings: Menu closes them and the game stays paused.
		PauseScene(() =>
		{
			var b = Add<PauseMenu_Settings_Button>("Settings Button", pausePanel);
			b.playButton = playButton.gameObject;
			b.settingsPanel = settings = Go("SettingsPanel", pausePanel, false);
			Add<ControllerSelection>(b.gameObject).inside = Chain(settings, 3);
		});
		// Menu first pauses the level, which opens the pause panel holding the settings button.
		Press("Menu");
		Click("Settings Button");
		Assert.True(settings.activeSelf);
		// The Play button is disabled while settings are open.
		Assert.False(playButton.enabled);
		Press("Menu");
		Assert.False(settings.activeSelf);
		// Menu closes the settings and re-enables Play, and the game stays paused.
		Assert.True(playButton.enabled && GM.paused);
	}

	[Fact]
	public void MusicAndEffectSwitchesCommitVolumesThatTheNextRunReadsBack()
	{
		UILabel music = null, effects = null;
		UISprite slash = null;
		// Every run of build recreates the objects and reassigns the captured labels and slash.
		Action build = () =>
		{
			Add<MainMenu_Options_Music>("Music").musicLabel = music = Label("MusicLabel");
			Add<MainMenu_Options_Sound>("Sound").soundLabel = effects = Label("SoundLabel");
			Add<Sound_Button>("Sound_Button").slashIcon = slash = Add<UISprite>("Slash");
		};
		Scene("main_menu", build);
		Assert.Equal(new[] { "Music: On", "Effects: On" }, new[] { music.text, effects.text });
		Assert.False(slash.enabled);
		Click("Music");
		Assert.Equal("Music: Off", music.text);
		// Turning music off writes 0 to PlayerPrefs at once.
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1f));
		// The sound button turns effects off too: the slash shows and the effects pref becomes 0.
		Click("Sound_Button");
		Assert.True(slash.enabled);
		Assert.Equal(0f, PlayerPrefs.GetFloat("EffectVolume", 1f));

		NextRun();
		Scene("main_menu", build);
		// After the restart both labels and the slash come back from the saved prefs.
		Assert.Equal(new[] { "Music: Off", "Effects: Off" }, new[] { music.text, effects.text });
		Assert.True(slash.enabled);
		// Clicking the effects option turns effects on and sets the static volume back to 1.
		Click("Sound");
		Assert.Equal("Effects: On", effects.text);
		Assert.Equal(1f, Sound_Manager.EffectVolume);
	}

	[Fact]
	public void LanguageArrowsCycleTheListAndAClickAppliesItAndReloadsTheMenu()
	{
		// Adds a French asset holding one key next to the English one.
		GM.L.languages = new[] { GM.L.languages[0], new TextAsset("ui_music_on = Musique : oui") { name = "French" } };
		MainMenu_Language_Button lang = null;
		UISprite flag = null;
		Scene("main_menu", () =>
		{
			Manager();
			Add<Localization_Refresh>("Localization_Refresh");
			lang = Add<MainMenu_Language_Button>("Language");
			lang.langImageLabel = flag = Add<UISprite>("Flag");
			lang.applyLabel = Label("Apply");
			lang.langImageLabelChangedColor = Color.gray;
			var right = Add<MainMenu_Language_Arrow_Button>("Right");
			right.langButton = lang;
			right.leftArrow = false;
		});
		Assert.Equal("english", flag.spriteName);
		// The apply label stays hidden while the shown language is the current one.
		Assert.False(lang.applyLabel.gameObject.activeSelf);
		// Right shows French, greys the flag and shows apply.
		Click("Right");
		Assert.Equal("french", flag.spriteName);
		Assert.Equal(Color.gray, flag.color);
		Assert.True(lang.applyLabel.gameObject.activeSelf);
		// With two languages a second Right wraps round to English.
		Click("Right");
		Assert.Equal("english", flag.spriteName);
		Click("Right");
		var old = lang;
		// A third Right reached French; clicking the language button applies it.
		Click("Language");
		// Applying saves the choice, switches localization and reloads main_menu.
		Assert.Equal(new[] { "French", "Musique : oui", "main_menu" }, new[] { PlayerPrefs.GetString("Language"), GM.L.Get("ui_music_on"), Application.loadedLevelName });
		// The old button went with the old scene.
		Assert.True(old == null);
		// The builder reassigned lang and flag. After a step the new flag shows french, and apply
		// is hidden because French is now current.
		Engine.Step();
		Assert.Equal("french", flag.spriteName);
		Assert.False(lang.applyLabel.gameObject.activeSelf);
	}

	[Fact]
	public void FullscreenTogglesAndResolutionArrowsPickTheSizeThatAClickSets()
	{
		UILabel full = null, res = null, apply = null;
		Scene("main_menu", () =>
		{
			Manager();
			var r = Add<MainMenu_Resolution_Button>("Resolution");
			r.resLabel = res = Label("ResolutionLabel");
			r.applyLabel = apply = Label("ResolutionApply");
			var f = Add<MainMenu_Fullscreen_Button>("Fullscreen");
			f.resolutionButton = r;
			f.fullscreenLabel = full = Label("FullscreenLabel");
			var right = Add<MainMenu_Resolution_Arrow_Button>("Right");
			right.resolutionButton = r;
			right.leftArrow = false;
		});
		// Starts windowed at 1280x720.
		Assert.Equal(new[] { "Fullscreen: Off", "1280x720" }, new[] { full.text, res.text });
		Click("Fullscreen");
		// Fullscreen takes effect one step after the click.
		Engine.Step();
		Assert.True(Screen.fullScreen);
		Assert.Equal("Fullscreen: On", full.text);
		Click("Right");
		Click("Right");
		// Brackets mark a resolution that is chosen but not yet applied.
		Assert.Equal("[800x600]", res.text);
		Assert.True(apply.gameObject.activeSelf);
		Click("Resolution");
		// Clicking the resolution button applies it, keeps fullscreen and drops the brackets.
		Assert.Equal(new[] { "800", "600", "True", "800x600" }, new[] { Screen.width + "", Screen.height + "", Screen.fullScreen + "", res.text });
		Click("Fullscreen");
		Assert.False(Screen.fullScreen);
		Assert.Equal("Fullscreen: Off", full.text);
	}

	[Fact]
	public void ControlsPanelChoosesTheInputTypeThatTheNextRunStartsWith()
	{
		GameObject panel = null;
		UILabel finger = null;
		// Makes a label with a DEBUG_Controls_Button for control 2 and keeps it in finger for the
		// colour checks.
		Action<string> debug = name => (finger = Label(name)).gameObject.AddComponent<DEBUG_Controls_Button>().control = 2;
		Scene("main_menu", () =>
		{
			var controls = Add<MainMenu_Controls_Button>("Controls");
			controls.controlsPanel = panel = Go("ControlsPanel", null, false);
			var swipe = Go("Swipe", panel);
			Add<UISprite>(swipe);
			Add<UIButtonColor>(swipe);
			var sel = Add<MainMenu_ControlsSelect_Button>(swipe);
			sel.controlsButton = controls;
			sel.controlType = Input_Manager.InputType.SwipeJoystick;
			debug("Finger");
		});
		// The default input type is DrawJoystick.
		Assert.Equal(Input_Manager.InputType.DrawJoystick, GM.IM.currentInputType);
		Click("Controls");
		Assert.True(panel.activeSelf);
		// Opening the controls panel leaves the settings flag off.
		Assert.False(MainMenu_Options_Settings.settingsPanelActive);
		Click("Swipe");
		Assert.False(panel.activeSelf);
		// The swipe choice closes the panel and stores 1.
		Assert.Equal(1, PlayerPrefs.GetInt("InputPreference"));
		Click("Controls");
		Press("Back");
		Assert.False(panel.activeSelf);
		// The finger button stays grey because its control is not the current one.
		Assert.Equal(Color.gray, finger.color);

		NextRun();
		var im = GM.IM;
		// The next run reads the pref: only the swipe joystick is enabled, and SnapToSixteen is
		// on.
		Assert.Equal(Input_Manager.InputType.SwipeJoystick, im.currentInputType);
		Assert.Equal(new[] { true, false, false }, new[] { im.GetComponent<SwipeJoystick>().enabled, im.GetComponent<FingerFollowJoystick>().enabled, im.drawJoystick.enabled });
		Assert.True(im.SnapToSixteen);
		// In a level, the debug button switches to control 2, stores it and enables finger-follow.
		Scene("level", () => debug("Finger"));
		Click("Finger");
		Assert.Equal(Color.white, finger.color);
		Assert.Equal(2, PlayerPrefs.GetInt("InputPreference"));
		Assert.True(im.GetComponent<FingerFollowJoystick>().enabled);
	}

	[Fact]
	public void ResetAsksFirstAndYesDropsTheProgressAndReloadsTheMenu()
	{
		GM.SG.TriggerEvent("bazookaVillageStage1");
		GM.SG.GetLevel("niko_house").played = 1;
		GameObject confirm = null;
		UIForwardEvents forward = null;
		Scene("main_menu", () =>
		{
			Manager();
			(forward = Add<UIForwardEvents>("OptionsPanel")).onClick = true;
			var reset = Add<MainMenu_Reset_Button>("Reset");
			reset.confirmPanel = confirm = Go("ResetConfirm", null, false);
			reset.optionsPanelUIForward = forward;
			Add<MainMenu_ResetNo_Button>("No", confirm).resetButton = reset;
			Add<MainMenu_ResetYes_Button>("Yes", confirm);
		});
		Click("Reset");
		Assert.True(confirm.activeSelf);
		// While the confirm is open, the options panel's forwarding is off.
		Assert.False(forward.onClick);
		Click("No");
		Assert.False(confirm.activeSelf);
		Assert.True(forward.onClick);
		Click("Reset");
		// Back closes the confirm as No does.
		Press("Back");
		Assert.False(confirm.activeSelf);
		Click("Reset");
		var old = forward;
		Click("Yes");
		// Yes reloads the menu, and the old scene's objects are gone.
		Assert.True(old == null && Application.loadedLevelName == "main_menu");
		// The event and the played count are both cleared.
		Assert.False(GM.SG.CheckEventTriggered("bazookaVillageStage1") || GM.SG.GetLevel("niko_house").played > 0);
	}

	[Fact]
	public void QuitAsksOnMenuOrBackAndYesQuits()
	{
		GameObject confirm = null;
		Scene("main_menu", () =>
		{
			Manager();
			var quit = Add<MainMenu_Quit>("Quit");
			quit.confirmPanel = confirm = Go("QuitConfirm", null, false);
			Add<MainMenu_QuitNo_Button>("No", confirm).quitButton = quit;
			Add<MainMenu_QuitYes_Button>("Yes", confirm);
			var close = Add<Window_Close_Button>("Close", confirm);
			close.target = quit.gameObject;
			close.hideConfirm = true;
		});
		// Menu opens the quit confirm, and a second Menu closes it.
		Press("Menu");
		Assert.True(confirm.activeSelf);
		Press("Menu");
		Assert.False(confirm.activeSelf);
		Click("Quit");
		Click("No");
		Assert.False(confirm.activeSelf);
		// Back reopens the confirm, and the close button hides it through hideConfirm.
		Press("Back");
		Click("Close");
		Assert.False(confirm.activeSelf);
		// Nothing has asked to quit yet.
		Assert.Empty(Application.Requests);
		Press("Back");
		Click("Yes");
		// Yes records exactly one Quit request.
		Assert.Equal(new[] { "Quit" }, Application.Requests);
	}

	[Fact]
	public void WithAControllerTheFirstStickMoveTurnsTheMainMenuSelectionOn()
	{
		// A pad is connected before the scene loads.
		Engine.SetJoysticks("Pad");
		GameObject confirm = null;
		ControllerSelection play = null, no = null;
		Scene("main_menu", () =>
		{
			Manager().currentSelection = play = Add<ControllerSelection>("Play Button");
			var quit = Add<MainMenu_Quit>("Quit Button");
			play.down = Add<ControllerSelection>(quit.gameObject);
			quit.confirmPanel = confirm = Go("QuitConfirm", null, false);
			quit.noButtonSelection = no = Add<ControllerSelection>("No Button", confirm);
		});
		var manager = ControllerSelectionManager.instance;
		Action down = () => { Engine.SetAxis("Vertical", -1f); Engine.Step(); Engine.SetAxis("Vertical", 0f); Engine.Step(); };
		Engine.Run(1f);	// the menu is up a moment before the player moves
		// The first stick move turns the manager on and leaves the selection on Play.
		down();
		Assert.True(manager.enabled);
		Assert.Same(play, manager.currentSelection);
		// The second move goes down to Quit. Action opens the confirm and moves the selection to
		// its No button.
		down();
		Press("Action");
		Assert.True(confirm.activeSelf);
		Assert.Same(no, manager.currentSelection);
	}

	[Fact]
	public void LinkButtonsOpenTheAddressesTheyHold()
	{
		Scene("main_menu", () =>
		{
			Add<MainMenu_Media>("Facebook").app = MainMenu_Media.App.facebook;
			Add<MainMenu_Rate_Button>("Rate");
			Add<MainMenu_URL_Button>("News").URL = "http://example.com/news";
			Add<MainMenu_MoreGames_Button>("MoreGames").AmazonBuild = true;
			Add<MainMenu_MoreGames_Button>("MoreGamesAds");
			World.Make<PlayHavenManager>("PlayHavenManager");
		});
		foreach (string b in new[] { "Facebook", "Rate", "News", "MoreGames", "MoreGamesAds" }) Click(b);
		Scene("main_menu", () => World.Make<PlayHavenManager>("PlayHavenManager"));	// back to the menu: still one manager
		Scene("level", () => { });
		GM.IM.SendMessage("OnApplicationPause", false);	// what Unity sends when the app comes back, in any scene
		// Only the more-games and resume placements are recorded.
		Assert.Equal(new[] { "game_moregames", "game_resume" }, PlayHavenManager.Instance.placements);
		// The first eight characters of each request are dropped before comparing. The media
		// button makes two requests, the app link and then the web page; the ads variant of more
		// games records a placement instead of a request.
		Assert.Equal(new[] { "fb://page/examplegamepage", "http://facebook.com/examplegamepage", "market://details?id=com.BraroNix.MAMBC",
			"http://example.com/news", "amzn://apps/android?s=Example%20Publisher&node=2350149011" }, Application.Requests.Select(r => r.Substring(8)));
	}

	[Fact]
	public void TitleScreenShowsTheSpriteOfTheLanguage()
	{
		SpriteRenderer title = null;
		Scene("main_menu", () => (title = Add<SpriteRenderer>("Title")).gameObject.AddComponent<MainMenu_TitleScreen>());
		// The sprite name ends with the current language, English here.
		Assert.Equal("title_screen_English", title.sprite.name);
	}

	[Fact]
	public void SceneButtonsAndTimersLoadTheirScenes()
	{
		// Builds main_menu, runs the action and returns the scene that is loaded afterwards.
		Func<Action, Action, string> loads = (build, act) => { Scene("main_menu", build); act(); return Application.loadedLevelName; };
		Assert.Equal("credits", loads(() => Add<MainMenu_LoadLevel_Button>("Credits").levelToLoad = "credits", () => Click("Credits")));
		Assert.Equal("nogport_meadows", loads(() => Add<DemoPlayButton>("Demo").zoneLevelLoad = "nogport_meadows", () => Click("Demo")));
		Assert.Equal("gogapoe_map", loads(() => Add<Back_Button>("Back").level = "gogapoe_map", () => Press("Back")));
		// A 2 s timer: at 1.9 s the menu is still up, and by 2.1 s intro has loaded.
		Assert.Equal("intro", loads(() => { var t = Add<LoadLevelTimer>("Timer"); t.LevelToLoad = "intro"; t.delayTime = 2; },
			() => { Engine.Run(1.9f); Assert.Equal("main_menu", Application.loadedLevelName); Engine.Run(0.2f); }));
		GM.SG.TriggerEvent("bazookaVillageStage1");
		// The end screen waits 3 s. At 2.9 s the progress is intact; then it deletes the prefs and
		// loads tutorial_screen.
		Assert.Equal("tutorial_screen", loads(() => { var d = Add<DemoEndScreen>("End"); d.deletePlayerPrefs = true; d.secondsToWait = 3; },
			() => { Engine.Run(2.9f); Assert.True(GM.SG.CheckEventTriggered("bazookaVillageStage1")); Engine.Run(0.2f); }));
		Assert.False(GM.SG.CheckEventTriggered("bazookaVillageStage1"));
	}

	[Fact]
	public void PauseStopsTheGameAndShowsThePanelsUntilMenuPlayOrCloseResumesIt()
	{
		PauseScene();
		// Three ways to resume, each tried after pausing with Menu.
		foreach (Action resume in new Action[] { () => Press("Menu"), () => Click("Play Button"), () => Click("Close Button") })
		{
			Press("Menu");
			Assert.True(GM.paused);
			Assert.Equal(0f, Time.timeScale);
			// Paused: time stops, the pause and close panels show, and the level's four panels
			// hide.
			Assert.Equal(new[] { true, true, false, false, false, false }, Shown(hud));
			resume();
			Assert.False(GM.paused);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(new[] { false, false, true, true, true, true }, Shown(hud));
		}
		// Clicking the pause button also pauses.
		Click("Pause Button");
		Assert.True(GM.paused);
	}

	[Fact]
	public void LeavingALevelGoesToTheMenuTheLevelAgainOrTheZone()
	{
		Scene_Manager.selectedLevel = GM.SG.GetLevel("1_1_1");
		// Builds a level with quit, restart and map buttons, pauses it and runs the action. It
		// checks that the old scene is gone and the game is unpaused at time scale 1.
		Func<Action, string> leave = act =>
		{
			PauseScene(() =>
			{
				Add<Quit_Button>("Quit Button", pausePanel).pauseBtn = pause;
				Add<Restart_Button>("Restart Button", pausePanel).pauseBtn = pause;
				Add<Map_Button>("Map Button", pausePanel).pauseBtn = pause;
			});
			Niko();
			var before = pause;
			Press("Menu");
			act();
			Assert.True(before == null && !GM.paused && Time.timeScale == 1f);
			return Application.loadedLevelName;
		};
		Assert.Equal("main_menu", leave(() => Click("Quit Button")));
		Assert.Equal("level", leave(() => Click("Restart Button")));
		Assert.Equal("gogapoe_map", leave(() => Click("Map Button")));
		// With a selected zone, Zoom in the pause menu leaves for that zone's scene.
		Scene_Manager.selectedZone = GM.SG.GetLevel("nogport_meadows");
		Assert.Equal("nogport_meadows", leave(() => Press("Zoom")));

		Scene("level_select", () => Add<BackToZone_Button>("Back"));
		// The zone is still selected, so the back button loads it.
		Press("Back");
		Assert.Equal("nogport_meadows", Application.loadedLevelName);

		Cutscene_Manager.cutsceneID = "niko_house";
		Scene("cutscene", () =>
		{
			var rig = Go("CameraRig");
			Add<SimpleFollowTransform2d>(rig);
			Add<Camera>("Camera", rig).gameObject.tag = "MainCamera";
			Add<TweenScale>("DialogPanel").gameObject.AddComponent<DialogPanel>();
			Add<Cutscene_Manager>("Cutscene_Manager");
			Add<Skip_Button>("Skip Button");
		});
		// Skipping niko_house marks it played and loads Village.
		Click("Skip Button");
		Assert.Equal("Village", Application.loadedLevelName);
		Assert.Equal(1, GM.SG.GetLevel("niko_house").played);
	}

	[Fact]
	public void PauseMenuTabsShowTheirSectionWithChallengesCharactersAndItems()
	{
		var level = Scene_Manager.selectedLevel = GM.SG.GetLevel("1_1_1");
		// Mask 2 clears only the second challenge, so only the second star is earned.
		level.challengesMask = 2;
		GM.SG.TriggerEvent("groggnar_found");
		GM.SG.TriggerEvent("biff_found");
		GM.SG.GiveRemoveItem("present", 2);
		var item = ItemPrefab();
		var sections = new GameObject[3];
		Challenges_Section ch = null;
		Characters_Section chars = null;
		Items_Section items = null, more = null;
		PauseScene(() =>
		{
			var menu = Add<Pause_Menu>(pausePanel);
			for (int i = 0; i < 3; i++) sections[i] = Go("Section" + i, pausePanel);
			ch = Add<Challenges_Section>(sections[0]);
			ch.quickTip = Label("QuickTip", sections[0]);
			Func<string, UISprite[]> sprites = n => Enumerable.Range(0, 3).Select(i => Add<UISprite>(n + i, sections[0])).ToArray();
			ch.stars = sprites("Star");
			ch.starContainers = sprites("StarContainer");
			ch.icons = sprites("Icon");
			ch.iconContainers = sprites("IconContainer");
			ch.labels = Enumerable.Range(0, 3).Select(i => Label("Challenge" + i, sections[0])).ToArray();
			chars = Add<Characters_Section>(sections[1]);
			chars.characterNameLabel = Label("Name", sections[1]);
			chars.characterAffinityLabel = Label("Affinity", sections[1]);
			chars.characterBioLabel = Label("Bio", sections[1]);
			chars.characterBioDragPanel = Add<UIDraggablePanel>("BioPanel", sections[1]);
			foreach (string id in new[] { "groggnar", "biff", "eek", "goolog" })
			{
				var b = Add<Character_Button>(id, sections[1]);
				Add<UISprite>(b.gameObject);
				Add<ControllerSelection>(b.gameObject);
				b.icon = Add<UISprite>(id + "_icon", sections[1]);
				b.characterID = id;
				b.charsSection = chars;
				b.defaultButton = id == "groggnar";
			}
			ItemsSection(items = Add<Items_Section>(sections[2]), "collect", item);
			// A second section listing the same item type, refreshed with the first.
			ItemsSection(more = Add<Items_Section>("MoreItems", sections[2]), "collect", item);	// a second section shown with it
			for (int i = 0; i < 3; i++)
			{
				var tab = Add<Tab_Button>("Tab" + (i + 1), pausePanel);
				Add<ControllerSelection>(tab.gameObject);
				tab.pauseMenu = menu;
				tab.associatedSection = sections[i];
				tab.isDefaultSection = i == 0;
			}
		});
		Press("Menu");
		Assert.Equal(new[] { true, false, false }, Shown(sections));
		Assert.Equal(new[] { "star_bigger_empty", "star_bigger_earned", "star_bigger_empty" }, ch.stars.Select(s => s.spriteName));
		Assert.Equal(level.challenges.Select(c => GM.TM.GetChallengeDescription(c)), ch.labels.Select(l => l.text));
		Assert.NotEqual("", ch.quickTip.text);

		Click("Tab2");
		Assert.Equal(new[] { false, true, false }, Shown(sections));
		Assert.Equal(new[] { "Groggnar", "[ffffff]Affinity:[-] (Cursus)", GM.TM.GetCharacter("groggnar").bio },
			new[] { chars.characterNameLabel.text, chars.characterAffinityLabel.text, chars.characterBioLabel.text });
		// Eek is not found: its icon is black and it cannot be selected. Goolog shows a question
		// mark.
		Assert.Equal(Color.black, GameObject.Find("eek_icon").GetComponent<UISprite>().color);
		Assert.False(GameObject.Find("eek").GetComponent<ControllerSelection>().selectable);
		Assert.Equal("questionmark", GameObject.Find("goolog_icon").GetComponent<UISprite>().spriteName);
		// Clicking a found character shows that character's details.
		Click("biff");
		Assert.Equal("Biff", chars.characterNameLabel.text);

		// Item ids under a section's panel, sorted so the order is fixed.
		Func<Items_Section, string[]> listed = s => s.itemsDragPanel.GetComponentsInChildren<Item_Button>().Select(b => b.item.id).OrderBy(i => i).ToArray();
		Click("Tab3");
		Assert.Equal(new[] { "present" }, listed(items));
		Assert.Equal("Present", items.itemNameLabel.text);
		// An item given while paused shows up in both sections after leaving the tab and coming
		// back.
		GM.SG.GiveRemoveItem("wisp", 1);
		Click("Tab1");
		Click("Tab3");
		Assert.Equal(new[] { "present", "wisp" }, listed(items));
		Assert.Equal(new[] { "present", "wisp" }, listed(more));
	}

	/// <summary>The item button prefab that the sections' inspector fields hold.</summary>
	static GameObject ItemPrefab()
	{
		var p = new GameObject("Item Button");
		p.SetActive(false);
		var b = p.AddComponent<Item_Button>();
		p.AddComponent<ControllerSelection>();
		b.container = p.AddComponent<UISprite>();
		b.icon = Add<UISprite>("Icon", p);
		b.quantity = Label("Quantity", p);
		// The template is inactive and registered under UI/Item Button as well as returned.
		return Engine.Prefabs["UI/Item Button"] = p;
	}
	static void ItemsSection(Items_Section s, string type, GameObject item)
	{
		GameObject parent = s.gameObject;
		s.itemTypes = new System.Collections.Generic.List<string> { type };
		s.itemsDragPanel = Go("ItemsPanel", parent);
		s.itemButtonPrefab = item;
		s.itemNameLabel = Label("ItemName", parent);
		s.itemDescriptionLabel = Label("ItemDescription", parent);
		s.itemDescriptionPanel = Add<UIDraggablePanel>("DescriptionPanel", parent);
	}

	[Fact]
	public void EquippingAnOwnedCostumeAsksThenRestartsTheLevelInIt()
	{
		Scene_Manager.selectedLevel = GM.SG.GetLevel("1_1_1");
		GM.SG.GiveRemoveItem("gnome_outfit", 1);
		var item = ItemPrefab();
		Costumes_Section costumes = null;
		GameObject confirm = null;
		PauseScene(() =>
		{
			Add<Restart_Button>("Restart Button", pausePanel).pauseBtn = pause;
			Add<ControllerSelection>("Tab4", pausePanel);
			var section = Go("Costumes_Section", pausePanel);
			var equip = Add<Equip_Button>("EquipButton", section);
			equip.confirmPanel = confirm = Go("EquipConfirm", pausePanel, false);
			Add<EquipYes_Button>("Yes", confirm).equipButton = equip;
			var no = Add<EquipNo_Button>("No", confirm);
			no.equipButton = equip;
			equip.noButtonSelection = Add<ControllerSelection>(no.gameObject);
			ItemsSection(costumes = Add<Costumes_Section>(section), "outfit", item);
			costumes.equipLabel = Label("EquipLabel", section);
			costumes.equipButtonSelection = Add<ControllerSelection>(equip.gameObject);
		});
		Niko();
		Press("Menu");
		// The costume that is worn shows Equipped.
		Assert.Equal("Equipped", costumes.equipLabel.text);
		Action<string> pick = id => Engine.Click(costumes.itemsDragPanel.GetComponentsInChildren<Item_Button>().First(b => b.item.id == id).gameObject);
		pick("gnome_outfit");
		// Another outfit offers Equip.
		Assert.Equal("Equip", costumes.equipLabel.text);
		Click("EquipButton");
		Assert.True(confirm.activeSelf);
		// The open confirm locks both tab switching and item selection.
		Assert.False(Pause_Menu.switchingAllowed || Items_Section.selectionAllowed);
		Click("No");
		Assert.False(confirm.activeSelf);
		Assert.True(Pause_Menu.switchingAllowed && Items_Section.selectionAllowed);
		// No unlocks both and keeps the costume at normal.
		Assert.Equal("normal", GM.SG.SelectedCostumeList["Niko"]);
		Click("EquipButton");
		pick("normal_outfit");	// selection is locked while the confirm is open
		Assert.Equal("Equip", costumes.equipLabel.text);
		var before = pause;
		// Yes equips the gnome outfit and restarts the level unpaused in a new scene.
		Click("Yes");
		Assert.Equal("gnome", GM.SG.SelectedCostumeList["Niko"]);
		Assert.True(before == null && !GM.paused);
		Assert.Equal("level", Application.loadedLevelName);
	}

	[Fact]
	public void ControllerMovesThroughThePauseMenuEntersNodesAndGoesBack()
	{
		Engine.SetJoysticks("Pad");
		// A step after connecting, so the engine sees the pad before the scene loads.
		Engine.Step();
		ControllerSelection play = null, tab = null, entry = null;
		GameObject hint = null;
		UISprite zoom = null;
		PauseScene(() =>
		{
			play = playButton.GetComponent<ControllerSelection>();
			tab = Add<ControllerSelection>("Tab1", pausePanel);
			Add<UISprite>(tab.gameObject);
			Add<UIButtonColor>(tab.gameObject);
			Add<HideOnHover>(tab.gameObject).objectToHide = hint = Go("Hint", pausePanel);
			entry = tab.inside = Add<ControllerSelection>("Entry", pausePanel);
			// A node for phones only, between the tab and Play; on Android its neighbours join up.
			var mobile = Add<ControllerSelection>("MobileOnly", pausePanel);
			// MobileOnly sits between the tab and Play.
			tab.down = play.up = mobile;
			mobile.up = tab;
			mobile.down = play;
			var init = Add<Platform_Init>(mobile.gameObject);
			init.platformMask = Platform_Init.Platforms.Android;
			init.reconnectJoystickSelections = init.nguiDeactivateGO = true;
			// The pad hint checks for a joystick and is still found once the menu opens.
			Add<Platform_Init>("PadHint", pausePanel).joystickCheck = true;
			zoom = Add<UISprite>("ZoomKey");
			Add<ControllerKeyboard_Button>(zoom.gameObject).whichButton = ControllerKeyboard_Button.ControllerKeyboardButton.zoom;
		});
		Assert.True(Input_Manager.controllerPresent);
		// With a controller the zoom key shows its pad sprite.
		Assert.Equal("controller_y", zoom.spriteName);
		Press("Menu");
		Assert.NotNull(GameObject.Find("PadHint"));
		var manager = ControllerSelectionManager.instance;
		Assert.True(manager.enabled);
		// Opening the pause menu turns the manager on at Play.
		Assert.Same(play, manager.currentSelection);
		Engine.SetAxis("Vertical", 1f);
		Engine.Run(0.5f);
		Engine.SetAxis("Vertical", 0f);
		// Holding up for half a second ends on the tab, and HideOnHover hides the hint.
		Assert.Same(tab, manager.currentSelection);
		Assert.False(hint.activeSelf);
		// Action enters the tab's inside node and the hint shows again.
		Press("Action");
		Assert.Same(entry, manager.currentSelection);
		Assert.True(hint.activeSelf);
		// Back returns to the tab; a second Back unpauses.
		Press("Back");
		Assert.Same(tab, manager.currentSelection);
		Press("Back");
		Assert.False(GM.paused);
		Engine.SetAxis("Vertical", 1f);	// walking in the level again: the menu's manager is off
		Engine.Run(0.5f);
		Engine.SetAxis("Vertical", 0f);

		Press("Menu");
		// Pausing again starts on Play, and Action on it resumes the game.
		Assert.Same(play, manager.currentSelection);
		Press("Action");
		Assert.False(GM.paused);
	}
}
