/*
 * Keeps a music object alive across scene loads, fading its volume in from 0 to the music volume
 * over 0.25 s. When any scene other than "arc_cutscene" or "cutscene" loads, it stops and destroys
 * itself.
 */
using UnityEngine;
using Holoville.HOTween;

public class Arc_Music : MonoBehaviour
{
	private AudioSource src;

	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
		src = GetComponent<AudioSource>();
		src.volume = 0f;
		// Playback starts at zero volume, so the tween fades it in rather than starting loud.
		src.Play();
		HOTween.To(src, 0.25f, new TweenParms().Prop("volume", Sound_Manager.MusicVolume));
	}
	
	public void OnLevelWasLoaded(int level)
	{

        if ((Application.loadedLevelName != "arc_cutscene") && (Application.loadedLevelName != "cutscene"))
        {
            src.Stop();
            Destroy(gameObject);
        }
	}
}
