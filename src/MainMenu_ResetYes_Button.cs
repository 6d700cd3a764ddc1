/*
 * Confirms a data reset. It plays a click, resets the save data, and reloads the main menu scene
 * so every menu script starts again from the cleared data.
 */
using UnityEngine;

public class MainMenu_ResetYes_Button : MonoBehaviour 
{
    public void OnClick()
    {
    	GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
    	
        GM.SG.Reset();
    	
    	GM.LoadLevel("main_menu");
    }
}
