/*
 * Lets a click or tap on this object's collider try the key while the linked bubble is active.
 */
using UnityEngine;

public class Key_Bubble_Button : MonoBehaviour {

	public Key_Bubble keyBubble;

	public void Update() {

		if (keyBubble.activated && GM.IM.detectClickOnCollider(collider)) {
			keyBubble.TryKey();
		}

	}
}
