using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Works off the init of everything else. Make sure the script that controlls the design is init'd first.
public class AutoLayout : MonoBehaviour {
	
	public GameObject frame;
	public GameObject[] items;
	public float padding = 25;
	
	public IEnumerator Start()
    {
		// Waits one frame so the items have been sized by their own Start before they are
		// measured.
		yield return 0; //buttons have to start first.
		
		float totalOffset = 0;
		Vector3 pos = Vector3.zero;
		Vector3 offset = Vector3.zero;
		List<Vector3> buttonPositions = new List<Vector3>();
		// Counts the empty pairs since the last present one, so spacing is measured from the last
		// present item. For example, with one empty pair in between, i-2*skip reaches back 4
		// entries.
		int skip = 1;
		// items holds pairs, with the element at i+1 placed 5 units below the element at i. Items
		// are stacked downward by half their heights plus padding.
		for(int i = 0; i < items.Length; i+=2)
		{
			if(items[i] != null)
			{
				// The first present item stays where it is and anchors the stack.
				if(buttonPositions.Count == 0)
					pos = items[i].transform.localPosition;
				else
				{
					offset.y = 0;
					offset.y -= items[i-2*skip].transform.localScale.y/2;
					offset.y -= padding;
					offset.y -= items[i].transform.localScale.y/2;
					
					pos += offset;
					totalOffset -= offset.y;
					items[i].transform.localPosition = pos;
				}
				
				items[i+1].transform.localPosition = pos + Vector3.down*5;
				buttonPositions.Add(pos);
				skip = 1;
			}
			else
				skip++;
		}
		
		pos = Vector3.zero;
		for(int i = 0; i < buttonPositions.Count; i ++)
		{
			pos += buttonPositions[i];
		}
		// Centres the stack on the average of the row positions, offset by the frame's y. With no
		// items this divides by zero.
		pos /= buttonPositions.Count;
		pos.x = pos.z = 0;
		pos.y -= frame.transform.localPosition.y;
		
		for(int i = 0; i < items.Length; i++)
		{
			if(items[i] != null)
				items[i].transform.localPosition -= pos;
		}
	}
}
