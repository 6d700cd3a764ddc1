/*
 * Starts the Cloud animation at a random time, playing at a random speed from 0.8 to 1.4.
 */
using UnityEngine;

public class Cloud_Animation_Offset : MonoBehaviour {
	void Start () {
		animation["Cloud"].time = Random.Range(0, animation["Cloud"].length);
		animation["Cloud"].speed = Random.Range(.8f, 1.4f);
	}
}
