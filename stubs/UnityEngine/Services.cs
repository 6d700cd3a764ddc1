// Stand-in for Unity's engine services: Time, Input, Application, Screen, PlayerPrefs, Resources, Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public const float frameStep = 1f / 60f;
		public static float timeScale = 1f;
		public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup, timeSinceLevelLoad;
		public static int frameCount;
		/// <summary>
		/// Follows timeScale and cannot be set, unlike Unity, whose fixed step is set by the game
		/// and does not change with timeScale.
		/// </summary>
		public static float fixedDeltaTime { get { return frameStep * timeScale; } }
		internal static void Advance()
		{
			frameCount++;
			// Each frame counts as exactly a sixtieth of a second, and real time moves by that
			// step too, unlike Unity, which measures how long each frame took.
			deltaTime = frameStep * timeScale;
			unscaledDeltaTime = frameStep;
			time += deltaTime; timeSinceLevelLoad += deltaTime;
			realtimeSinceStartup += frameStep;
		}
		internal static void Reset() { timeScale = 1f; time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f; frameCount = 0; }
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static Dictionary<string, bool> buttons = new Dictionary<string, bool>(), prevButtons = new Dictionary<string, bool>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool mouse, prevMouse, mouseThisFrame, prevMouseThisFrame;
		internal static Touch[] touches = new Touch[0];
		internal static string[] joysticks = new string[0];
		public static Vector3 mousePosition { get; internal set; }

		static bool Get(Dictionary<string, bool> d, string n) { bool b; return d.TryGetValue(n, out b) && b; }
		public static bool GetButton(string name) { return Get(buttons, name); }
		public static bool GetButtonDown(string name) { return Get(buttons, name) && !Get(prevButtons, name); }
		public static float GetAxisRaw(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		/// <summary>
		/// Only button 0 (the left button) is ever down here, while Unity also reports the right
		/// and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseThisFrame; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseThisFrame && !prevMouseThisFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseThisFrame && prevMouseThisFrame; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static string[] GetJoystickNames() { return joysticks; }

		internal static void BeginFrame() { mouseThisFrame = mouse; prevMouseThisFrame = prevMouse; }
		internal static void EndFrame() { prevButtons = new Dictionary<string, bool>(buttons); prevMouse = mouse; }
		internal static void Reset()
		{
			buttons.Clear(); prevButtons.Clear(); axes.Clear(); touches = new Touch[0]; joysticks = new string[0];
			mouse = prevMouse = mouseThisFrame = prevMouseThisFrame = false; mousePosition = Vector3.zero;
		}
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;
		public static bool isPlaying { get { return true; } }
		/// <summary>What the game asked of the platform: "OpenURL address" and "Quit".</summary>
		public static List<string> Requests = new List<string>();
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevel(int index)
		{
			string name = Engine.levelIndex.FirstOrDefault(p => p.Value == index).Key;
			if (name == null) Debug.LogError("Level " + index + " couldn't be loaded: no such index");
			else Engine.RequestLoad(name);
		}
		/// <summary>
		/// OpenURL and Quit only record and print the request, so no page opens and the program
		/// keeps running, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Requests.Add("OpenURL " + url); Console.WriteLine("OpenURL " + url); }
		public static void Quit() { Requests.Add("Quit"); Console.WriteLine("Quit"); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi { get { return 0f; } }
		public static bool fullScreen;
		public static Resolution[] resolutions = {
			new Resolution { width = 800, height = 600, refreshRate = 60 }, new Resolution { width = 1024, height = 768, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		/// <summary>
		/// The new size takes effect at once, where Unity applies it when the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void Reset() { width = 1280; height = 720; fullScreen = false; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		/// <summary>The file that Save writes: $UNITY_PLAYERPREFS, or PlayerPrefs.txt beside the executable.</summary>
		public static string Path { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(Path))
					foreach (string line in File.ReadAllLines(Path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		public static void Save() { File.WriteAllLines(Path, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value))); }
		/// <summary>Forgets what is in memory; the next read takes the saved file again, as a new process would.</summary>
		public static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static string GetString(string key, string def = "") { string v; return Values.TryGetValue(key, out v) ? v : def; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key, int def = 0) { int v; return int.TryParse(GetString(key, null), out v) ? v : def; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static float GetFloat(string key, float def = 0f) { float v; return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : def; }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
	}

	public static class Resources
	{
		public static string Folder { get { return System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		// The same path gives the same asset, as Unity's loaded assets do.
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static readonly string[] audioFolders = { "Music", "Effects", "Sounds", "Audio" };

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject go;
				if (Engine.Prefabs.TryGetValue(path, out go)) return go;
				if (type == typeof(GameObject)) return null;
			}
			string file = FindFile(path);
			if (file != null && (type == typeof(TextAsset) || type == typeof(Object)))
				return new TextAsset(File.ReadAllBytes(file)) { name = System.IO.Path.GetFileNameWithoutExtension(file) };
			string leaf = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) && audioFolders.Contains(path.Split('/')[0], StringComparer.OrdinalIgnoreCase)) type = typeof(AudioClip);
			// These types give an empty placeholder even when no such file exists, where Unity's
			// Resources.Load returns null for a missing asset.
			if (type == typeof(AudioClip) || type == typeof(Texture) || type == typeof(Sprite) || type == typeof(Material))
			{
				Object art;
				string key = type.Name + ":" + path.ToLowerInvariant();
				if (!placeholders.TryGetValue(key, out art) || art == null) placeholders[key] = art = (Object)Activator.CreateInstance(type);
				art.name = leaf;
				return art;
			}
			return null;
		}
		static string FindFile(string path)
		{
			string dir = Folder;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(System.IO.Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase));
		}
		/// <summary>
		/// Does nothing and returns nothing, where Unity unloads assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public static class Handheld
	{
		/// <summary>A device plays the movie full screen; there is nothing to play here, so it returns at once.</summary>
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode) { Debug.Log("PlayFullScreenMovie " + path); }
	}
}
