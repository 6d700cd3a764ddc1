// Stands in for ex2D's exPlane, exSprite and exAtlas: sprites hold their size, offset, colour and atlas element; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace ex2D
{
	// Two scripts import this namespace; the 1.x types used live in the global namespace.
	internal static class NamespaceMarker { }
}

public class exPlane : MonoBehaviour
{
	public float width, height;
	public Vector2 offset;
	bool mHFlipped;

	/// <summary>True while the picture is drawn mirrored left to right.</summary>
	public bool isHFlipped { get { return mHFlipped; } }
	public void HFlip() { mHFlipped = !mHFlipped; }
}

public class exSprite : exPlane
{
	public Color color = Color.white;
	public exAtlas atlas;
	public int index = -1;

	/// <summary>Shows element 'index' of the atlas; the sprite takes the element's size.</summary>
	public void SetSprite(exAtlas newAtlas, int newIndex, bool checkVisible = true)
	{
		atlas = newAtlas;
		index = newIndex;
		if (atlas != null && atlas.elements != null && index >= 0 && index < atlas.elements.Count)
		{
			Rect r = atlas.elements[index].trimRect;
			width = r.width;
			height = r.height;
		}
	}
}

[System.Serializable]
public class exAtlas
{
	[System.Serializable]
	public class Element
	{
		public string name;
		public Rect trimRect;
	}

	public string name;
	public List<Element> elements = new List<Element>();

	/// <summary>Index of the named element, or -1.</summary>
	public int GetIndexByName(string name)
	{
		for (int i = 0; i < elements.Count; ++i)
			if (elements[i].name == name) return i;
		return -1;
	}
}
