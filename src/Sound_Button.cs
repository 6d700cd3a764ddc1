/*
 * One toggle mutes or restores effects and music together. Only the effect volume decides the
 * state and whether the slash icon shows.
 */
using UnityEngine;

public class Sound_Button : MonoBehaviour {
    // Public members
    public UISprite slashIcon;
	
	public void Awake() {
        slashIcon.enabled = Sound_Manager.EffectVolume == 0.0f;
	}
	
	public void OnClick() {
        // Any nonzero effect volume counts as on, so a click sets both volumes to exactly 0.
        if (Sound_Manager.EffectVolume == 0.0f)
        {
            Sound_Manager.EffectVolume = 1.0f;
            Sound_Manager.MusicVolume = 1.0f;
            GM.SM.CommitVolumes();
            slashIcon.enabled = false;
        }
        else
        {
            Sound_Manager.EffectVolume = 0.0f;
            Sound_Manager.MusicVolume = 0.0f;
            GM.SM.CommitVolumes();
            slashIcon.enabled = true;
        }
	}
}
