using UnityEngine;
using System.Collections;

public class Cycle_Button : MonoBehaviour {
  public static Cycle_Button instance; //Not liking singletons in general, but this one is ok since it only lasts on a single scene

  private UISprite icon;
  private bool buttonActive = true;
  private UIButtonScale btnScale;
  /// <summary>
  /// Its own static bounds, filled in the same way as the action button's.
  /// </summary>
  public static Bounds screenBounds = new Bounds(Vector3.zero, Vector3.zero);


  public void Awake()
  {
    // Assign 
    instance = this;
    
    // Obtain components
    icon = GetComponentInChildren<UISprite>();
    btnScale = GetComponent<UIButtonScale>();
  }

  public IEnumerator Start() {
    // Waits one frame before reading camera and collider positions.
    yield return 0; //Need this hack for it to work on Android. Annoying I know.
    screenBounds.center = Camera.allCameras[1].WorldToScreenPoint(transform.collider.bounds.center);
    Vector3 size = ((BoxCollider)collider).size;
    size.z = Mathf.Infinity;
    screenBounds.size = size;
  }
  
  /***********************************
   * Call Backs
   ***********************************/

  public void Activate()
  {
    // Guarded, so repeated calls do not reset colour or scaling.
    if (!buttonActive) {
      buttonActive = true;
      icon.color = Color.white;
      btnScale.enabled = true;
    }
  }
  
  public void Deactivate()
  {
    if (buttonActive) {
      buttonActive = false;
      icon.color = new Color(0.1f, 0.1f, 0.1f, 1f);
      btnScale.enabled = false;
    }
  }

  public void OnClick()
  {
    // Ignores clicks while the action button holds it deactivated.
    if (Character_Selector.instance != null && buttonActive)
      Character_Selector.instance.cycleCharacter(false);
  }

  public void OnDestroy() {
    instance = null;
  }
}
