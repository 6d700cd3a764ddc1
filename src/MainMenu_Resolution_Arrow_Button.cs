using UnityEngine;
using System.Collections;

/// <summary>
/// Script that jumps to the next resolution without listening for input.
/// </summary>
public class MainMenu_Resolution_Arrow_Button : MonoBehaviour 
{
	public MainMenu_Resolution_Button resolutionButton = null;
	public bool leftArrow = true;
	
	/// <summary>
	/// Waits one frame so the resolution button has its final position, then lines this arrow up
	/// with it vertically.
	/// </summary>
	public IEnumerator Start()
	{
		yield return 0;
		
		Vector3 pos = transform.localPosition;
		
		pos.y = resolutionButton.transform.localPosition.y;
		
		transform.localPosition = pos;
	}
	
	public void OnClick()
	{       // cycle resolution left or right depending on which arrow is clicked
		if (leftArrow)
		{
			// Goes through the resolution button, so its input lock and wrapping rules apply to
			// arrow clicks too.
			resolutionButton.Left();
		}
		else
		{
			resolutionButton.Right();
		}
	}
}
