/*
 * Removes the Craigery object, Dirk's dialog bubble and this object when the Poe encounter event
 * has fired but the Dirk rescue event has not.
 */
using UnityEngine;

public class Village_Hide_Dirk : MonoBehaviour {
	
	public GameObject craigery;
	public GameObject dirkDialogBubble;
	
	public void Start () {
		if(GM.SG.CheckEventTriggered("dialog_poeEncounter4") && !GM.SG.CheckEventTriggered("dirkRescued")) {
			Destroy(craigery);
			Destroy(dirkDialogBubble);
			Destroy(this.gameObject);
			return;
		}
	}
}
