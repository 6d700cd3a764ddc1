/*
 * Extends the dialog bubble so that, once the door is open, showing it plays a door sound instead,
 * deactivates the selected character, stores the village spawn when leaving the Village scene, and
 * loads the level named by levelName.
 */
using UnityEngine;

public class Door_Bubble : Dialog_Bubble {

	public string levelName = string.Empty;
	public bool doorOpen;

	private AudioClip doorOpenSnd;

	public void Awake() {
		doorOpenSnd = Resources.Load<AudioClip>("Effects/Door_Open");
	}


	public override void ShowDialog () {
		if (!doorOpen) {
			base.ShowDialog();
		} else {
			GM.SM.PlayEffectOnce(doorOpenSnd, false, true, 1);
			if (Character_Selector.selectedCharacter != null) {
				Character_Selector.selectedCharacter.DeactivateCharacter();
			}
			if (Application.loadedLevelName == "Village") {
				Scene_Manager.instance.SetVillageSpawn();
			}
			SGLevel levelData = GM.SG.GetLevel(levelName);
			GM.LoadSGLevel(levelData);

			Deactivate();
		}
	}
}
