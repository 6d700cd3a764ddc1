// Stands in for NGUI's UIDraggablePanel: scrolls its content inside the panel's clip area (no pointer dragging here).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>Axes the content moves along.</summary>
	public Vector3 scale = new Vector3(0f, 1f, 0f);
	public float scrollWheelFactor = 100f;
	public Vector2 relativePositionOnReset = Vector2.zero;
	/// <summary>Drag momentum; nothing drags the panel here, so it stays zero unless the host sets it as a drag would.</summary>
	public Vector3 currentMomentum = Vector3.zero;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>Bounds of the child widgets in panel space (a widget's size is its local scale).</summary>
	public Bounds bounds
	{
		get
		{
			Vector3 min = Vector3.zero, max = Vector3.zero;
			bool any = false;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				for (int i = 0; i < 2; ++i)
				{
					Vector3 p = new Vector3(i - 0.5f, i - 0.5f, 0f);
					for (Transform t = w.transform; t != null && t != transform; t = t.parent)
						p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
					if (!any) { min = max = p; any = true; }
					min = Vector3.Min(min, p); max = Vector3.Max(max, p);
				}
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	/// <summary>Moves a panel object by a local offset while its clip area stays where it was.</summary>
	public static void Shift(GameObject go, Vector3 offset)
	{
		go.transform.localPosition += offset;
		UIPanel p = go.GetComponent<UIPanel>();
		if (p != null) { Vector4 cr = p.clipRange; cr.x -= offset.x; cr.y -= offset.y; p.clipRange = cr; }
	}

	void MoveRelative(Vector3 offset)
	{
		offset = Vector3.Scale(offset, new Vector3(scale.x != 0f ? 1f : 0f, scale.y != 0f ? 1f : 0f, 0f));
		Shift(gameObject, offset);
	}

	/// <summary>Scrolls the content like the mouse wheel: a positive delta brings up earlier content.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		MoveRelative(-scale * delta * scrollWheelFactor);
	}

	/// <summary>Moves the content back inside the clip area, at once or with a spring.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		Vector3 offset = new Vector3(Constrain(b.min.x, b.max.x, cr.x, cr.z), Constrain(b.min.y, b.max.y, cr.y, cr.w), 0f);
		if (scale.x == 0f) offset.x = 0f;
		if (scale.y == 0f) offset.y = 0f;
		if (offset.magnitude <= 0.001f) return false;
		if (instant) MoveRelative(offset);
		else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		return true;
	}

	/// <summary>How far content spanning lo..hi must move to sit inside the area of the given centre and size.</summary>
	static float Constrain(float lo, float hi, float centre, float size)
	{
		float areaLo = centre - size * 0.5f, areaHi = centre + size * 0.5f;
		if (hi - lo > size) { float d = hi - lo - size; areaLo -= d; areaHi += d; }
		return lo < areaLo ? areaLo - lo : hi > areaHi ? areaHi - hi : 0f;
	}

	/// <summary>Places the content so its relativePositionOnReset point (0,0 = top left) meets the clip area's.</summary>
	public void ResetPosition()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 cr = panel.clipRange;
		float ox = Mathf.Lerp(b.min.x + cr.z * 0.5f, b.max.x - cr.z * 0.5f, relativePositionOnReset.x);
		float oy = Mathf.Lerp(b.max.y - cr.w * 0.5f, b.min.y + cr.w * 0.5f, relativePositionOnReset.y);
		MoveRelative(new Vector3(cr.x - ox, cr.y - oy, 0f));
	}
}
