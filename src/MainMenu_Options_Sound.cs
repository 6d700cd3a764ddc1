/*
 * Sound-effects on/off toggle. Any EffectVolume above zero counts as on, and a click sets it to
 * exactly 0 or 1, then commits. Awake shows the label for the stored volume and, in doing so, also
 * rewrites and commits it.
 */
using UnityEngine;

public class MainMenu_Options_Sound : MonoBehaviour 
{
    public UILabel soundLabel;
    
    public void Awake()
    {             
        if (Sound_Manager.EffectVolume > 0.0f)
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
        if (Sound_Manager.EffectVolume > 0.0f)
        {
            Mute();
        }
        else
        {
            UnMute();
        }
        
        // This sound is played after the commit, so it is silent when effects were just muted.
        GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
    }

    void Mute()
    {
        soundLabel.text = GM.L.Get("ui_effects_off");
        
        Sound_Manager.EffectVolume = 0.0f;
        
        GM.SM.CommitVolumes();
    }
    
    void UnMute()
    {
        soundLabel.text = GM.L.Get("ui_effects_on");
        
        Sound_Manager.EffectVolume = 1.0f;
        
        GM.SM.CommitVolumes();   
    }
}
