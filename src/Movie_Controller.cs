/*
 * Hides this object's mesh, then on Start plays movTitle fullscreen on black, cancellable by
 * input, and loads SN_Splash afterwards.
 */
using UnityEngine;

public class Movie_Controller : MonoBehaviour {

	public string movTitle = "";
	// Use this for initialization
	void Awake () {
		GetComponent<MeshRenderer>().enabled = false;
	}
	
	void Start () {
		PlayStreamAndLoad();
	}

	
	void PlayStreamAndLoad () {
		print("Playing fullscreen movie: " + movTitle);
		Handheld.PlayFullScreenMovie(movTitle, Color.black, FullScreenMovieControlMode.CancelOnInput);
		print ("Done playing movies");
		Application.LoadLevel("SN_Splash");
		
	}
}
