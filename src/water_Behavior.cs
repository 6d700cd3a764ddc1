/*
 * Switches a water or lava tile between liquid and frozen. The frozen look is ice or rock, or
 * amber when Freeze receives true. Freezing makes the collider a trigger and moves the tile to
 * layer 0. Unfreezing restores the Water layer and the solid collider, then sends SplashDie to
 * enabled players and enemies, or Splash to blocks, for each collider tracked on the tile.
 * FreezeAll and UnFreezeAll broadcast under the root object, so joined tiles change together.
 */
using UnityEngine;
using System.Collections.Generic;

public class Water_Behavior : MonoBehaviour
{
	/// <summary>
	/// Shared by all tiles; each Awake writes the same layer index.
	/// </summary>
	private static int waterLayer;
	
	public bool isFrozen;
	public bool isLava;
	
	public BoxCollider myCollider;
	public List<Collider> collidersStandingOnMe;
	private exSprite mySprite;
	/// <summary>
	/// Slots 0 and 1 hold the liquid end and repeater sprites, 2 and 3 the ice or rock sprites, and
	/// 4 and 5 the amber sprites.
	/// </summary>
	private int[] atlasIndex = new int[6];

	void Awake()
	{
		waterLayer = LayerMask.NameToLayer("Water");
		mySprite = GetComponent<exSprite>();
		collidersStandingOnMe = new List<Collider>(2);
		myCollider = gameObject.GetComponent<BoxCollider>();
	}
	void Start()
	{
		if (isLava)
		{
			atlasIndex[0] = mySprite.atlas.GetIndexByName("ground_lava_end");
			atlasIndex[1] = mySprite.atlas.GetIndexByName("ground_lava_repeater");
			atlasIndex[2] = mySprite.atlas.GetIndexByName("ground_rock_end");
			atlasIndex[3] = mySprite.atlas.GetIndexByName("ground_rock_repeater");
			// Lava tiles retag themselves as "Lava".
			tag = "Lava";
		}
		else
		{
			atlasIndex[0] = mySprite.atlas.GetIndexByName("ground_water_end");
			atlasIndex[1] = mySprite.atlas.GetIndexByName("ground_water_repeater");
			atlasIndex[2] = mySprite.atlas.GetIndexByName("ground_ice_end");
			atlasIndex[3] = mySprite.atlas.GetIndexByName("ground_ice_repeater");
		}
		atlasIndex[4] = mySprite.atlas.GetIndexByName("ground_amber_end");
		atlasIndex[5] = mySprite.atlas.GetIndexByName("ground_amber_repeater");
	}
	
	void FreezeAll(bool time)
	{
		if (!isFrozen)
		{
			// The bool is passed on unchanged: true makes every tile amber, false makes it ice or
			// rock.
			transform.root.BroadcastMessage("Freeze", time, SendMessageOptions.DontRequireReceiver);
		}
	}
	
    public void Freeze(bool time)
    {
        if (isFrozen)
            return;

        if (time)
        {
            // Names ending in "End" take the end-piece sprite; all others take the repeater.
            if (name.EndsWith("End"))
            {
                mySprite.SetSprite(mySprite.atlas, atlasIndex[4]);
            }
            else
            {
                mySprite.SetSprite(mySprite.atlas, atlasIndex[5]);
            }
        }
        else
        {
            if (name.EndsWith("End"))
            { 
                mySprite.SetSprite(mySprite.atlas, atlasIndex[2]);
            }
            else
            {
                mySprite.SetSprite(mySprite.atlas, atlasIndex[3]);
            }
        }

        // As a trigger, the frozen tile lets objects stand on it while OnTriggerEnter records them
        // for a later splash.
        myCollider.isTrigger = true;
        gameObject.layer = 0;
        isFrozen = true;
    }
	
	void UnFreezeAll()
	{
		if (isFrozen)
		{
			transform.root.BroadcastMessage("UnFreeze", SendMessageOptions.DontRequireReceiver);
		}
	}

    public void UnFreeze()
    {
        if (!isFrozen)
            return;

        if (name.EndsWith("End"))
        {
            mySprite.SetSprite(mySprite.atlas, atlasIndex[0]);
        }
        else
        {
            mySprite.SetSprite(mySprite.atlas, atlasIndex[1]);
        }

        gameObject.layer = waterLayer;
        myCollider.isTrigger = false;

        // Splashes run before isFrozen is cleared and while the tile is still tracking its
        // colliders.
        SendSplash();
        isFrozen = false;
    }
	
	void SendSplash()
	{
		for (int i = 0; i < collidersStandingOnMe.Count; i++)
		{
			if (collidersStandingOnMe[i].CompareTag("Player") || (collidersStandingOnMe[i].CompareTag("Enemy")))
			{
				// Disabled colliders are skipped, so characters that already left play get no
				// SplashDie.
				if (collidersStandingOnMe[i].enabled)
				{
					collidersStandingOnMe[i].SendMessage("SplashDie", isLava);
				}
			}
			else if (collidersStandingOnMe[i].CompareTag("Block"))
			{
				collidersStandingOnMe[i].SendMessage("Splash", isLava);
			}
		}
		
		// Clearing the list means a later unfreeze splashes only objects that entered after this
		// one.
		collidersStandingOnMe.Clear();
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") || other.CompareTag("Block") || other.CompareTag("Enemy"))
		{
			// The Contains check keeps each collider once, so it is splashed only one time.
			if (!collidersStandingOnMe.Contains(other))
				collidersStandingOnMe.Add(other);
		}
	}
	public void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player") || other.CompareTag("Block") || other.CompareTag("Enemy"))
		{
			collidersStandingOnMe.Remove(other);
		}
	}
}
