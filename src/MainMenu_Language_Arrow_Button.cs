using UnityEngine;
using System.Collections;

/// <summary>
/// Script that jumps to the next language without listening for input.
/// </summary>
public class MainMenu_Language_Arrow_Button : MonoBehaviour 
{
	public MainMenu_Language_Button langButton = null;
	public bool leftArrow = true;
	
	/// <summary>
	/// Waits one frame so the language button has its final position, then lines this arrow up with
	/// it vertically.
	/// </summary>
	public IEnumerator Start()
	{
		yield return 0;
		
		Vector3 pos = transform.localPosition;
		
		pos.y = langButton.transform.localPosition.y;
		
		transform.localPosition = pos;
	}
	
	public void OnClick()
	{       // cycle language left or right depending on which arrow is clicked
		if (leftArrow)
		{
			// Goes through the language button, so its input lock and wrapping rules apply to
			// arrow clicks too.
			langButton.Left();
		}
		else
		{
			langButton.Right();
		}
	}
}
