// Stands in for NGUI's NGUITools helpers that the scripts call (SetActive, SetActiveSelf, AddChild).
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Unity 4 rules as NGUI applies them: deactivating turns off only the object; activating turns
	/// it on, and when none of its children is active, turns them all on too (recursively).
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (!state) { go.SetActive(false); return; }
		go.SetActive(true);
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) SetActive(t.GetChild(i).gameObject, true);
	}

	public static void SetActiveSelf(GameObject go, bool state) { go.SetActive(state); }

	/// <summary>Instantiates the prefab under the parent with an identity local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
