/*
 * On click, fades out for 1 s and then loads "main_menu". Disabling the component blocks repeat
 * clicks from starting the fade again.
 */
using UnityEngine;
using System.Collections;

public class Credits_Skip : MonoBehaviour
{
	public void OnClick()
	{
		// The check depends on enabled being set false on the first click.
		if (enabled)
		{
			StartCoroutine(GoToMenu(1f));
			enabled = false;
		}
	}
		
	private IEnumerator GoToMenu(float time = 4f)
	{
		GM.SM.FadeOut(time);
		
		yield return new WaitForSeconds(time);
		
		Application.LoadLevel("main_menu");
	}
}
