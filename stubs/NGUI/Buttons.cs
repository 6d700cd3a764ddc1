// Stands in for NGUI's button parts (UIButtonColor with the project's HoverLock, UIButton, UIButtonScale, UIForwardEvents).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	protected Color mColor;
	protected bool mStarted;
	bool mLocked;

	protected UIWidget Widget()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (!mStarted) { mStarted = true; if (w != null) mColor = w.color; }
		return w;
	}

	void Start() { Widget(); }

	/// <summary>While locked, hover changes are ignored so the button keeps its current look.</summary>
	public void HoverLock(bool locked) { mLocked = locked; }

	public void OnHover(bool isOver)
	{
		if (!enabled || mLocked) return;
		UIWidget w = Widget();
		// The color switches at once in this stub, where NGUI's UIButtonColor tweens it over its
		// duration; there is no pressed color either.
		if (w != null) w.color = isOver ? hover : mColor;
	}
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	/// <summary>A button is enabled while its collider is.</summary>
	public bool isEnabled
	{
		get { Collider c = collider; return c != null && c.enabled; }
		set
		{
			Collider c = collider;
			if (c == null || c.enabled == value) return;
			c.enabled = value;
			UIWidget w = Widget();
			if (w != null) w.color = value ? mColor : disabledColor;
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	Vector3 mScale;
	bool mStarted, mLocked;

	Transform Target()
	{
		if (tweenTarget == null) tweenTarget = transform;
		if (!mStarted) { mStarted = true; mScale = tweenTarget.localScale; }
		return tweenTarget;
	}

	void Start() { Target(); }

	void OnDisable() { if (mStarted && tweenTarget != null) tweenTarget.localScale = mScale; }

	public void HoverLock(bool locked) { mLocked = locked; }

	public void OnHover(bool isOver)
	{
		if (!enabled || mLocked) return;
		// The scale also snaps here instead of tweening as in NGUI.
		Target().localScale = isOver ? Vector3.Scale(mScale, hover) : mScale;
	}
}

public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onClick;

	void OnClick()
	{
		if (onClick && target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
