/*
 * No button of the quit confirm: a click, or Menu or Back, plays a click sound and hides the
 * confirm through the quit button. The key path waits one frame, so the hide comes after this
 * frame's key-down has passed, and the quit button's own Back check cannot reopen the panel in the
 * same frame.
 */
using UnityEngine;
using System.Collections;

public class MainMenu_QuitNo_Button : MonoBehaviour 
{
    public MainMenu_Quit quitButton;
    
    public void Update()
    {
        if (Input.GetButtonDown("Menu") ||
			Input.GetButtonDown("Back"))
        {
            StartCoroutine(WaitFrameClick());
        }
    }
    
    IEnumerator WaitFrameClick()
    {
        yield return 0;
        
        OnClick();
    } 
    
    public void OnClick()
    {
    	GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
    	
    	quitButton.HideConfirm();
    }
}
