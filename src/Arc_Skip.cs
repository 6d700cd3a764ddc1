/*
 * On click, loads the "deadlands_intro_p2" level from GM.SG through GM.LoadSGLevel.
 */
using UnityEngine;

public class Arc_Skip : MonoBehaviour
{
	private void OnClick()
	{
		SGLevel intro_p2 = GM.SG.GetLevel("deadlands_intro_p2");
		GM.LoadSGLevel(intro_p2);
	}
}
