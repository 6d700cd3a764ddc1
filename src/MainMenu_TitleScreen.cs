/*
 * Loads the sprite named "title_screen_" plus the current language from Resources and shows it in
 * place of the title image.
 */
using UnityEngine;

public class MainMenu_TitleScreen : MonoBehaviour 
{	
    void Start()
	{
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("title_screen_" + GM.L.currentLanguage);
	}
}
