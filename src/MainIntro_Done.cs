/*
 * When DoneTyping is called, loads the saved-game level niko_house through GM.
 */
using UnityEngine;

public class MainIntro_Done : MonoBehaviour {

	public void DoneTyping() {
		SGLevel level = GM.SG.GetLevel ("niko_house");
		GM.LoadSGLevel (level);
	}
}
