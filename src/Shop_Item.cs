/*
 * One row of the shop list. UpdateItem fills the icon, name, cost and status from an SGItem, and
 * the highlighted setter colors the row by highlight and sold-out state. An item is bought out
 * once quantity reaches max: the cost then reads "XX" and the descriptor reads sold out (max above
 * one) or purchased. A click plays a sound and passes the item to the owning list.
 */
using UnityEngine;

public class Shop_Item : MonoBehaviour
{
	public UISprite uiIcon;
	public UITexture uiBackground;
	public UILabel uiName;
	public UILabel uiDescriptor;
	public UILabel uiCost;
	public Transform uiCostPosition;
	
	[HideInInspector]
	public SGItem item;
	
	[HideInInspector]
	public Shop_Item_List itemList;

	/// <summary>
	/// Kept across UpdateItem, so a refreshed row keeps its highlight.
	/// </summary>
	private bool _highlighted = false;
	
	/// <summary>
	/// Channels are given in 0–255 and divided by 255. The highlighted colors are the same for
	/// purchased and unpurchased items; only the unhighlighted ones differ.
	/// </summary>
	static Color HIGHLIGHT_BG_ON_COLOR = new Color(31.0f / 255, 192.0f / 255, 204.0f / 255);
	static Color HIGHLIGHT_BG_OFF_COLOR = new Color(75.0f / 255, 63.0f / 255, 63.0f / 255);
	
	static Color HIGHLIGHT_BG_ON_PURCHASED_COLOR = new Color(31.0f / 255, 192.0f / 255, 204.0f / 255);
	static Color HIGHLIGHT_BG_OFF_PURCHASED_COLOR = new Color(51.0f / 255, 43.0f / 255, 43.0f / 255);
	
	static Color HIGHLIGHT_TEXT_ON_COLOR = Color.white;
	static Color HIGHLIGHT_TEXT_OFF_COLOR = new Color(130.0f / 255, 119.0f / 255, 98.0f / 255);
	
	static Color NEW_TEXT_COLOR = new Color(247.0f / 255, 214.0f / 255, 101.0f / 255);
	
	static Color PURCHASED_TEXT_COLOR = new Color(94.0f / 255, 79.0f / 255, 79.0f / 255);
	
	public bool highlighted 
	{
		get { return _highlighted; }
		set
		{
			_highlighted = value;
			if (_highlighted)
			{
				// The setter reads item, so item must be assigned first.
				if (item.quantity >= item.max)
				{
					uiBackground.color = HIGHLIGHT_BG_ON_PURCHASED_COLOR;
				}
				else
				{
					uiBackground.color = HIGHLIGHT_BG_ON_COLOR;
				}
				
				uiName.color = HIGHLIGHT_TEXT_ON_COLOR;
			}
			else 
			{
				if (item.quantity >= item.max)
				{
					uiBackground.color = HIGHLIGHT_BG_OFF_PURCHASED_COLOR;
				}
				else
				{
					uiBackground.color = HIGHLIGHT_BG_OFF_COLOR;
				}
				
				uiName.color = HIGHLIGHT_TEXT_OFF_COLOR;
			}
		}
	}
	
	public void Awake()
	{
		Vector3 pos = uiCostPosition.localPosition;
		
		// The cost x position follows the camera aspect. At 16:9, 1.778 × 1536 − 135 ≈ 2596.
		pos.x = Camera.main.aspect * 1536.0f - 135.0f;
		
		uiCostPosition.localPosition = pos;
	}
	
	public void UpdateItem(SGItem sg_item)
	{			
		item = sg_item;
		
		uiName.text = item.name;
		
		// The icon is changed and resized only when it differs, so the sprite is not rebuilt on
		// every refresh.
		if (uiIcon.spriteName != item.icon)
		{
			uiIcon.spriteName = item.icon;
			uiIcon.MakePixelPerfect();
		}
		
		if (item.quantity >= item.max)
		{
			uiCost.text = "XX";
			
			uiDescriptor.color = PURCHASED_TEXT_COLOR;
			
			if (item.max > 1)
			{
				uiDescriptor.text = GM.L.Get("ui_sold_out");
			}
			else
			{
				uiDescriptor.text = GM.L.Get("ui_purchased");
			}
		}
		else
		{
			uiCost.text = "$" + item.cost.ToString();

			if (item.is_new)
			{
				uiDescriptor.color = NEW_TEXT_COLOR;
				uiDescriptor.text = GM.L.Get("ui_new");
			}
			else
			{
				// A row that is neither new nor sold out shows no descriptor.
				uiDescriptor.text = string.Empty;
			}
		}
		
		// Runs the setter again so the colors follow the new sold-out state.
		highlighted = _highlighted;
	}
	
	public void OnClick()
	{
		GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
		
		itemList.SelectItem(item);
	}
}
