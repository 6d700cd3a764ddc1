/*
 * Passes a buy click to the detail panel only when it is Ready, that is, with no tween running and
 * no item swap pending.
 */
using UnityEngine;

public class Shop_Item_Buy_Button : MonoBehaviour
{
	public Shop_Item_Detail itemDetails;	
	
	void OnClick()
	{
		if (itemDetails.Ready)
		{
			itemDetails.Buy();
		}
	}
}
