using UnityEngine;

/**
 * Attach to: The anchor object of the action button
 * Function: Determines whether to use or to hide the action button
 */
public class Action_Button_Anchor : MonoBehaviour 
{
  private bool deactivateInUpdate = false;
  public static Action_Button_Anchor instance;

  /*==========================
   * Unity Callback Functions
   *========================*/
  private void Awake()
  {
    instance = this;
    // Any input scheme other than SwipeJoystick hides the action button.
    if (Input_Manager.Instance.currentInputType != Input_Manager.InputType.SwipeJoystick)
    {
      // Hiding waits for Update, so this object stays active during the frame it is set up.
      deactivateInUpdate = true;
    }
  }
  
  /*==========================
   * User-Define Functions
   *========================*/
  public void SetActive(bool active)
  {
    if (active)
    {
      // Clears a hide still pending, so showing in the same frame wins over an earlier hide.
      deactivateInUpdate = false;
      NGUITools.SetActiveSelf(gameObject,true);
    }
    else
    {
      deactivateInUpdate = true;
    }
  }
  
  public void Update()
  {
    if(deactivateInUpdate)
    {
      NGUITools.SetActiveSelf(gameObject,false);
      deactivateInUpdate = false;
    }
  }
}
