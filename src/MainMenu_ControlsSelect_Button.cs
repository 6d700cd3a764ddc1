/*
 * Input-type option: a click sets the input type to controlType and sends OnClick to
 * controlsButton, which toggles the controls panel.
 */
using UnityEngine;

public class MainMenu_ControlsSelect_Button : MonoBehaviour {

	public MainMenu_Controls_Button controlsButton;
	public Input_Manager.InputType controlType;

	private UIButtonColor buttonColor;
	
	public void Awake() {
		this.buttonColor = GetComponent<UIButtonColor>();
	}

	public void OnEnable() {
		// Locks the hover look on only for the option matching the current input type.
		buttonColor.OnHover( (GM.IM.currentInputType == controlType) );
		buttonColor.HoverLock( (GM.IM.currentInputType == controlType) );
	}

	public void OnClick() {
		Input_Manager.Instance.SetInputType(controlType);
		controlsButton.SendMessage("OnClick");
	}
}
