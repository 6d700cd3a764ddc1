/*
 * Exits the application when clicked; in the editor Application.Quit does nothing.
 */
using UnityEngine;

public class MainMenu_QuitYes_Button : MonoBehaviour 
{
    void OnClick()
    {
        Application.Quit();
    }
}
