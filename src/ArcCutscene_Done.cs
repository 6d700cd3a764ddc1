/*
 * When DoneTyping is called, loads the saved-game level deadlands_intro_p2 through GM.
 */
using UnityEngine;

public class ArcCutscene_Done : MonoBehaviour {
	public void DoneTyping() {
		SGLevel level = GM.SG.GetLevel ("deadlands_intro_p2");
		GM.LoadSGLevel (level);
	}
}
