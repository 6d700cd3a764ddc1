using UnityEngine;

/// <summary>
/// Plays every effect and music track through AudioSources on one persistent object. Music has two
/// tracks, the main one and an alternate (a level's dark-realm version, a dialog's crossfade
/// track), of which one is heard at a time. Fades run on real time, so they go on while paused.
/// </summary>
public class Sound_Manager : MonoBehaviour {
	
	private const int LOOP_CHANNELS = 7;		// the scripts use channels 0 to 6
	private const int EFFECT_SOURCES = 8;
	private const float DUCK_VOLUME = 0.2f;		// music level under an effect played over the music
	private const float DUCK_FADE_TIME = 0.25f;
	
	/// <summary>
	/// 0..1, read from PlayerPrefs once; CommitVolumes applies and saves them.
	/// </summary>
	public static float MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
	public static float EffectVolume = PlayerPrefs.GetFloat("EffectVolume", 1f);
	
	private static Sound_Manager _instance = null;
	public static Sound_Manager Instance
	{
		get
		{
			// Creates a persistent container on first access, as Input_Manager does.
			if(_instance == null)
			{
				GameObject instanceContainer = new GameObject("SoundManagerContainer");
				DontDestroyOnLoad(instanceContainer);
				_instance = instanceContainer.AddComponent<Sound_Manager>();
			}
			return _instance;
		}
	}
	
	private AudioSource[] effects = new AudioSource[EFFECT_SOURCES];
	private float[] effectVolumes = new float[EFFECT_SOURCES];
	private int nextEffect = 0;
	private AudioSource[] loops = new AudioSource[LOOP_CHANNELS];
	private float[] loopFadeSpeed = new float[LOOP_CHANNELS];	// volume lost per second, 0 when not fading
	
	// Index 0 is the main track, 1 the alternate; each level moves toward its target.
	private AudioSource[] music = new AudioSource[2];
	private float[] musicLevel = new float[2];
	private float[] musicTarget = new float[2];
	private float[] musicSpeed = new float[2];
	private int heardTrack = 0;
	private bool stopWhenSilent = false;
	
	private float duck = 1f;
	private float duckTime = 0f;
	private bool duckTween = true;
	private float lastTime;
	
	public void Awake()
	{
		for(int i = 0; i < EFFECT_SOURCES; i++)
			effects[i] = gameObject.AddComponent<AudioSource>();
		for(int i = 0; i < LOOP_CHANNELS; i++)
			loops[i] = gameObject.AddComponent<AudioSource>();
		for(int i = 0; i < 2; i++)
			music[i] = gameObject.AddComponent<AudioSource>();
		Sound_Library.Initialize();
		lastTime = Time.realtimeSinceStartup;
	}
	
	public void Update()
	{
		float dt = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		
		duckTime -= dt;
		float duckTarget = (duckTime > 0f) ? DUCK_VOLUME : 1f;
		duck = duckTween ? Mathf.MoveTowards(duck, duckTarget, dt / DUCK_FADE_TIME) : duckTarget;
		
		for(int i = 0; i < 2; i++)
			musicLevel[i] = Mathf.MoveTowards(musicLevel[i], musicTarget[i], musicSpeed[i] * dt);
		if(stopWhenSilent && musicLevel[0] <= 0f && musicLevel[1] <= 0f)
			StopMusic();
		ApplyMusicVolume();
		
		for(int i = 0; i < LOOP_CHANNELS; i++)
		{
			if(loopFadeSpeed[i] > 0f)
			{
				loops[i].volume -= loopFadeSpeed[i] * dt;
				if(loops[i].volume <= 0f)
					StopEffectLoop(i);
			}
		}
	}
	
	/// <summary>
	/// Applies both volumes to what is playing and saves them.
	/// </summary>
	public void CommitVolumes()
	{
		PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
		PlayerPrefs.SetFloat("EffectVolume", EffectVolume);
		PlayerPrefs.Save();
		
		for(int i = 0; i < EFFECT_SOURCES; i++)
			effects[i].volume = effectVolumes[i] * EffectVolume;
		for(int i = 0; i < LOOP_CHANNELS; i++)
			loops[i].volume = (loopFadeSpeed[i] > 0f) ? Mathf.Min(loops[i].volume, EffectVolume) : EffectVolume;
		ApplyMusicVolume();
	}
	
	//
	// Effects
	//
	
	/// <summary>
	/// overMusic lowers the music while the effect plays (the "overmusic" of the dialog and
	/// cutscene data); tween fades it down and back up instead of switching at once.
	/// </summary>
	public void PlayEffectOnce(AudioClip clip, bool overMusic = false, bool tween = true, float volume = 1f)
	{
		PlayEffect(clip, overMusic, tween, volume, false);
	}
	
	public void PlayEffectOnce(string sound, bool overMusic = false, float volume = 1f)
	{
		PlayEffect(Sound_Library.GetSound(sound), overMusic, true, volume, false);
	}
	
	public void PlayEffectOnceAllowOverlap(string sound, bool overMusic = false, float volume = 1f)
	{
		PlayEffect(Sound_Library.GetSound(sound), overMusic, true, volume, true);
	}
	
	private void PlayEffect(AudioClip clip, bool overMusic, bool tween, float volume, bool allowOverlap)
	{
		if(clip == null)
			return;
		
		// Without overlap a clip still playing starts over on its own source; otherwise a free
		// source is taken, and when all are busy they are reused in turn.
		int index = -1;
		for(int i = 0; i < EFFECT_SOURCES; i++)
		{
			if(!allowOverlap && effects[i].isPlaying && effects[i].clip == clip)
			{
				index = i;
				break;
			}
			if(index < 0 && !effects[i].isPlaying)
				index = i;
		}
		if(index < 0)
		{
			index = nextEffect;
			nextEffect = (nextEffect + 1) % EFFECT_SOURCES;
		}
		
		effects[index].Stop();
		effects[index].clip = clip;
		effects[index].loop = false;
		effectVolumes[index] = volume;
		effects[index].volume = volume * EffectVolume;
		effects[index].Play();
		
		if(overMusic)
		{
			duckTime = Mathf.Max(duckTime, clip.length);
			duckTween = tween;
		}
	}
	
	/// <summary>
	/// A clip already looping on the channel goes on without restarting.
	/// </summary>
	public void PlayEffectLoop(AudioClip clip, int channel)
	{
		if(clip == null)
			return;
		loopFadeSpeed[channel] = 0f;
		loops[channel].volume = EffectVolume;
		if(loops[channel].isPlaying && loops[channel].clip == clip)
			return;
		loops[channel].Stop();
		loops[channel].clip = clip;
		loops[channel].loop = true;
		loops[channel].Play();
	}
	
	public void StopEffectLoop(int channel)
	{
		loopFadeSpeed[channel] = 0f;
		loops[channel].Stop();
	}
	
	public void FadeOutEffectLoop(float seconds, int channel)
	{
		if(seconds <= 0f || !loops[channel].isPlaying || loops[channel].volume <= 0f)
			StopEffectLoop(channel);
		else
			loopFadeSpeed[channel] = loops[channel].volume / seconds;
	}
	
	public void StopAllEffectLoops()
	{
		for(int i = 0; i < LOOP_CHANNELS; i++)
			StopEffectLoop(i);
	}
	
	//
	// Music
	//
	
	/// <summary>
	/// The song already playing carries on at the new volume; another one starts from silence and
	/// fades in over fadeTime. The main track becomes the one heard.
	/// </summary>
	public void PlayMusicLoop(AudioClip clip, float fadeTime, float volume)
	{
		PlayMusic(clip, true, fadeTime, volume);
	}
	
	public void PlayMusicOnce(AudioClip clip, float fadeTime, float volume)
	{
		PlayMusic(clip, false, fadeTime, volume);
	}
	
	private void PlayMusic(AudioClip clip, bool loop, float fadeTime, float volume)
	{
		if(clip == null)
			return;
		stopWhenSilent = false;
		if(!music[0].isPlaying || music[0].clip != clip)
		{
			music[1].Stop();
			musicLevel[0] = musicLevel[1] = 0f;
			StartTrack(0, clip, loop);
		}
		heardTrack = 0;
		FadeTrack(0, volume, fadeTime);
		FadeTrack(1, 0f, fadeTime);
	}
	
	/// <summary>
	/// Starts the alternate track silently beside the main one (unless it is the one heard); with
	/// sync it starts at the main track's position, so a crossfade swaps versions mid-bar.
	/// </summary>
	public void PlayMusicLoopAlt(AudioClip clip, bool sync)
	{
		if(clip == null || (music[1].isPlaying && music[1].clip == clip))
			return;
		StartTrack(1, clip, true);
		if(sync)
			music[1].time = music[0].time;
	}
	
	public void PlayMusicAlt(AudioClip clip)
	{
		if(clip != null)
			StartTrack(1, clip, true);
	}
	
	/// <summary>
	/// Switches which track is heard: the other one fades in to volume, this one out.
	/// </summary>
	public void CrossfadeMusic(float seconds, float volume)
	{
		heardTrack = 1 - heardTrack;
		FadeTrack(heardTrack, volume, seconds);
		FadeTrack(1 - heardTrack, 0f, seconds);
	}
	
	public void FadeOut(float seconds)
	{
		stopWhenSilent = true;
		FadeTrack(0, 0f, seconds);
		FadeTrack(1, 0f, seconds);
		ApplyMusicVolume();
	}
	
	public void StopMusic()
	{
		stopWhenSilent = false;
		for(int i = 0; i < 2; i++)
		{
			music[i].Stop();
			musicLevel[i] = musicTarget[i] = 0f;
		}
		ApplyMusicVolume();
	}
	
	private void StartTrack(int track, AudioClip clip, bool loop)
	{
		music[track].Stop();
		music[track].clip = clip;
		music[track].loop = loop;
		music[track].Play();
		ApplyMusicVolume();
	}
	
	private void FadeTrack(int track, float target, float seconds)
	{
		musicTarget[track] = target;
		if(seconds <= 0f)
			musicLevel[track] = target;
		musicSpeed[track] = Mathf.Abs(target - musicLevel[track]) / Mathf.Max(seconds, 0.001f);
	}
	
	private void ApplyMusicVolume()
	{
		for(int i = 0; i < 2; i++)
			music[i].volume = musicLevel[i] * duck * MusicVolume;
	}
}
