/*
 * Spawns zero to three gold pickups near this spot on its first dig and records the dig as a bit
 * in a per-level PlayerPrefs mask, so the spot counts as dug when the level is loaded again.
 */
using UnityEngine;

public class Dig_Spot : MonoBehaviour {

	public int goldID;
	public Gold_Behavior goldPrefab;

	private bool hasBeenDug;
	private exSprite sprite;

	private void Start() {

		if (goldID != 0) {
			// goldID becomes a single bit, e.g. 3 becomes 8. An ID of 0 stays 0, so that spot is
			// never read as dug, and ORing it into the save changes nothing.
			goldID = (int)Mathf.Pow(2, goldID);
			
			int goldPowerupmask = PlayerPrefs.GetInt(Scene_Manager.selectedLevel.id + "_save");
			if ((goldPowerupmask & goldID) != 0) {
				hasBeenDug = true;
			}
		}

		sprite = GetComponent<exSprite>();
		if (hasBeenDug) {
		}
	}

	private void Dig() {
		if (!hasBeenDug) {
			
			if (goldPrefab != null) {

				// Rounding a uniform value in [0,3] makes 0 and 3 half as likely as 1 and 2; 0
				// comes only from values below 0.5.
				float chance = Random.Range(0f, 3f);
				for (int n = Mathf.RoundToInt(chance); n > 0; n--) {

					Gold_Behavior gold = Instantiate(goldPrefab, 
													transform.position + 
													new Vector3(Random.Range(-20,20),
																Random.Range(-20,20),
																Random.Range(-20,20)),
													Quaternion.identity) as Gold_Behavior;

					// The integer Random.Range excludes its upper bound, so goldValue is 1 or 2.
					gold.goldValue = Mathf.RoundToInt(Random.Range(1, 3));

				}

			}


			hasBeenDug = true;
			PlayerPrefs.SetInt(Scene_Manager.selectedLevel.id + "_save", PlayerPrefs.GetInt(Scene_Manager.selectedLevel.id + "_save") | goldID);
		}

	}

}
