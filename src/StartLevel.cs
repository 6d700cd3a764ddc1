/*
 * Calls StartLevel on Scene_Manager once, then destroys its own GameObject.
 */
using UnityEngine;

public class StartLevel : MonoBehaviour {
	void Start () {
        Scene_Manager.instance.StartLevel();

	    Destroy(this.gameObject);
	}
}
