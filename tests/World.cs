using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test: no objects, no saved prefs, and the scene's Localization with the
/// English file. GM reads its managers once, so its initialiser runs again over the new objects.
/// </summary>
public static class World
{
	static World()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
	}

	public static void Fresh()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		if (File.Exists(PlayerPrefs.Path)) File.Delete(PlayerPrefs.Path);
		var loc = new GameObject("Localization").AddComponent<Localization>();
		loc.languages = new[] { Resources.Load<TextAsset>("Localization/English") };
		loc.currentLanguage = "English";
		typeof(GM).TypeInitializer.Invoke(null, null);
		ResetGM();
		// SaveGame.Instance is built once per process; a new game gets the save game a new process builds.
		GM.SG = (SaveGame)Activator.CreateInstance(typeof(SaveGame), true);
	}

	/// <summary>
	/// The runtime runs a type initialiser once per process (TypeInitializer.Invoke does not run it
	/// again), so GM's managers and state are set anew here, over the current objects.
	/// </summary>
	public static void ResetGM()
	{
		GM.L = Localization.instance; GM.IM = Input_Manager.Instance; GM.SM = Sound_Manager.Instance; GM.paused = false; GM.mapBounds = new float[4];
		typeof(GM).GetField("deferredLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
	}

	/// <summary>An object with the given component, as the scene would hold it.</summary>
	public static T Make<T>(string name, Vector3 position = default(Vector3)) where T : Component
	{
		var go = new GameObject(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}
}
