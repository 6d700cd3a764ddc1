using UnityEngine;

/// <summary>
/// Simple script to call Application.LoadLevel() from a NGUI button.
/// </summary>
public class MainMenu_LoadLevel_Button : MonoBehaviour 
{    
    public string levelToLoad = string.Empty;
    
    /// <summary>
    /// levelToLoad must name a scene included in the build.
    /// </summary>
    void OnClick()
    {
        Application.LoadLevel(levelToLoad); 
    }
}
