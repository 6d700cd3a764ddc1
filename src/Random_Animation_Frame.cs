/*
 * Starts the "Wave" animation at a random point with a random speed from 0.8 to 1.4.
 */
using UnityEngine;

public class Random_Animation_Frame : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		animation["Wave"].time = Random.Range(0f, animation["Wave"].length);
		animation["Wave"].speed = Random.Range(0.8f, 1.4f);
	}
}
