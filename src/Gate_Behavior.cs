using UnityEngine;

public class Gate_Behavior : Key_Bubble {

	[HideInInspector]
	public string objectName;
	public GameObject gateObject;

	private AudioClip gateOpenSnd;

	public void Awake() {
		gateOpenSnd = Resources.Load<AudioClip>("Effects/Gate_Open");
	}

	public override void TryKey () {
		Character_Selector.selectedCharacter.FaceDirection(Vector3.up);
		// Loops over dialogs from the end, but every branch breaks, so only the last dialog is ever
		// shown and one key unlocks the gate.
		for (int i = dialogs.Length - 1; i >= 0; i--) {

			SGItem itemData;
			// A named item gates the lock by quantity alone and consumes nothing; without a name,
			// a scene key is used up.
			if ((objectName != null) && (GM.SG.ItemList.TryGetValue(objectName, out itemData))) {

				if (itemData.quantity > 0) {
					Unlock();
					break;
				} else {
					DialogPanel.instance.Show(dialogs[i], false);
					break;
				}

			} else if (Scene_Manager.instance.UseKey()) {
				Unlock();
				break;
			} else {
				DialogPanel.instance.Show(dialogs[i], false);
				break;
			}
		}
	}

	private void Unlock() {
		objectAnimation.Play();
		opened = true;
		Deactivate();

		GM.SM.PlayEffectOnce(gateOpenSnd, false, true, 1);

		// Unblocking waits one frame so the action press that opened the gate does not also reach
		// the characters.
		StartCoroutine(UnblockAllCharactersAfterFrame());

		gateObject.GetComponent<BoxCollider>().enabled = false;
	}

}
