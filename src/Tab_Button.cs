using UnityEngine;

public class Tab_Button : MonoBehaviour {

	// Public members
	public bool isDefaultSection;
	public GameObject associatedSection;
    public Pause_Menu pauseMenu;
    

	public void Awake()
	{
		// Exactly one tab should set this; the other tabs' sections start inactive.
		if (isDefaultSection)
		{
			// Set this tab's section as the menu's default one
			pauseMenu.defaultSection = associatedSection;
			
			// Activate the default section
			pauseMenu.ActivateSection(associatedSection);
		}
		else
		{
			// Deactivate all other menu sections
			NGUITools.SetActive(associatedSection, false);
		}
	}
	
	public void OnClick()
	{
        // Play page turning sound
        GM.SM.PlayEffectOnceAllowOverlap("Page_Turn", false, 1.0f);

        // Activate the tab's corresponding menu section
		pauseMenu.ActivateSection(associatedSection);
	}
}
