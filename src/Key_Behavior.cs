/*
 * Key pickup: on player contact it disables its collider, reports the key to Scene_Manager, plays
 * a sound, and floats up 150 units over 0.33 seconds before it is destroyed at that same time.
 */
using UnityEngine;

public class Key_Behavior : MonoBehaviour {

	private AudioClip getKeySnd;

	private void Start() {
		iTween.Init(gameObject);

		getKeySnd = Resources.Load<AudioClip>("Effects/Get_Key");
	}

	private void OnTriggerEnter(Collider other) {
		if (!other.CompareTag("Player")) {
			return;
		}

		transform.Translate(0, 0, GM.yAxisGridSize * -0.5f);
		GetComponent<BoxCollider>().enabled = false;
	
		Scene_Manager.instance.KeyCollected();

		GM.SM.PlayEffectOnce(getKeySnd, false, true, 1);
		iTween.MoveBy(gameObject, Vector3.up * 150f, 0.33f);

		Destroy(gameObject, 0.33f);
	}
}
