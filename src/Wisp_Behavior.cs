/*
 * Collects a wisp once per level. Start removes the wisp if the selected level's one-time mask
 * already has the GM.WISP_OBJ bit set. The first Player contact gives one "wisp" item, sets that
 * bit, spawns the collect effect, plays the pickup sound, shows the collected dialog and destroys
 * the wisp.
 */
using UnityEngine;

public class Wisp_Behavior : MonoBehaviour
{
	public GameObject wispCollectPrefab;
	public string dialogName = "collected_wisp";
	
	private SGLevel levelData;
	private bool collected;
	private AudioClip wispPickup;
	private Dialog collectedDialog;
	
	public void Awake()
	{
		wispPickup = Resources.Load("Effects/Wisp_Pickup") as AudioClip;
	}
	
	public void Start ()
	{
		levelData = Scene_Manager.selectedLevel;
		
		// The bit persists on the level data, so a collected wisp does not reappear when the level
		// is entered again.
		if ((levelData.oneTimeObjectsMask & GM.WISP_OBJ) != 0)
		{
			Destroy(gameObject);
		}
		else
		{
			collectedDialog = new Dialog(dialogName);
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player"))
			return;

		// The flag stops a second trigger in the same frame from giving the item twice before
		// Destroy takes effect.
		if (!collected)
		{
			collected = true;
			GM.SG.GiveRemoveItem("wisp", 1);
			CollectWisp();
		}
	}
	
	private void CollectWisp()
	{
		levelData.oneTimeObjectsMask |= GM.WISP_OBJ;
		
		Instantiate(wispCollectPrefab, transform.position, Quaternion.identity);
		
		GM.SM.PlayEffectOnce(wispPickup, false, true, 1f);
		
		DialogPanel.instance.Show(collectedDialog, true);
		
		Destroy(gameObject);
	}
}
