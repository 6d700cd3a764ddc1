/*
 * Debug arrow that follows the selected character and points along the current joystick input; it
 * is hidden while there is no input.
 */
using UnityEngine;
 
public class DEBUG_JoystickArrow : MonoBehaviour {
  private exSprite sprite;
  
  void Awake() {
    sprite = GetComponent<exSprite>();
  }

  void Update() {
    if (GM.IM.inputPosition != Vector2.zero) {
      sprite.enabled = true;
      transform.rotation = Quaternion.FromToRotation(Vector3.left, GM.IM.inputPosition);
    } else {
      sprite.enabled = false;
    }
    // Stays 600 units toward the camera side of the character.
    transform.position = Character_Selector.selectedCharacter.tr.position + Vector3.back * 600;
  }
}
