/*
 * Keeps one Poe encounter per level. Awake reads the digit at the end of the selected level's id
 * and removes the object if that level's encounter is already over, which is when the next
 * encounter's dialog event has fired or, for level 4, once Dirk is rescued. Otherwise it trims the
 * child Dialog_Bubble's dialog names to those for this level's encounter.
 */
using UnityEngine;
using System.Collections.Generic;

public class Poe_Filter_Dialogs : MonoBehaviour
{
	private static Dictionary<string, int> ec;
	
	Dialog_Bubble dialogBubble;
	
	public void Awake()
	{
		dialogBubble = GetComponentInChildren<Dialog_Bubble>();
		
		string levelId = Scene_Manager.selectedLevel.id;
		// Only the last character is used, so an id ending in "3" gives "3", and the switch and
		// prefix below both work on that single character.
		string levelNum = levelId.Substring(levelId.Length - 1);
		
		switch (levelNum)
		{
			case "1":
				if (GM.SG.CheckEventTriggered("dialog_poeEncounter2"))
				{
					Destroy(gameObject);
                    return;
                }
				break;
			case "2":
				if (GM.SG.CheckEventTriggered("dialog_poeEncounter3"))
				{
					Destroy(gameObject);
                    return;
                }
				break;
			case "3":
				if (GM.SG.CheckEventTriggered("dialog_poeEncounter4"))
				{
					Destroy(gameObject);
                    return;
                }
                break;
		}
		
		if ((levelNum == "4") && GM.SG.CheckEventTriggered("dirkRescued"))
		{
            //Needs one extra check because it makes no sense that Poe appears after the fight
			Destroy(gameObject);
            return;
        }
		
		//Filter the keys from the dialogBubble to only the appropriate poe encounter
		string[] keys = dialogBubble.dialogNames;
		List<string> validKeys = new List<string>();
		
		for (int i = 0; i < keys.Length; i++)
		{
			// For example, levelNum "2" keeps every name that begins with "poeEncounter2".
			if (keys[i].StartsWith("poeEncounter" + levelNum))
			{
				validKeys.Add(keys[i]);
			}
		}
		
		dialogBubble.dialogNames = validKeys.ToArray();
	}
}
