/*
 * Plays the break sound, swaps the trunk for the burst effect and destroys the object 0.8 s later
 * in the SlamDestroy coroutine.
 */
using UnityEngine;
using System.Collections;

public class Tree_Trunk : MonoBehaviour
{
	public GameObject burst;
	public GameObject trunk;
	
	private AudioClip breakSnd;
	
	public void Awake()
	{
		breakSnd = Resources.Load("Effects/TreeTrunk_Break") as AudioClip;
	}
	
	IEnumerator SlamDestroy(){
		GM.SM.PlayEffectOnce(breakSnd, false, true, 1f);
		
		burst.SetActive(true);
		trunk.SetActive(false);
		
		print(name + " SlamDestroy(): I've been hit!");
		yield return new WaitForSeconds(0.8f);
		
		Destroy(gameObject);
  	}
}
