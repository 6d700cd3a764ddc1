/*
 * Loads the Unity scene named LevelToLoad whenever its LoadLevel method runs.
 */
using UnityEngine;

public class LoadLevelEventTarget : MonoBehaviour {
	public string LevelToLoad = string.Empty;

    private void LoadLevel()
	{
		Application.LoadLevel(LevelToLoad);
	}
}
