/*
 * Picks the button prompt sprite in Awake: a controller sprite when Input_Manager reports a
 * controller, otherwise a keyboard sprite, for either the zoom or the menu/restart action.
 */
using UnityEngine;

public class ControllerKeyboard_Button : MonoBehaviour
{
	public enum ControllerKeyboardButton {menurestart, zoom};
	 public ControllerKeyboardButton whichButton;

	 private void Awake()
	 {
		 bool controllerPresent = Input_Manager.controllerPresent;
		 
		 UISprite spriteWidget = GetComponent<UISprite>();
		 // Objects without a UISprite are left untouched.
		 if (spriteWidget == null)
			 return;
		 
		 switch (whichButton)
		 {
		 	case ControllerKeyboardButton.zoom:
				if (controllerPresent)
					spriteWidget.spriteName = "controller_y";
				else
					spriteWidget.spriteName = "keyboard_z";
				 break;
		 	case ControllerKeyboardButton.menurestart:
				if (controllerPresent)
					spriteWidget.spriteName = "controller_x";
				else
					spriteWidget.spriteName = "keyboard_x";
				 break;
		 }
		 
		 // Resizes the widget to the chosen sprite's native size, since the controller and
		 // keyboard sprites may differ.
		 spriteWidget.MakePixelPerfect();
	 }
}
