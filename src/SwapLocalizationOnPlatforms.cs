using UnityEngine;

public class SwapLocalizationOnPlatforms : MonoBehaviour {
	
	private UILocalize localize;
	public string standalone = string.Empty;
	public string ios = string.Empty;
	public string android = string.Empty;
	
	/// <summary>
	/// Awake always applies the android key, so the standalone and ios fields have no effect here.
	/// </summary>
	private void Awake()
	{
		localize = GetComponent<UILocalize>();
		localize.key = android;
	}
}
