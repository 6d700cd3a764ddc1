// The host's part for the first scene: builds main_menu as the scene holds it, loads it, clicks Play
// like a player, and prints the Play label in the loaded language, the scene the game loads and the
// progress it holds.
using System;
using System.Linq;
using UnityEngine;

Engine.Quiet = false;
bool saved = PlayerPrefs.HasKey("SaveData");
GameObject play = null;
UILabel label = null;
Engine.Scenes["main_menu"] = () =>
{
	// A scene wakes its objects with their fields set: inactive, fields, then active.
	var loc = new GameObject("Localization");
	loc.SetActive(false);
	loc.AddComponent<Localization>().languages = new[] { Resources.Load<TextAsset>("Localization/English"), Resources.Load<TextAsset>("Localization/French") };
	loc.SetActive(true);
	var title = new GameObject("Title Screen");
	title.AddComponent<SpriteRenderer>();
	title.AddComponent<MainMenu_TitleScreen>();
	var music = new GameObject("MusicManager").AddComponent<MusicManager>();
	music.musicName = "Main_Menu";
	play = new GameObject("Play");
	play.AddComponent<BoxCollider>();
	play.AddComponent<MainMenu_Play>();
	label = new GameObject("Label").AddComponent<UILabel>();
	label.transform.parent = play.transform;
	label.gameObject.AddComponent<UILocalize>().key = "ui_play";
	new GameObject("PlayHavenManager").AddComponent<PlayHaven.PlayHavenManager>();
};
Application.LoadLevel("main_menu");
Engine.Step(60);
Console.WriteLine("main_menu: title " + GameObject.Find("Title Screen").GetComponent<SpriteRenderer>().sprite.name
	+ ", music " + MusicManager.currentMusicName + ", Play label \"" + label.text + "\"; " + (saved ? "saved game from " + PlayerPrefs.Path : "new game"));
Engine.Click(play);
Engine.Step(60);
Console.WriteLine("scene: " + Application.loadedLevelName + " (ad placements asked: " + string.Join(", ", PlayHaven.PlayHavenManager.Instance.placements) + ")");
Console.WriteLine("unlocked: " + string.Join(", ", GM.SG.GetLevelIDs().Where(id => GM.SG.GetLevel(id).unlocked)));
Console.WriteLine("played: " + string.Join(", ", GM.SG.GetLevelIDs().Where(id => GM.SG.GetLevel(id).played > 0).Select(id => id + " x" + GM.SG.GetLevel(id).played)));
Console.WriteLine("gold " + GM.SG.Gold + ", stars " + GM.SG.Stars + ", costume " + GM.SG.SelectedCostumeList["Niko"]
	+ ", items: " + string.Join(", ", GM.SG.ItemList.Values.Where(i => i.quantity > 0).Select(i => i.id + " x" + i.quantity)));
