/*
 * Reloads the XML files and returns to the main menu when localization changes.
 */
using UnityEngine;

public class Localization_Refresh : MonoBehaviour {
  public void OnLocalize() {
    GM.ReloadXMLFiles();
    GM.LoadLevel("main_menu");
  }
}
