/*
 * Attaches a wave decoration to the water it sits on. It hides its "Wave Animated" child when that
 * water freezes and shows it again on unfreeze.
 */
using UnityEngine;

public class Wave_Behavior : MonoBehaviour 
{
	private static LayerMask waterMask;
	private Transform waveAnimation;
	
	void Awake()
	{
		waterMask = 1 << LayerMask.NameToLayer ("Water");
	}
	
	void Start()
	{
		waveAnimation = transform.FindChild("Wave Animated");
		
		// Looks for a Water-layer collider within radius 1 and parents the wave to the first one's
		// root. That lets Water_Behavior's Freeze and UnFreeze broadcasts from the root reach this
		// object.
		Collider[] overlaps = Physics.OverlapSphere(transform.position, 1f, waterMask);
		if (overlaps.Length > 0)
		{
			transform.parent = overlaps[0].transform.root;
		}
	}
			
	void Freeze()
	{
		waveAnimation.gameObject.SetActive(false);
	}
	
	void UnFreeze()
	{
		waveAnimation.gameObject.SetActive(true);
	}
}
