// Stands in for NGUI's Localization (with the project's static isArabic) and UILocalize: "key = value" language files.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInst;

	/// <summary>True while the loaded language is Arabic (the scripts then lay text out right to left).</summary>
	public static bool isArabic;

	public string startingLanguage = "English";
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;
	bool mQuiet;

	/// <summary>The Localization object of the scene, once it has woken up.</summary>
	public static Localization instance
	{
		get
		{
			if (mInst == null) mInst = Object.FindObjectOfType(typeof(Localization)) as Localization;
			return mInst;
		}
	}

	/// <summary>
	/// The loaded language (before any loads, the stored choice). Setting it loads the language
	/// file of that name, stores the choice in PlayerPrefs "Language" and sends OnLocalize to
	/// every root object.
	/// </summary>
	public string currentLanguage
	{
		get { return string.IsNullOrEmpty(mLanguage) ? PlayerPrefs.GetString("Language", startingLanguage) : mLanguage; }
		set
		{
			if (mLanguage == value || string.IsNullOrEmpty(value)) return;
			if (languages != null)
				foreach (TextAsset asset in languages)
					if (asset != null && asset.name == value) { Load(asset); return; }
			TextAsset txt = Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (txt != null) Load(txt);
		}
	}

	void Awake()
	{
		if (mInst != null && mInst != this) { Destroy(gameObject); return; }
		mInst = this;
		DontDestroyOnLoad(gameObject);
		// The first load tells nobody: the scene's labels localize themselves when they start.
		mQuiet = true;
		currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
		if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0 && languages[0] != null)
			currentLanguage = languages[0].name;
		mQuiet = false;
	}

	void OnDestroy() { if (mInst == this) mInst = null; }

	void Load(TextAsset asset)
	{
		mDictionary.Clear();
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("//") || eq < 1) continue;
			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		mLanguage = asset.name;
		isArabic = mLanguage == "Arabic";
		PlayerPrefs.SetString("Language", mLanguage);
		if (mQuiet) return;
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
			if (t.parent == null) t.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The text for the key in the loaded language, or the key itself when it has none.</summary>
	public string Get(string key)
	{
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void Start() { mStarted = true; Localize(); }
	void OnEnable() { if (mStarted) Localize(); }
	void OnLocalize() { Localize(); }

	/// <summary>Sets the label's text to the key's text; with no key, the label's own text is the key.</summary>
	public void Localize()
	{
		Localization loc = Localization.instance;
		UILabel lbl = GetComponent<UILabel>();
		if (loc == null || lbl == null) return;
		if (string.IsNullOrEmpty(key)) key = lbl.text;
		lbl.text = string.IsNullOrEmpty(key) ? "" : loc.Get(key);
	}
}
