using UnityEngine;

/**
 * Attach to: Controller device button in pausemenu settings menu
 * Function: Select input control scheme and change input type 
 */
public class DEBUG_Controls_Button : MonoBehaviour {
  /// <summary>
  /// Only 2, 3 and 4 map to an input type; any other value leaves the scheme and label colour
  /// untouched.
  /// </summary>
  public int control = 0;
  /*2: FingerFollowJoystick
  3: SwipeJoystick
  4: DrawJoystick
  */
  private UILabel label;

  /*==========================
   * Unity Callback Functions
   *========================*/
  public void Awake() {
    label = GetComponent<UILabel>();
  }
  
  /**
   * Change input controller
   */
  public void OnClick () {
    switch(control) {

    case 2:
      GM.IM.SetInputType(Input_Manager.InputType.FingerFollowJoystick);
      break;
    case 3:
      GM.IM.SetInputType(Input_Manager.InputType.SwipeJoystick);
      break;
    case 4:
      GM.IM.SetInputType(Input_Manager.InputType.DrawJoystick);
      break;
    default:
      break;
    }
    
    //Make all DEBUG_Controls_Button update themselves OnEnable
    DEBUG_Controls_Button[] selectionTiles = FindObjectsOfType(typeof(DEBUG_Controls_Button)) as DEBUG_Controls_Button[];
    foreach(DEBUG_Controls_Button button in selectionTiles)
      button.OnEnable();
  }

  /**
   * Automatically update input state tinge
   */
  public void OnEnable () {
    // White marks the active scheme, grey the rest.
    switch(control) {
    case 2:
      if (GM.IM.currentInputType == Input_Manager.InputType.FingerFollowJoystick) {
        label.color = Color.white;
      } else {
        label.color = Color.gray;
      }
      break;
    case 3:
      if (GM.IM.currentInputType == Input_Manager.InputType.SwipeJoystick) {
        label.color = Color.white;
      } else {
        label.color = Color.gray;
      }
      break;
    case 4:
      if (GM.IM.currentInputType == Input_Manager.InputType.DrawJoystick) {
        label.color = Color.white;
      } else {
        label.color = Color.gray;
      }
      break;
    default:
      break;
	  }
  }
}
