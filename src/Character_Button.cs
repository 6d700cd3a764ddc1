/*
 * Runs one button on the character grid. Awake loads the character's text data. Unless the
 * character's "_found" event has fired, it also blacks out the icon and makes the button
 * unselectable. Start then reroutes controller links past unselectable neighbours. A click passes
 * the button to the shared Characters_Section, which does the highlighting and fills the text.
 */
using UnityEngine;

public class Character_Button : MonoBehaviour {
    // Public members
    public bool defaultButton;
    public Characters_Section charsSection;
	public string characterID;
    public UISprite icon;
	
	// Private members
    [HideInInspector]
    public UISprite container;
	[HideInInspector]
	public Text_Manager.TMCharacter tm_char;
    private ControllerSelection sel;
	private bool found = true;
	
    // Initialization
    public void Awake()
    {
        container = GetComponent<UISprite>();
		
		// Check to see character button has been unlocked
		tm_char = GM.TM.GetCharacter(characterID);
        sel = GetComponent<ControllerSelection>();
		if (!GM.SG.CheckEventTriggered(characterID+"_found"))
		{
			// Replace icon with question mark sprite or silhouette
            if (characterID == "boogin_king_good" || tm_char.affinity == "boogin")
            {
                icon.spriteName = "questionmark";
                icon.MakePixelPerfect();
                icon.color = Color.black;
                sel.selectable = false;
            }
            else
            {
                icon.color = Color.black;
                sel.selectable = false;
            }
			found = false;
		}
		
        // A hidden default button is never selected, so the section keeps its empty name label.
        if (found && defaultButton) charsSection.SelectCharacterButton(this, false);
    }

    public void Start()
    {
        // Each of the four walks follows one direction until it meets a selectable button and
        // links straight to it; if none is found, the original link stays. This runs in Start,
        // after every Awake has set its selectable flag.
        ControllerSelection neighbour = sel;
        while (neighbour.up != null)
        {
           neighbour = neighbour.up;
           if (neighbour.selectable)
           {
                sel.up = neighbour;
                break;
           }
        }
        neighbour = sel;
        while (neighbour.down != null)
        {
            neighbour = neighbour.down;
            if (neighbour.selectable)
            {
                sel.down = neighbour;
                break;
            }
        }
        neighbour = sel;
        while (neighbour.left != null)
        {
            neighbour = neighbour.left;
            if (neighbour.selectable)
            {
                sel.left = neighbour;
                break;
            }
        }
        neighbour = sel;
        while (neighbour.right != null)
        {
            neighbour = neighbour.right;
            if (neighbour.selectable)
            {
                sel.right = neighbour;
                break;
            }
        }
    }

    public void OnClick()
    {
		// Clicking the button that is already selected does nothing: no sound and no bio reset.
		if (found && charsSection.currentCharacterButton != this)
		{
            GM.SM.PlayEffectOnceAllowOverlap("UI_Click", false, 1.0f);
            charsSection.SelectCharacterButton(this, true);
		}
    }
}
