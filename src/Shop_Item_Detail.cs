/*
 * Detail panel for the selected shop item, moved up and down by a UITweener. Show tweens up with
 * the item when none is shown. If an item is already shown, it stores the new one, marks
 * switchingItems and tweens down; TweenEnd then fills in the new item and tweens up. Ready is
 * false while the tween is enabled or a swap is pending, so Buy clicks are ignored.
 */
using UnityEngine;

public class Shop_Item_Detail : MonoBehaviour
{
	public const float SHAKE_AMOUNT = 25.0f;
	public const float SHAKE_TIME = 0.25f;
	
	public UISprite uiNameBar;
	public UISprite uiFrame;
	public UILabel uiName;
	public UILabel uiDescription;
	public UILabel uiCost;
	public UIButton uiBuyButton;
	public UILabel uiPurchasedLabel;
    
	public Shop_Item_List itemList;
	
	UITweener tween;
	
	SGItem currentItem;
	
    bool switchingItems = false;
	
	public bool Ready
	{
		get 
		{ 
			// The tween stays enabled until TweenEnd turns it off, so Ready covers the whole
			// animation.
			return !tween.enabled && !switchingItems; 
		}
	}
	
	public bool Hidden
	{
		get
		{
			// Hide clears currentItem, so Hidden is true from the moment hiding starts.
			return (currentItem == null);
		}
	}
	
	public void Awake()
	{
		tween = GetComponent<UITweener>();
			
		// Disabled at start, so Ready is true until the first Show.
		tween.enabled = false;
	}
	
	public void Buy()
	{
		// Checks the stock again, so a sold-out item is never passed to BuyItem.
		if (currentItem.quantity < currentItem.max)
		{
			itemList.BuyItem(currentItem);
		}
	}
		
	public void Show(SGItem item)
	{			
		if (currentItem == null)
		{
			currentItem = item;

			UpdateItemDetails();

            switchingItems = false;

			TweenUp();
		}
		else
		{									
			// tween down then up to new item
			
            currentItem = item;

            // The new item is stored now but shown only when TweenEnd sees this flag, after the
            // panel has moved down.
            switchingItems = true;
			
			TweenDown();
		}
	}
	
	void UpdateItemDetails()
	{			
		uiName.text = currentItem.name;
		uiDescription.text = currentItem.description;
		uiCost.text = "$" + currentItem.cost.ToString();
		
		// The buy button is enabled and visible only while quantity is below max.
		uiBuyButton.isEnabled = currentItem.quantity < currentItem.max;
		uiBuyButton.gameObject.SetActive(currentItem.quantity < currentItem.max);
		
		// The purchased label shows exactly when the buy button is hidden.
		uiPurchasedLabel.gameObject.SetActive(!uiBuyButton.gameObject.activeSelf);
	}
	
	public void Hide()
	{
		if (currentItem != null)
		{
            currentItem = null;

            // With no swap pending, TweenEnd only stops the tween and the panel stays down.
            switchingItems = false;
			
			TweenDown();
		}
	}
	
	public void Shake()
	{
		// Shakes 25 units on the local x axis for a quarter second.
		iTween.ShakePosition(gameObject, iTween.Hash("x", SHAKE_AMOUNT, "time", SHAKE_TIME, "isLocal", true));
	}
	
	void TweenUp()
	{		
		tween.enabled = true;
		
		// Plays forward: a tween left in reverse is toggled, and one already forward is reset.
		if (tween.direction == AnimationOrTween.Direction.Reverse)
		{
			tween.Toggle();
		}
		else 
		{
			tween.Reset();
		}
	}
	
	void TweenDown()
	{							
		tween.enabled = true;
		
		// Plays in reverse: a tween left forward is toggled, and one already reversed is reset.
		if (tween.direction == AnimationOrTween.Direction.Forward)
		{
			tween.Toggle();
		}
		else 
		{
			tween.Reset();			
		}
	}

	public void TweenEnd()
	{
		if (switchingItems)
		{	
			// The swap completes at the bottom of the motion: the new details are filled in, the
			// flag is cleared, and the panel tweens back up.
			UpdateItemDetails();

			switchingItems = false;

			TweenUp();
		}
		else
		{
			// Turning the tween off here is what makes Ready true again.
			tween.enabled = false;
		}
	}
}
