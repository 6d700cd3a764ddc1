/*
 * No button of the reset confirm: a click, or Menu or Back, plays a click sound and hides the
 * confirm through the reset button. The key path waits one frame, so the hide happens after the
 * frame in which the press was seen.
 */
using UnityEngine;
using System.Collections;

public class MainMenu_ResetNo_Button : MonoBehaviour 
{
    public MainMenu_Reset_Button resetButton;
    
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
    	
    	resetButton.HideConfirm();
    }
}
