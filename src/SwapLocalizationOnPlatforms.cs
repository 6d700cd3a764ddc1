using UnityEngine;

public class SwapLocalizationOnPlatforms : MonoBehaviour {
	
	private UILocalize localize;
	public string standalone = string.Empty;
	public string ios = string.Empty;
	public string android = string.Empty;
	
	/// <summary>
	/// Awake applies the key of the platform the game is built for; android is the default.
	/// </summary>
	private void Awake()
	{
		localize = GetComponent<UILocalize>();
#if UNITY_STANDALONE
		localize.key = standalone;
#elif UNITY_IPHONE
		localize.key = ios;
#else
		localize.key = android;
#endif
	}
}
