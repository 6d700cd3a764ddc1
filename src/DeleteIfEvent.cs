/*
 * Destroys its object in Awake when the event has been triggered, or, with deleteBeforeEvent set,
 * when it has not.
 */
using UnityEngine;

public class DeleteIfEvent : MonoBehaviour
{
	public string eventID;
	public bool deleteBeforeEvent = false;
	
	public void Awake ()
	{
		if ((deleteBeforeEvent) ^ (GM.SG.CheckEventTriggered(eventID)))
		{
			Destroy(gameObject);
		}
	}
}
