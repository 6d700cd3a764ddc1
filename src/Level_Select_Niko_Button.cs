/*
 * Toggles characterPanel, which Start hides, and records costume choices: SetCostume swaps the
 * Niko icon and stores the costume under "Niko" in the saved costume list.
 */
using UnityEngine;

public class Level_Select_Niko_Button : MonoBehaviour {
	public UISprite nikoSprite;
	public UISprite charButton;
	public GameObject characterPanel = null;
	
	private float panelXAxis;
	private ControllerSelection CS;
	
	private void Awake () {
		CS = GetComponent<ControllerSelection>();
	}
	
	private void Start () {
		characterPanel.SetActive(false);
	}
	
	private void OnClick () {
		print(name + " OnClick()");
		if (GM.DEMO_MODE) {
			MonoBehaviour.print("Running in demo mode... No character for you!");
			return;
		}
		
		if (characterPanel.activeSelf) {
			characterPanel.SetActive(false);
		} else {
			// Opening the panel enables the controller selection manager and selects CS.inside.
			characterPanel.SetActive(true);
			ControllerSelectionManager.instance.enabled = true;
			ControllerSelectionManager.instance.Select(CS.inside, Input.GetMouseButtonUp(0));
		}
	}
	
	public void SetCostume(string costume) {
		nikoSprite.spriteName = "char_icon_niko_" + costume;
		nikoSprite.MakePixelPerfect();
		GM.SG.SelectedCostumeList["Niko"] = costume;
	}
}
