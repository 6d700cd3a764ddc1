/*
 * Adjusts or removes its own object at Awake from inspector flags. With joystickCheck set it only
 * destroys the object when no joysticks are connected. Otherwise, if the mask includes Android, it
 * relinks ControllerSelection neighbours, then deactivates, destroys or hides sprites and
 * colliders as flagged.
 */
using UnityEngine;

public class Platform_Init : MonoBehaviour {
	
	/// <summary>
	/// Bit values, so one mask can combine several platforms.
	/// </summary>
	[System.Flags] public enum Platforms { editor=1, PC_MAC=2, Android=4, iOS=8, WebPlayer=16 }
	public bool nguiDeactivateGO = false;
	public bool destroyGameObject = false;
	public bool deactivateSprites = false;
	public bool reconnectJoystickSelections = false;
	public bool joystickCheck = false;
	public Platforms platformMask;
	
	
	void Awake() 
	{
		if(joystickCheck)
		{
			if(Input.GetJoystickNames().Length == 0)
				Destroy(this.gameObject);
			return;
		}
		if((platformMask & Platforms.Android) != 0)
		{
			PerformInit();
		}

	}

	void PerformInit()
	{
		//Re-Pair up and down so it works on mobile or os-x controller
		if(reconnectJoystickSelections)
		{
			ControllerSelection sel = GetComponent<ControllerSelection>();
			if(sel != null)
			{
				// Points the up and down neighbours at each other, so navigation skips this
				// selection.
				if(sel.up != null && sel.down != null){
					sel.up.down = sel.down;		
					sel.down.up = sel.up;
				}
				if(sel.left != null && sel.right != null){
					sel.left.right = sel.right;
					sel.right.left = sel.left;
				}
				// If the back selection enters here, it now enters at down, else up, else nothing.
				if(sel.back != null && sel.back.inside == sel)
				{
					if(sel.down != null)
						sel.back.inside = sel.down;
					else if(sel.up != null)
						sel.back.inside = sel.up;
					else
						sel.back.inside = null;
				}
				
			}
		}
		if(nguiDeactivateGO)
			NGUITools.SetActive(gameObject, false);
		if(destroyGameObject)
			Destroy (gameObject);
		if(deactivateSprites)
			DeactivateSprites();
	}
	
	void DeactivateSprites( )
	{
		UISprite[] sprites = GetComponentsInChildren<UISprite>();
		foreach(UISprite s in sprites)
			s.enabled = false;
		Collider[] coll = GetComponentsInChildren<Collider>();
		foreach(Collider c in coll)
			c.enabled = false;
	}
	
}
