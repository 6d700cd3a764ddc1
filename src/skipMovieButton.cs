/*
 * Loads levelToLoad when its box collider is clicked or the Menu, Action or Back button is
 * pressed.
 */
using UnityEngine;

public class SkipMovieButton : MonoBehaviour
{
	private BoxCollider collider;
	
	public string levelToLoad = string.Empty;
	
	void Start()
	{
		collider = GetComponent<BoxCollider>();
    }
	void Update()
	{		
		if (GM.IM.detectClickOnCollider(collider) || Input.GetButtonDown("Menu") || Input.GetButtonDown("Action") || Input.GetButtonDown("Back"))
		{
			Application.LoadLevel(levelToLoad);
			return;
		}
    }
}
