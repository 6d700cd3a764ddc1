/*
 * Shows a fading highlight sprite and sets an activated flag while the player character is within
 * grab range of the parent block. Start waits until the player's radius is nonzero, then adds a
 * trigger collider sized from the parent's box plus the grab distances. OnTriggerStay raises
 * request flags, and FixedUpdate turns them into activated and sprite visibility and then clears
 * them, so the highlight lasts only while the trigger keeps reporting. Update fades the alpha
 * toward the requested value.
 */
using System.Collections;
using UnityEngine;


public class Block_Glow : MonoBehaviour {
  private Niko_Player_Movement niko;
  private exSprite sprite;
  private BoxCollider col;
  private float xColDistance;
  private float yColDistance;
  
  [HideInInspector]
  public bool activated;
  private bool shouldBeActivated;
  private bool shouldBeShowing;
  private Color fadeSpriteColor = new Color(1f, 1f, 1f, 0f);

  // Use this for initialization
	public IEnumerator Start () {
    sprite = GetComponent<exSprite>();
    sprite.enabled = false;
    niko = FindObjectOfType<Niko_Player_Movement>();
    while(niko.radius == 0f) yield return 0;
    BoxCollider parentCol = transform.parent.GetComponent<BoxCollider>();
    xColDistance = parentCol.size.x / 2f;
    yColDistance = parentCol.size.y / 2f;
    col = gameObject.AddComponent<BoxCollider>();
    col.isTrigger = true;
    col.center = parentCol.center;
    // Grows the trigger on each side by grab distance minus radius; a parent width of 100 with
    // blockGrabXDistance 30 and radius 10 gives a width of 140.
    col.size = parentCol.size + new Vector3((niko.blockGrabXDistance - niko.radius) * 2f, (niko.blockGrabYDistance - niko.radius) * 2f, 0f);
  }
	
	public void Update () {
    if(sprite.enabled) {
      if(shouldBeShowing) fadeSpriteColor.a = iTween.FloatUpdate(fadeSpriteColor.a, 1f, 10f);
      else fadeSpriteColor.a = iTween.FloatUpdate(fadeSpriteColor.a, 0f, 10f);
      sprite.color = fadeSpriteColor;
    }
	}
  
  public void OnTriggerStay(Collider other) {
    if(!GM.paused && other == niko.collider && niko.lockedAxis == 0 &&
       (Character_Selector.selectedCharacter == null ||
        Character_Selector.selectedCharacter == niko)) {
      if(CheckBlockGrabRange(other)) {
        shouldBeActivated = true;
        shouldBeShowing = true;
      }
    } else if(DrawJoystick.joystickVisible && DrawJoystick.currentCharacterNiko 
              && niko.lockedAxis == 0 && other.name == "DrawJoystickSprite"
              && CheckBlockGrabRange(other)) {
      // The joystick sprite only shows the glow; activated stays false for it.
      shouldBeShowing = true;
    }
  }
  
  public void FixedUpdate() {
    if(shouldBeActivated) activated = true;
    else activated = false;
    
    if(shouldBeShowing && !sprite.enabled) {
      fadeSpriteColor.a = 0f;
      sprite.color = fadeSpriteColor;
      sprite.enabled = true;
    } else if(!shouldBeShowing && sprite.enabled && fadeSpriteColor.a < 0.01f) {
      sprite.enabled = false;
    }
    
    // Cleared after every physics step, so the flags survive only if OnTriggerStay fires again in
    // the next step.
    shouldBeActivated = false;
    shouldBeShowing = false;
  }
  
  public bool CheckBlockGrabRange(Collider other) {
    float centerDistX = Mathf.Abs(other.bounds.center.x - col.bounds.center.x);
    float centerDistY = Mathf.Abs(other.bounds.center.y - col.bounds.center.y);
    // Only the axis with the smaller center gap is tested, against the offset plus the parent's
    // half-size on that axis.
    bool xAxisClosest = centerDistX < centerDistY;
    
    if(xAxisClosest && centerDistX > niko.blockGrabOffset + xColDistance) return false;
    if(!xAxisClosest && centerDistY > niko.blockGrabOffset + yColDistance) return false;
    
    return true;
  }
  
  public void Action() {
    if(activated && !GM.paused) {
      if(Character_Selector.selectedCharacter == null || Character_Selector.selectedCharacter == niko) {
        // Turns the player toward the block before forwarding Action to it.
        niko.FaceDirection(transform.position - niko.tr.position);
        niko.SendMessage("Action");
      }
    }
  }
}
