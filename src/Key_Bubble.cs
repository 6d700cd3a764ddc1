/*
 * Base for locked objects opened with a key. It shows a talk bubble while a player stands in its
 * trigger, or while the draw-joystick sprite hovers over it. Pressing Action calls the overridable
 * TryKey, but only when the selected character is inside. Players inside are kept in
 * currentCharacters, sent BlockAction on entry and sent UnBlockAction on exit. Once opened is set,
 * trigger events are ignored, and UnblockAllCharactersAfterFrame releases anyone still inside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Key_Bubble : MonoBehaviour {

	public string[] dialogNames;
	protected Dialog[] dialogs;
	public Animation bubbleAnimation;
	public Animation objectAnimation;

	/// <summary>
	/// activated means the bubble is shown for players inside; opened means the lock is done and
	/// trigger events stop.
	/// </summary>
	[HideInInspector]
	public bool activated;
	public bool opened;

	protected List<Player_Movement> currentCharacters = new List<Player_Movement>();

	public virtual void Start() {

		Action_Button.RegisterActionListener(gameObject);

		dialogs = new Dialog[dialogNames.Length];

		for (int d=0; d<dialogNames.Length; d++) {
			dialogs[d] = new Dialog(dialogNames[d]);
		}
	}

	private void Update() {
		if (GM.GetButtonDownUnpaused("Action")) {
			Action();

		}
	}

	public void Action() {

		// activated alone is not enough, because the selected character may be outside while
		// another character is inside.
		if (activated && (currentCharacters.Contains(Character_Selector.selectedCharacter))){
			TryKey();
		}
	}
	
	public void OnTriggerEnter(Collider other) {
		if (opened) {
			return;
		}
		
		if (other.tag != "Player") {
			// Hovering with the joystick only shows the bubble without setting activated, so
			// Action cannot use the key then.
			if ((!activated) && DrawJoystick.joystickVisible && (other.name == "DrawJoystickSprite")) {
				Show();
			}
			return;
		}

		// A character that enters twice is listed twice, and Remove drops only one entry.
		currentCharacters.Add(other.GetComponent<Player_Movement>());
		other.SendMessage("BlockAction", SendMessageOptions.DontRequireReceiver);
		
		Activate();
	}
	
	public void OnTriggerExit(Collider other) {
		if (opened) {
			return;
		}
		
		if (other.tag != "Player") {
			if ((!activated) && (other.name == "DrawJoystickSprite")) {
				Hide();
			}
			return;
		}
		// The bubble stays while another character is still inside.
		currentCharacters.Remove(other.GetComponent<Player_Movement>());
		other.SendMessage("UnBlockAction", SendMessageOptions.DontRequireReceiver);
		if (currentCharacters.Count == 0)
			Deactivate();
	}


	protected void Activate () {
		if (!activated && !opened) {
			activated = true;
			Show();
		}
	}

	protected void Show() {
		// Show plays the bubble animation forward; Hide starts it from its end at speed -1 so it
		// runs backward.
		bubbleAnimation["TalkBubbleOut"].speed = 1;
		bubbleAnimation.Play();
	}

	protected void Deactivate() {
		if (activated) {
			activated = false;
			Hide();
		}
	}

	protected void Hide() {
		bubbleAnimation["TalkBubbleOut"].time = bubbleAnimation["TalkBubbleOut"].length;
		bubbleAnimation["TalkBubbleOut"].speed = -1;
		bubbleAnimation.Play();
	}

	/// <summary>
	/// After one frame, sends UnBlockAction to each character still listed and empties the list;
	/// exits no longer do this once opened is set.
	/// </summary>
	protected IEnumerator UnblockAllCharactersAfterFrame() {
		yield return 0;
		foreach (Player_Movement character in currentCharacters) {
			character.UnBlockAction();
		}
		currentCharacters.Clear();
	}

	public virtual void TryKey() {

	}

}
