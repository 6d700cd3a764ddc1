/*
 * On Player contact, unlocks the selected level's next levels when setNextLevels is set,
 * deactivates the character and moves to levelName. For "final", it sends EndLevelFinal to the
 * Cake_Count object instead of loading the level directly.
 */
using UnityEngine;

public class Zone_Out_Trigger : MonoBehaviour
{
	public string levelName = "gogapoe_map";
	public bool setNextLevels = true;
	
	private SGLevel levelData;
	
	public void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player"))
		{
			return;
		}
		
		if (setNextLevels)
		{
			
			levelData = Scene_Manager.selectedLevel;
			for (int i = 0; i < levelData.nextLevels.Count; i++)
			{
				// Each id in nextLevels is looked up and unlocked, for example two entries unlock
				// two levels.
				GM.SG.GetLevel(levelData.nextLevels[i]).unlocked = true;
			}
		}
		
		Character_Selector.selectedCharacter.DeactivateCharacter();
		
		SGLevel newLevel = GM.SG.GetLevel(levelName);
		if (levelName == "final")
		{
			Cake_Count cakeCounter = FindObjectOfType(typeof(Cake_Count)) as Cake_Count;
			cakeCounter.SendMessage("EndLevelFinal", newLevel);
		}
		else
		{
			GM.LoadSGLevel(newLevel);
		}
	}
}
