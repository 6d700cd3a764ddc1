/*
 * Speech bubble that shows a dialog to characters inside its trigger. Start registers with the
 * action button and builds Dialog objects from the names. Player-tagged colliders that enter are
 * tracked and sent BlockAction, and the bubble animates in; the joystick sprite only shows or
 * hides it without being tracked. Action, called from the registered button, the Action input in
 * Update or a separate button component, shows the highest-index dialog whose prereqs are met.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dialog_Bubble : MonoBehaviour {
  public string[] dialogNames;
  private Dialog[] dialogs;
  
  public Animation bubbleAnimation;
	[HideInInspector]
	public bool activated = false;
  /// <summary>
  /// Protected so subclasses can see who is inside; a character that enters twice is added twice.
  /// </summary>
  protected List<Player_Movement> currentCharacters = new List<Player_Movement>();

  // Use this for initialization
  void Start() {
    Action_Button.RegisterActionListener(gameObject);
    dialogs = new Dialog[dialogNames.Length];
    for(int i = 0; i < dialogNames.Length; i++) {
      dialogs[i] = new Dialog(dialogNames[i]);
    }
  }
	
	// Update is called once per frame
	void Update() {
    if(GM.GetButtonDownUnpaused("Action")) {
      Action();
    }
	}
  
  public void Action() {
    // With no selected character anyone can trigger it; otherwise the selected character must be
    // inside.
    if(activated && (Character_Selector.selectedCharacter == null || currentCharacters.Contains(Character_Selector.selectedCharacter))) {
      ShowDialog();
    }
  }
  
  public void OnTriggerEnter(Collider other) {
    if(other.tag != "Player") {
      if(!activated && DrawJoystick.joystickVisible && other.name == "DrawJoystickSprite") {
        Show();
      }
      return;
    }
    currentCharacters.Add(other.GetComponent<Player_Movement>());
    other.SendMessage("BlockAction", SendMessageOptions.DontRequireReceiver);
    Activate();
  }
  
  public void OnTriggerExit(Collider other) {
    if(other.tag != "Player") {
      // Unlike entering, exiting does not check joystickVisible.
      if(!activated && other.name == "DrawJoystickSprite") {
        Hide();
      }
      return;
    }
    currentCharacters.Remove(other.GetComponent<Player_Movement>());
    other.SendMessage("UnBlockAction", SendMessageOptions.DontRequireReceiver);
    // The bubble stays while another tracked character is still inside.
    if(currentCharacters.Count == 0)
      Deactivate();
  }
  
  protected void Activate() {
    if(!activated) {
      activated = true;
      Show();
    }
  }
  
  protected void Show() {
    // Show plays the clip forward; Hide sets its time to the end and its speed to -1, so the same
    // clip runs backward.
    bubbleAnimation["TalkBubbleOut"].speed = 1f;
    bubbleAnimation.Play();
  }
  
  protected void Deactivate() {
    if(activated) {
      activated = false;
      Hide();
    }
  }
  
  protected void Hide() {
    bubbleAnimation["TalkBubbleOut"].time = bubbleAnimation["TalkBubbleOut"].length;
    bubbleAnimation["TalkBubbleOut"].speed = -1f;
    bubbleAnimation.Play();
  }
  
  public virtual void ShowDialog() {
    if(Character_Selector.selectedCharacter != null)
      Character_Selector.selectedCharacter.FaceDirection(Vector3.up);
    // Walks from the last dialog down, so later entries take priority: with three dialogs where
    // only 0 and 1 pass their prereqs, dialog 1 is shown.
    for(int i = dialogs.Length - 1; i >= 0 ; i--) {
      if(GM.SG.CheckPrereqs(dialogs[i].prereqs)) {
        if(dialogs[i].id.StartsWith("bottle")) {
          CheckMessageBottleAchievement(dialogs[i]);
          if(Challenge_Manager.instance != null) {
            Challenge_Manager.instance.ChallengeComplete("bottle");
          }
        }
        DialogPanel.instance.Show(dialogs[i]);
				break;
      }
    }
  }

  public void CheckMessageBottleAchievement(Dialog dlg) {
    // Counts the stat only when no event named dialog_ plus this id has been recorded.
    if(!GM.SG.CheckEventTriggered("dialog_" + dlg.id)) {
      Achievements.IncMessageBottleStat();
    }
  }
  
}
