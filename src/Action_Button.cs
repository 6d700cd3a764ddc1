/*
 * Forwards clicks on the scene's action button as an "Action" message to every registered listener
 * object and then to the selected character. The static Register, Unregister, Activate and
 * Deactivate methods act on whichever instance ran Awake last, and do nothing while there is none.
 * Deactivating greys the icon, turns off the scale effect, blocks clicks and disables
 * Cycle_Button; activating reverses all of this. Start records the button's screen-space bounds
 * one frame after the scene starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Action_Button : MonoBehaviour {
  private UISprite icon;
  private bool buttonActive = true;
  private UIButtonScale btnScale;
  /// <summary>
  /// Shared by every instance; Start gives it an infinite z size, so only the screen x and y of a
  /// point decide whether Contains accepts it.
  /// </summary>
  public static Bounds screenBounds = new Bounds(Vector3.zero, Vector3.zero);
  //Never obtain things from different conditions from a singleton
  public static Action_Button instance;
  private List<GameObject> registeredListeners;

  public void Awake() {
    instance = this;
    
    icon = GetComponentInChildren<UISprite>();
    btnScale = GetComponent<UIButtonScale>();

    registeredListeners = new List<GameObject>();
  }

  public IEnumerator Start() {
    yield return 0; //Need this hack for it to work on Android. Annoying I know.
    screenBounds.center = Camera.allCameras[1].WorldToScreenPoint(transform.collider.bounds.center);
    Vector3 size = ((BoxCollider)collider).size;
    size.z = Mathf.Infinity;
    screenBounds.size = size;
  }
  
  public static void RegisterActionListener(GameObject go){
    if (instance != null) instance.registeredListeners.Add(go);
  }

  public static void UnregisterActionListener(GameObject go){
    if (instance != null) instance.registeredListeners.Remove(go);
  }

  public static void Activate() {
    if (instance != null) instance.ButtonActivate();
  }
  
  private void ButtonActivate() {
    if (!buttonActive) {
      buttonActive = true;
      icon.color = Color.white;
      btnScale.enabled = true;
      
      if (Cycle_Button.instance != null) {
        Cycle_Button.instance.Activate();
      }
    }
  }

  public static void Deactivate() {
    if (instance != null) instance.ButtonDeactivate();
  }

  private void ButtonDeactivate() {
    if (buttonActive) {
      buttonActive = false;
      icon.color = new Color(0.1f, 0.1f, 0.1f, 1f);
      btnScale.enabled = false;
      
      if (Cycle_Button.instance != null) {
        Cycle_Button.instance.Deactivate();
      }
    }
  }

  public void OnClick() {
    if (buttonActive) {
      foreach (GameObject activeObj in registeredListeners) {
        // A destroyed listener tests false here and is skipped, but it stays in the list until it
        // is unregistered.
        if (activeObj) {
          activeObj.SendMessage("Action");
        }
      }
      
      if (Character_Selector.selectedCharacter != null) {
        Character_Selector.selectedCharacter.SendMessage("Action");
      }
    }
  }

  public void OnDestroy() {
    instance = null;
  }
}
