/*
 * Opens the URL set in the inspector when the button is clicked.
 */
using UnityEngine;

public class MainMenu_URL_Button : MonoBehaviour 
{
	public string URL = string.Empty;
	
	void OnClick()
	{
		Application.OpenURL(URL);
	}
}
