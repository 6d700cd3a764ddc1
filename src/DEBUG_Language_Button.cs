/*
 * Debug button that sets the current language, re-tints every language button and reloads the XML
 * files. It then restarts the level by clicking the "Restart Button".
 */
using UnityEngine;

public class DEBUG_Language_Button : MonoBehaviour {
  public string language;
  private UILabel label;
  
  public void Awake() {
    label = GetComponent<UILabel>();
  }
  
  public void OnClick () {
    GM.L.currentLanguage = language;
    
    DEBUG_Language_Button[] lngButtons = FindObjectsOfType(typeof(DEBUG_Language_Button)) as DEBUG_Language_Button[];
    foreach(DEBUG_Language_Button button in lngButtons)
      button.OnEnable();
    
    GM.ReloadXMLFiles();

    // Restarting lets the scene pick up the reloaded language.
    GameObject.Find("Restart Button").SendMessage("OnClick");
  }
  
  public void OnEnable () {
    if (GM.L.currentLanguage == language) {
      label.color = Color.white;
    } else {
      label.color = Color.gray;
    }
  }
}
