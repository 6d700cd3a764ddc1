using UnityEngine;

/***
 * Pause menu is the overall pausemenu GUI.
 * It contains play, settings, map, and retry
 * */
public class Pause_Menu : MonoBehaviour {
  /// <summary>
  /// Static and shared, so clearing it freezes section changes and the Zoom shortcut in every pause
  /// menu.
  /// </summary>
  public static bool switchingAllowed = true;
  [HideInInspector]
  public GameObject defaultSection;

  private GameObject curSection;

  public void Awake() {
  }

  public void OnEnable() {
    ActivateDefaultSection();
  }

  public void ActivateDefaultSection() {
    ActivateSection(defaultSection);
  }

  public void ActivateSection(GameObject sect) {
    // A section that is already active is not toggled again, and nothing changes while the menu is
    // disabled.
    if (enabled && switchingAllowed && curSection != sect) {
      if (curSection != null) {
        NGUITools.SetActive(curSection, false);
      }
      curSection = sect;
      NGUITools.SetActive(curSection, true);
    }
  }
}
