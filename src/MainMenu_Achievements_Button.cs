/*
 * Forwards each click to Achievements.ShowAchievements.
 */
using UnityEngine;

public class MainMenu_Achievements_Button : MonoBehaviour {
	private void OnClick () {
		Achievements.ShowAchievements();
	}
}
