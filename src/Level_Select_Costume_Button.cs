/*
 * Costume choice button for Niko. Awake unlocks it only if the saved item list holds
 * costume+"_outfit" with a quantity above zero; the sprite then turns from black to white, and the
 * button is highlighted if it matches Niko's saved costume. Clicking an unlocked button passes the
 * costume to callback.SetCostume and closes the parent panel.
 */
using UnityEngine;

public class Level_Select_Costume_Button : MonoBehaviour {

	public string costume;
	public Level_Select_Niko_Button callback = null;
	public UISprite background = null;
	public UISprite costumeSprite = null;
	
	private bool locked = true;
	private static Color BUTTON_OFF = new Color(56f/255f, 53f/255f, 43f/255f, 1.0f);
	private static Color BUTTON_ON = new Color(29f/255f, 168f/255f, 204f/255f, 1.0f);
	
	private ControllerSelection CS;
	
	private void Awake () {
		background.color = BUTTON_OFF;
		costumeSprite.color = Color.black;
		
		SGItem outfit;
		if (GM.SG.ItemList.TryGetValue(costume+"_outfit", out outfit) && outfit.quantity > 0) {
			locked = false;
			costumeSprite.color = Color.white;
			
			if (GM.SG.SelectedCostumeList["Niko"] == costume) {
				callback.nikoSprite.spriteName = "char_icon_niko_" + costume;
				callback.nikoSprite.MakePixelPerfect();
				background.color = BUTTON_ON;
			}
		}
		
		CS = GetComponent<ControllerSelection>();
	}
	
	private void OnClick () {
		if (locked) {
			return;
		}

		// Every sibling under the same parent is reset before this one lights up, so only one
		// stays highlighted.
		Level_Select_Costume_Button[] costumes = transform.parent.GetComponentsInChildren<Level_Select_Costume_Button>();
		foreach (Level_Select_Costume_Button c in costumes) {
			c.Reset();
		}
		callback.SetCostume(costume);
		background.color = BUTTON_ON;

		// A mouse release turns controller selection off; any other click counts as a controller
		// press and sets goBack instead.
		if (Input.GetMouseButtonUp(0)) {
			ControllerSelectionManager.instance.enabled = false;
		} else {
			// Closing by controller, goBack window
			ControllerSelectionManager.instance.goBack = true;
		}

		transform.parent.gameObject.SetActive(false);
	}
	
	public void Reset() {
		background.color = BUTTON_OFF;
	}
}
