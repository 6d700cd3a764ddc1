/*
 * Opens the app's store page, using the second link form when the Amazon flag is set.
 */
using UnityEngine;

public class MainMenu_Rate_Button : MonoBehaviour 
{
	public bool Amazon = false;
	
    void OnClick()
    {
        if(!Amazon)
		{
        	Application.OpenURL("market://details?id=com.BraroNix.MAMBC");
		}
		else
		{
			Application.OpenURL("amzn://apps/android?p=com.BraroNix.MAMBC");
		}
    }
}
