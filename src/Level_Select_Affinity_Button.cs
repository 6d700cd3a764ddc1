/*
 * One of two character choices in an affinity popup. A click reports the character to the bound
 * character-select button and records it as the affinity's last choice. The button then highlights
 * itself, has the panel reset the other one, leaves controller navigation and hides the popup.
 */
using UnityEngine;

public class Level_Select_Affinity_Button : MonoBehaviour {

    public string character;
    public UISprite charButton;
    public Level_Select_Character_Button callback;
    public Level_Select_Affinity_Panel affinityPanel;

    private bool init;
	
	void Awake ()
    {
        init = false;
        // The button matching the saved choice clicks itself on wake with init set, which skips
        // the controller step in OnClick.
        if (GM.SG.SelectedCostumeList[affinityPanel.affinity] == character)
        {
            init = true;
            OnClick();
        }
	}

    private void OnClick()
    {
        if (callback != null)
        {
            callback.SetCharacter(character);
            affinityPanel.setLastCharacter(character);
        }
        charButton.color = new Color(0.1137f, 0.6274f, 0.8f, 1);
        affinityPanel.ResetOtherCharButton(this);
        if (!init)
        {
            // A mouse release turns controller navigation off; otherwise the manager is told to go
            // back.
            if (Input.GetMouseButtonUp(0))
                ControllerSelectionManager.instance.enabled = false;
            else
                ControllerSelectionManager.instance.goBack = true;
        }
        else
        {
            init = false;
        }
        // Deactivates the parent object, so the wake-time self-click also closes the popup.
        transform.parent.gameObject.SetActive(false);
    }

    // Context needed for the character select panel to be updated when
    // a character button is selected
    public void SetButtonCallback(Level_Select_Character_Button button)
    {
        callback = button;
    }

    public void Reset()
    {
        charButton.color = new Color(0.2196f, 0.2078f, 0.1686f, 1);
    }
}
