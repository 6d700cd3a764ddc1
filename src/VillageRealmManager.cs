/*
 * Registers every LightRealmMarker object in DarkTear_Behavior.LightRealmObjects and every
 * DarkRealmMarker object in DarkRealmObjects. The dark objects are deactivated, so the village
 * starts in the light realm.
 */
using UnityEngine;

public class DarkRealmMarker : MonoBehaviour {}
public class LightRealmMarker : MonoBehaviour {}

public class VillageRealmManager : MonoBehaviour
{
	public void Awake()
	{
		// Runs before any object is added to either list.
		DarkTear_Behavior.InitDarkRealm();
		
		LightRealmMarker[] lightObjects = FindObjectsOfType<LightRealmMarker>();
		for (int i = 0; i < lightObjects.Length; i++)
		{
			DarkTear_Behavior.LightRealmObjects.Add(lightObjects[i].gameObject);
		}

		DarkRealmMarker[] darkObjects = FindObjectsOfType<DarkRealmMarker>();
		for (int i = 0; i < darkObjects.Length; i++)
		{
			DarkTear_Behavior.DarkRealmObjects.Add(darkObjects[i].gameObject);
			// FindObjectsOfType skips inactive objects, so dark objects are deactivated only after
			// they are all found.
			darkObjects[i].gameObject.SetActive(false);
		}
	}
}
