/*
 * Starts "Gull Fly" at a random point with a random speed from 0.8 to 1.4.
 */
using UnityEngine;

public class Random_Gull_Frame : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		animation["Gull Fly"].time = Random.Range(0f, animation["Gull Fly"].length);
		animation["Gull Fly"].speed = Random.Range(0.8f, 1.4f);
	}
}
