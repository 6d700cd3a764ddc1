/*
 * Shows the saved star total as "(star)N" at Awake and on each ShowStarCount call.
 */
using UnityEngine;

public class Star_Counter_Behavior : MonoBehaviour {
	private UILabel label;
	// Use this for initialization
	private void Awake () {
		label = GetComponent<UILabel>();
		ShowStarCount();
	}
	
	public void ShowStarCount () {
		label.text = "(star)" + GM.SG.Stars.ToString();
	}
}
