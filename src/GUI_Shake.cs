/*
 * Forwards a Shake message to each listed panel, skipping panels without a receiver.
 */
using UnityEngine;

public class GUI_Shake : MonoBehaviour {
	
	public GameObject[] panels;
	
	private void Shake()
	{
		foreach(GameObject panel in panels)
		{
			panel.SendMessage("Shake",SendMessageOptions.DontRequireReceiver);
		}
	}
}
