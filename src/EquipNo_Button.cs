/*
 * Cancels the costume equip confirmation on a click or a Menu or Back press, with a click sound.
 */
using UnityEngine;
using System.Collections;

public class EquipNo_Button : MonoBehaviour {
    // Public members
    public Equip_Button equipButton;

    public void Update()
    {
        if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Back"))
        {
            StartCoroutine(WaitFrameClick());
        }
    }

    /// <summary>
    /// A button press is acted on one frame later, since yielding 0 resumes on the next frame.
    /// </summary>
    IEnumerator WaitFrameClick()
    {
        yield return 0;
        OnClick();
    }
	
	public void OnClick ()
	{
        GM.SM.PlayEffectOnceAllowOverlap("UI_Click", false, 1.0f);
        equipButton.HideConfirm();
	}
}
