/*
 * Leaves fullscreen when the menu wakes and enters it when Play is clicked. It requests the
 * "game_play" content when the manager exists, then picks the start level from save data. That is
 * the first level if it has never been played, otherwise the village until the
 * "bazookaVillageStage1" event fires, and the map after that.
 */
using UnityEngine;

public class MainMenu_Play : MonoBehaviour 
{
    void Awake()
    {
        Screen.fullScreen = false;
    }

	void OnClick()
	{
        Screen.fullScreen = true;

	    if(PlayHaven.PlayHavenManager.Instance != null)
		{
			PlayHaven.PlayHavenManager.Instance.ContentRequest("game_play");	
		}
		
		SGLevel firstLevel = GM.SG.GetLevel("niko_house");
		
		// played is a count; zero means the first level has never been entered.
		if (firstLevel.played == 0)
		{
			// Start in the first level if it is first time playing
			GM.LoadSGLevel(firstLevel);
		}
		else
		{
			if (!GM.SG.CheckEventTriggered("bazookaVillageStage1"))
			{
				GM.LoadSGLevel(GM.SG.GetLevel("Village"));
			}
			else
			{
				GM.LoadSGLevel(GM.SG.GetLevel("gogapoe_map"));
			}
		}
	}
}
