/*
 * Music on/off toggle. Any MusicVolume above zero counts as on, and a click sets it to exactly 0
 * or 1, then commits. Awake shows the label for the stored volume, and in doing so it also
 * rewrites and commits that volume. For example, a stored 0.4 becomes 1.
 */
using UnityEngine;

public class MainMenu_Options_Music : MonoBehaviour 
{
    public UILabel musicLabel;
    
    public void Awake()
    {             
        if (Sound_Manager.MusicVolume > 0.0f)
        {
            UnMute();
        }
        else
        {
            Mute();
        }
    }
    
    public void OnClick()
    {               
        if (Sound_Manager.MusicVolume > 0.0f)
        {
            Mute();
        }
        else
        {
            UnMute();
        }
        
        // The click sound is played after the volume change is committed.
        GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
    }

    void Mute()
    {
        musicLabel.text = GM.L.Get("ui_music_off");

        Sound_Manager.MusicVolume = 0.0f;                   
        GM.SM.CommitVolumes();   
    }
    
    void UnMute()
    {
        musicLabel.text = GM.L.Get("ui_music_on");

        Sound_Manager.MusicVolume = 1.0f;
        GM.SM.CommitVolumes();   
    }
}
