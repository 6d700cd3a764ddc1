/*
 * Toggles fullscreen from a menu button and keeps its localized on/off label matched to the
 * screen. A click flips the mode, relabels at once and plays a click. A coroutine then waits one
 * frame, reads Screen.fullScreen again for the label, and calls Init on the linked resolution
 * button so its list matches the new mode.
 */
using UnityEngine;
using System.Collections;

public class MainMenu_Fullscreen_Button : MonoBehaviour
{
    public MainMenu_Resolution_Button resolutionButton;
    public UILabel fullscreenLabel;

    public void Awake()
    {
        RefreshLabel(Screen.fullScreen);
    }

    public void OnEnable()
    {
        RefreshLabel(Screen.fullScreen);
    }

    public void RefreshLabel(bool isFullscreen)
    {
        if (isFullscreen)
        {
            fullscreenLabel.text = GM.L.Get("ui_fullscreen_on");
        }
        else
        {
            fullscreenLabel.text = GM.L.Get("ui_fullscreen_off");
        }
    }

    public void OnClick()
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
            RefreshLabel(false);
        }
        else
        {
            // Before fullscreen is switched on, the resolution is set to the monitor's current
            // size, so fullscreen opens at the desktop size and not the window's size.
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            Screen.fullScreen = true;
            RefreshLabel(true);
        }

        GM.SM.PlayEffectOnceAllowOverlap("UI_Click");

        StartCoroutine(DelayedUpdate());
    }

    IEnumerator DelayedUpdate()
    {
        // The one-frame wait lets the mode change settle before it is read back, which replaces
        // the label guessed in OnClick.
        yield return 0;

        RefreshLabel(Screen.fullScreen);

        resolutionButton.Init();
    }
}
