/*
 * Waits secondsToWait seconds after Start, then loads levelToLoad through GM.LoadLevel. When
 * deletePlayerPrefs is set, it first calls GM.SG.Reset and clears all PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class DemoEndScreen : MonoBehaviour
{
    public bool deletePlayerPrefs;
    public int secondsToWait = 20;
	public string levelToLoad = "tutorial_screen";

	// Use this for initialization
	void Start () {
		StartCoroutine(resetGameAfterSeconds(secondsToWait));
	}
	
	private IEnumerator resetGameAfterSeconds(int seconds)
	{
		yield return new WaitForSeconds(seconds);
        // The flag is read after the wait, so a change made during the delay still counts.
        if (deletePlayerPrefs)
        {
            GM.SG.Reset();
            PlayerPrefs.DeleteAll();
        }

		GM.LoadLevel(levelToLoad);
	}
}
