/*
 * On a Menu or Back press, loads the scene named in level, or the main menu when level is empty,
 * unless a ControllerSelectionManager instance exists and is enabled.
 */
using UnityEngine;

public class Back_Button : MonoBehaviour
{
    public string level = string.Empty;

    void Update()
    {
        if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Back")) {
            if(ControllerSelectionManager.instance == null || !ControllerSelectionManager.instance.enabled) {
                OnClick();
            }
        }
    }

    private void OnClick()
    {
        if (level != string.Empty)
        {
            GM.LoadLevel(level);
        }
        else
        {
            GM.LoadLevel("main_menu");
        }
    }
}
