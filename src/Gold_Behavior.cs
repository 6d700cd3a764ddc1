/*
 * Collectible coin. A coin with a goldID is destroyed at start if its bit is already set in the
 * selected level's goldMask. Collecting it adds goldValue to the save's gold, sets that bit, and
 * plays a short animation before the coin is removed.
 */
using UnityEngine;
using System.Collections;

public class Gold_Behavior : MonoBehaviour {

	public int goldValue = 1;
	public int goldID = -1;

	private SGLevel levelData;
	private bool collected;
	private AudioClip collectSnd;

	private void Start() {

		if (goldID != -1) {
			// An ID of 2 becomes bit 4. An ID of -1 marks a coin that the mask does not track, and
			// that coin is also untagged.
			goldID = (int)Mathf.Pow(2, goldID);
			levelData = Scene_Manager.selectedLevel;
			if ((levelData.goldMask & goldID) != 0) {
				Destroy(gameObject);
				return;
			}
		} else {
			tag = "Untagged";
		}

		collectSnd = Resources.Load<AudioClip>("Effects/Coin_Collect");

	}

	private void OnTriggerEnter(Collider other) {
		if (!other.CompareTag("Player")) {
			return;
		}

		if (!collected) {
			// The collected flag stops a second player contact from paying out again during the
			// 0.666-second collect animation.
			collected = true;

			GM.SG.Gold += goldValue;

			StartCoroutine("CollectCoin");
		}
	}

	IEnumerator CollectCoin() {

		if (goldID != -1) {
			levelData.goldMask = levelData.goldMask | goldID;
		}

		transform.Translate(0, 0, GM.yAxisGridSize * -0.5f);
		tag = "Untagged";
		GetComponent<exSpriteAnimation>().Play("CoinCollect");
		GM.SM.PlayEffectOnce(collectSnd, false, true, 1);

		yield return new WaitForSeconds(0.666f);

		Destroy(gameObject);

	}

}
