/*
 * Waits delayTime seconds after Start (5 by default), then loads the scene named LevelToLoad.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelTimer : MonoBehaviour {
	public string LevelToLoad = string.Empty;
	public float delayTime = 5;
	
	// Use this for initialization
	private void Start () 
	{
		StartCoroutine(TimedLoad());
	}
	
	private IEnumerator TimedLoad()
	{
		yield return new WaitForSeconds(delayTime);
		
		Application.LoadLevel(LevelToLoad);
	}
}
