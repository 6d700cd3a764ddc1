// Stands in for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture) and UIPanel: they hold their values, nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

	/// <summary>NGUI 2 sizes widgets by their local scale: snaps scale and position to whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 s = t.localScale, p = t.localPosition;
		t.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), 1f);
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
	/// <summary>Clip area in panel space: centre x, y and size z, w.</summary>
	public Vector4 clipRange;
}
