/*
 * Toggles controlsPanel. While the panel is open, both settings-panel flags are cleared, and Menu
 * or Back closes it through the same OnClick.
 */
using UnityEngine;

public class MainMenu_Controls_Button : MonoBehaviour {
	public GameObject controlsPanel;
	private bool controlsPanelVisible = false;

	public void Update() {
		if (controlsPanelVisible) {
			if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Back")) {
				OnClick();
			}
		}
	}

	public void OnClick () {
		GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
		if (controlsPanelVisible) {
			NGUITools.SetActive(controlsPanel, false);
			// Closing hands control back to the settings panels by setting both flags true.
			MainMenu_Options_Settings.settingsPanelActive = true;
			PauseMenu_Settings_Button.settingsPanelActive = true;
		} else {
			NGUITools.SetActive(controlsPanel, true);
			MainMenu_Options_Settings.settingsPanelActive = false;
			PauseMenu_Settings_Button.settingsPanelActive = false;
		}

		controlsPanelVisible = !controlsPanelVisible;
	}
}
