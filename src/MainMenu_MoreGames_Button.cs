/*
 * On click, opens the inspector-set store URL when the build flag is set. Otherwise, if the
 * content manager singleton exists, it requests the "game_moregames" content from it. When neither
 * applies, the click does nothing.
 */
using UnityEngine;

/// <summary>
/// Opens our More Games menu.
/// </summary>
public class MainMenu_MoreGames_Button : MonoBehaviour 
{
	public bool AmazonBuild = false;
	public string AmazonURL = "amzn://apps/android?s=Example%20Publisher&node=2350149011";

    public GameObject confirmPanel;

    public GameObject optionsPanel;
    
    public ControllerSelection noButtonSelection;
    
    void Awake()
    {
    }

    void OnClick()
    {
		if(AmazonBuild)
		{
			Application.OpenURL(AmazonURL);
		}
		else if(PlayHaven.PlayHavenManager.Instance != null)
		{
			PlayHaven.PlayHavenManager.Instance.ContentRequest("game_moregames");
		}
    }
}
