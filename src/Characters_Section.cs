/*
 * Keeps the character section's single current selection. SelectCharacterButton moves the
 * highlight colour from the previous button to the new one. It then fills the name, optional
 * affinity and bio labels from the button's text data.
 */
using UnityEngine;

public class Characters_Section : MonoBehaviour {
    // Colors
    private static Color SELECTED_CONTAINER_COLOR = new Color(0.12156863f, 0.7529412f, 0.8f);
    private static Color UNSELECTED_CONTAINER_COLOR = new Color(0.6784314f, 0.61960787f, 0.5254902f);
    
	// Members
    [HideInInspector]
	public Character_Button currentCharacterButton;
    public UILabel characterNameLabel;
    public UILabel characterAffinityLabel;
    public UIDraggablePanel characterBioDragPanel;
    public UILabel characterBioLabel;

    public void Awake()
    {
        // The name is cleared only when no button has selected itself yet.
        if (currentCharacterButton == null) characterNameLabel.text = string.Empty;
    }

    public void SelectCharacterButton(Character_Button characterButton, bool resetPos)
    {
        // Set container graphics
        if (currentCharacterButton != null) currentCharacterButton.container.color = UNSELECTED_CONTAINER_COLOR;
        currentCharacterButton = characterButton;
        currentCharacterButton.container.color = SELECTED_CONTAINER_COLOR;
		
		// Localize and set character name & bio text
		Text_Manager.TMCharacter tm_char = currentCharacterButton.tm_char;
        characterNameLabel.text = tm_char.name;
        if (characterAffinityLabel != null)
        {
            // Shows the affinity's name inside the parentheses.
            if (tm_char.affinity != string.Empty) characterAffinityLabel.text = "[ffffff]" + GM.L.Get("ui_affinity") + ":[-] (" + tm_char.affinity + ")";
            else characterAffinityLabel.text = "[ffffff]" + GM.L.Get("ui_no_affinity") + "[-]";
        }
        characterBioLabel.text = tm_char.bio;
		
		// Reset description panel position
        if (resetPos) characterBioDragPanel.ResetPosition();
    }
}
