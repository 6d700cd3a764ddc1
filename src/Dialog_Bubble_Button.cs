/*
 * Clickable button that opens the linked bubble's dialog when it is clicked while the bubble is
 * active and the game is not paused.
 */
using UnityEngine;

public class Dialog_Bubble_Button : MonoBehaviour {
  
  public Dialog_Bubble dialogBubble;
  
  public void Update() {
    if(dialogBubble.activated && GM.IM.detectClickOnCollider(collider) && !GM.paused) {
      dialogBubble.ShowDialog();
    }
  }
}
