/*
 * Drives one character slot on the challenge panel. MapChallengePanel sets cp, calls
 * ReleaseAffinity on every slot, then calls SetAffinity for each character the level lists.
 * SetAffinity finds that affinity's panel and writes its last character into
 * Scene_Manager.instance.CharacterPrefabs at characterSlot. If both of the affinity's unlocks are
 * held, the panel is moved under this slot and hidden until a click opens it; otherwise the slot
 * only shows the character.
 */
using UnityEngine;

public class Level_Select_Character_Button : MonoBehaviour {
	public string character = string.Empty; 
	public int characterSlot = -1;  // -1 = not defined
	public UISprite monsterSprite = null;  // sprite of monster, islocked if character = default
	public UISprite charButton = null;
	public UISprite affinityIcon = null;
	private bool monsterPanelUnlocked;  // monsterPanelUnlock = trying to determine if sprite is enabled and has no character
	private float panelXAxis;  //saves the x-axis of the monster panel so we can move it back

	private ControllerSelection CS;
	
	//MonsterPanel
	private Level_Select_Affinity_Panel affinityPanel;

	[HideInInspector]
	public MapChallengePanel cp;

	private void Awake () {
		// Only slot 0 starts with its monster icon visible and its button in the normal color;
		// every other slot starts hidden and dark until SetAffinity fills it.
		if (characterSlot != 0) {
			monsterSprite.enabled = false;
		}

		if (characterSlot != 0) {
			charButton.color = new Color(0.2196f, 0.2078f, 0.1686f, 1.0f);
		}
		
		CS = GetComponent<ControllerSelection>();
	}

	private void OnClick () {
		if (GM.DEMO_MODE) {
			MonoBehaviour.print("Running in demo mode... No character for you!");
			return;
		}
		
		// Unless SetAffinity showed a monster here and took the both-unlocked branch, a click only
		// plays the refusal sound.
		if (!monsterSprite.enabled || !monsterPanelUnlocked) {
			GM.SM.PlayEffectOnceAllowOverlap("UI_No");
			return;
		}
		
		//MonsterPanel Lookup
		if (affinityPanel.gameObject.activeSelf) {
			affinityPanel.gameObject.SetActive(false);
		} else {
			// Opening the panel turns on the controller selection manager and selects CS.inside,
			// which SetAffinityPanel pointed at the panel's button1.
			affinityPanel.gameObject.SetActive(true);
			ControllerSelectionManager.instance.enabled = true;
			ControllerSelectionManager.instance.Select(CS.inside, Input.GetMouseButtonUp(0));
		}
	}

	public void SetAffinity(string affinity) {
		// Needs a non-empty affinity. Only the first letter is upper-cased, so "abc" becomes
		// "Abc", before the lookup by exact match.
		affinity = char.ToUpper(affinity[0]) + affinity.Substring(1);
		SetAffinityPanel (affinity);
		
		affinityIcon.gameObject.SetActive(true);
		affinityIcon.spriteName = Utils.GetAffinityIcon(affinity);
		monsterSprite.enabled = true;
		charButton.color = new Color(0.1137f, 0.6274f, 0.8f, 1.0f); //Actual values: (29, 160, 204)
	}
	
	private void SetAffinityPanel(string affinity) {
		affinityPanel = cp.GetAffinityPanel(affinity);
		
		if (affinityPanel != null) {
			// Kept for ReleaseAffinity, which puts the panel back at this x whether or not it moves.
			panelXAxis = affinityPanel.transform.position.x;
			if (Utils.AffinityPrimaryUnlocked(affinity) && Utils.AffinitySecondaryUnlocked(affinity)) {
				affinityPanel.BindButton(gameObject);
				CS.inside = affinityPanel.button1.GetComponent<ControllerSelection>();
				CS.selectable = true;
				
				// A blank last character leaves the icon and CharacterPrefabs untouched and
				// monsterPanelUnlocked unset, so after the usual ReleaseAffinity, clicks are
				// refused.
				string character = affinityPanel.getLastCharacter();
				if (character == string.Empty) {
					MonoBehaviour.print("Error: " + name + " lastChar is blank! Affinity Panel hasn't started yet. Disabling button");
				} else {
					monsterSprite.spriteName = "char_icon_" + character.ToLower();
					monsterSprite.MakePixelPerfect();
					Scene_Manager.instance.CharacterPrefabs[characterSlot] = character;
					
					Vector3 panelPosition = affinityPanel.transform.position;
					
					panelXAxis = panelPosition.x;
					
					// Moves the panel to this slot's parent x, keeping its y and z, and hides it
					// until OnClick opens it.
					affinityPanel.transform.position = new Vector3(transform.parent.position.x, panelPosition.y, panelPosition.z);
					
					affinityPanel.gameObject.SetActive(false);
					
					monsterPanelUnlocked = true;
				}
			} else {
				// Without both unlocks, no panel is bound: the slot shows the panel's last
				// character and still refuses clicks.
				string character = affinityPanel.getLastCharacter();
				
				if (character == string.Empty) {
					MonoBehaviour.print("Error: " + name + " character is blank! Affinity Panel hasn't started yet. Disabling button");
				} else {
					monsterSprite.spriteName = "char_icon_" + character.ToLower();
					monsterSprite.MakePixelPerfect();
					Scene_Manager.instance.CharacterPrefabs[characterSlot] = character;
					CS.selectable = true;
					
					monsterPanelUnlocked = false;
				}
			}
		} else {
			MonoBehaviour.print(name + " ERROR: No affinity panel found!");
		}
	}

	public void SetCharacter(string newCharacter) {
		character = newCharacter;
		monsterSprite.spriteName = "char_icon_" + character.ToLower();
		monsterSprite.MakePixelPerfect();
		Scene_Manager.instance.CharacterPrefabs[characterSlot] = character;
	}
	
	/// <summary>
	/// Clears the slot. If a panel was bound, it goes back to the x saved in panelXAxis and is
	/// reactivated before the reference is dropped.
	/// </summary>
	public void ReleaseAffinity() {
		monsterSprite.enabled = false;
		monsterPanelUnlocked = false;
		affinityIcon.gameObject.SetActive(false);
		charButton.color = new Color(0.2196f, 0.2078f, 0.1686f, 1.0f); //Actual values: (56, 53, 43)
		
		if (affinityPanel != null) {
			Vector3 panelPosition = affinityPanel.transform.position;
			affinityPanel.transform.position = new Vector3(panelXAxis, panelPosition.y, panelPosition.z);
			affinityPanel.gameObject.SetActive(true);
			affinityPanel = null;
		}
		CS.inside = null;
		CS.selectable = false;
	}
}
