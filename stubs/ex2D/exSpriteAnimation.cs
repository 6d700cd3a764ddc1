// Stands in for ex2D's exSpriteAnimation, exSpriteAnimClip and exSpriteAnimState: clips play by name for their length (no frames are drawn).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class exSpriteAnimClip
{
	public string name;
	public float length;
	public WrapMode wrapMode = WrapMode.Once;
}

public class exSpriteAnimState
{
	public string name;
	public exSpriteAnimClip clip;
	public float length;
	public float time;

	public exSpriteAnimState(exSpriteAnimClip clip) { this.clip = clip; name = clip.name; length = clip.length; }
}

public class exSpriteAnimation : MonoBehaviour
{
	public exSpriteAnimClip defaultAnimation;
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

	Dictionary<string, exSpriteAnimState> mStates = new Dictionary<string, exSpriteAnimState>();
	exSpriteAnimState mCurrent;
	bool mPaused;
	exSprite mSprite;
	exAtlas mDefaultAtlas;
	int mDefaultIndex = -1;

	void Awake()
	{
		mSprite = GetComponent<exSprite>();
		if (mSprite != null) { mDefaultAtlas = mSprite.atlas; mDefaultIndex = mSprite.index; }
	}

	void Update()
	{
		if (mCurrent == null || mPaused) return;
		mCurrent.time += Time.deltaTime;
		if (mCurrent.time < mCurrent.length) return;
		if (mCurrent.clip.wrapMode == WrapMode.Loop || mCurrent.clip.wrapMode == WrapMode.PingPong)
			mCurrent.time = mCurrent.length > 0f ? mCurrent.time % mCurrent.length : 0f;
		else if (mCurrent.clip.wrapMode == WrapMode.ClampForever)
			mCurrent.time = mCurrent.length;
		else Stop();
	}

	/// <summary>The state of the named clip, or null when there is no such clip.</summary>
	public exSpriteAnimState GetAnimation(string name)
	{
		exSpriteAnimState state;
		if (mStates.TryGetValue(name, out state)) return state;
		foreach (exSpriteAnimClip clip in animations)
			if (clip != null && clip.name == name) return mStates[name] = new exSpriteAnimState(clip);
		if (defaultAnimation != null && defaultAnimation.name == name) return mStates[name] = new exSpriteAnimState(defaultAnimation);
		return null;
	}

	public exSpriteAnimState GetCurrentAnimation() { return mCurrent; }

	/// <summary>Plays the named clip from its start; an unknown name plays nothing.</summary>
	public void Play(string name)
	{
		exSpriteAnimState state = GetAnimation(name);
		if (state == null) return;
		mCurrent = state;
		mCurrent.time = 0f;
		mPaused = false;
	}

	public void PlayDefault() { if (defaultAnimation != null) Play(defaultAnimation.name); }

	public void Stop() { if (mCurrent != null) mCurrent.time = 0f; mCurrent = null; mPaused = false; }

	public void Pause() { mPaused = true; }

	public void Resume() { mPaused = false; }

	public bool IsPlaying(string name = "")
	{
		if (!enabled || mCurrent == null) return false;
		return string.IsNullOrEmpty(name) || mCurrent.name == name;
	}

	/// <summary>Puts the sprite back to the picture it had before any clip played.</summary>
	public void SetDefaultSprite()
	{
		if (mSprite != null && mDefaultAtlas != null) mSprite.SetSprite(mDefaultAtlas, mDefaultIndex);
	}
}
