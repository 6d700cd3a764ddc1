// Stands in for NGUI's tweens (AnimationOrTween, UITweener, TweenPosition, TweenScale) and SpringPanel; they run on unscaled time.
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mAmountPerDelta = 1f, mFactor, mWait;
	bool mStarted;

	float amountPerDelta { get { return duration > 0f ? 1f / duration : 1000f; } }
	public float tweenFactor { get { return mFactor; } }
	public AnimationOrTween.Direction direction
	{
		get { return mAmountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	void Update()
	{
		float delta = Time.unscaledDeltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= delta; return; }
		mFactor += (mAmountPerDelta < 0f ? -amountPerDelta : amountPerDelta) * delta;
		if (style == Style.Loop) { if (mFactor > 1f) mFactor -= System.MathF.Floor(mFactor); }
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mAmountPerDelta = -mAmountPerDelta;
		}
		if (style == Style.Once && (mAmountPerDelta > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			// Only the eventReceiver message is sent here; NGUI's UITweener also calls an
			// onFinished delegate, which this stub lacks.
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) v = 1f - System.MathF.Sin(0.5f * Mathf.PI * (1f - v));
		else if (method == Method.EaseOut) v = System.MathF.Sin(0.5f * Mathf.PI * v);
		else if (method == Method.EaseInOut) v -= System.MathF.Sin(v * 2f * Mathf.PI) / (2f * Mathf.PI);
		// Unlike NGUI's UITweener, no animation curve is applied after the easing. NGUI's default
		// curve is a straight line, so the two agree unless a curve is set.
		OnUpdate(v, isFinished);
	}

	/// <summary>Plays towards 'to' (forward) or back towards 'from'.</summary>
	public void Play(bool forward)
	{
		mAmountPerDelta = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Reverses the direction, or plays forward from the start.</summary>
	public void Toggle()
	{
		mAmountPerDelta = mFactor > 0f ? -mAmountPerDelta : 1f;
		enabled = true;
	}

	/// <summary>Goes back to the start of the current direction, delay included.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = mAmountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = 1f;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }
}

/// <summary>Springs a panel's local position to a target, keeping its clip area in place.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - System.MathF.Exp(-strength * Time.unscaledDeltaTime));
		if ((after - target).magnitude < 0.01f) { after = target; enabled = false; }
		UIDraggablePanel.Shift(gameObject, after - before);
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
