/*
 * Owns an affinity's pair of character buttons and its entry in SelectedCostumeList. BindButton
 * points both buttons' callbacks and controller back links at one character-select button.
 * getLastCharacter reconciles the stored choice with which of the two characters is unlocked.
 */
using UnityEngine;

public class Level_Select_Affinity_Panel : MonoBehaviour {

    public string affinity;
    public Level_Select_Affinity_Button button1;
    public Level_Select_Affinity_Button button2;

    /// <summary>
    /// Rebinding to another character-select button replaces the earlier binding for both buttons.
    /// </summary>
    public void BindButton(GameObject button)
    {
        Level_Select_Character_Button characterButton = button.GetComponent<Level_Select_Character_Button>();
        ControllerSelection characterButtonSelection = button.GetComponent<ControllerSelection>();
        button1.GetComponent<Level_Select_Affinity_Button>().SetButtonCallback(characterButton);
        button2.GetComponent<Level_Select_Affinity_Button>().SetButtonCallback(characterButton);

        button1.GetComponent<ControllerSelection>().back = characterButtonSelection;
        button2.GetComponent<ControllerSelection>().back = characterButtonSelection;
    }

	// Resets character button not clicked
	public void ResetOtherCharButton(Level_Select_Affinity_Button newButton)
    {
		// Only the other button is reset; the clicked one sets its own highlight.
		if (newButton == button1)
			button2.SendMessage("Reset");
		else
			button1.SendMessage("Reset");
	}

	// Sets character in character table
	public void setLastCharacter(string character)
    {
        GM.SG.SelectedCostumeList[affinity] = character;
	}

	// Returns last character selected in certain affinity
	public string getLastCharacter()
    {
		// Character(s) unlocked
		if (Utils.AffinityPrimaryUnlocked(affinity)) 
        {
			// With both characters unlocked the stored choice is kept. With only the primary
			// unlocked it becomes button1's character, and with only the secondary, button2's.
			if (!Utils.AffinitySecondaryUnlocked(affinity)) GM.SG.SelectedCostumeList[affinity] = button1.character;
		} 
        else if (Utils.AffinitySecondaryUnlocked(affinity)) GM.SG.SelectedCostumeList[affinity] = button2.character;
		// No character unlocked
		else
		{
			// With nothing unlocked, the entry is set to empty and that empty string is returned.
			print("ERROR: Attempting to access an affinity with no unlocked characters! - " + affinity);
			GM.SG.SelectedCostumeList[affinity] = string.Empty;
		}
		return GM.SG.SelectedCostumeList[affinity];
	}
}
