/*
 * Adds a falling-leaves particle system to a wall placed over dirt, and emits leaves while the
 * selected character is moving through the Tunnel layer inside the wall's trigger. Start creates
 * the leaves as a child, positioned by whether the wall is an end piece or a repeater, and caches
 * the Tunnel layer.
 */
using UnityEngine;

public class Wall_Behavior : MonoBehaviour 
{
	[HideInInspector]
	public bool overDirt;
	public GameObject leavesPrefab;
	
	private ParticleSystem leaves;
	
	private int tunnelLayer;
	
	private static Vector3 endLeavesOffset = new Vector3(0, 28, -70);
	/// <summary>
	/// Local offsets for the leaves: end pieces sit 8 units lower than repeaters, and both are 70
	/// units toward the camera in z.
	/// </summary>
	private static Vector3 repeaterLeavesOffset = new Vector3(0, 36, -70);
	
    public void Start()
    {
        if (overDirt)
        {
			GameObject newLeaves = (GameObject)Instantiate(leavesPrefab, Vector3.zero, Quaternion.identity);
			newLeaves.name = leavesPrefab.name;
			// Parenting is done before the local position is set, so the offsets below are
			// relative to the wall.
			newLeaves.transform.parent = transform;
			
			if (name.EndsWith("end"))
			{
				newLeaves.transform.localPosition = endLeavesOffset;
			}
			else
			{
				newLeaves.transform.localPosition = repeaterLeavesOffset;
			}
            leaves = newLeaves.GetComponent<ParticleSystem>();

            // Set only when overDirt is true, but OnTriggerStay tests overDirt first, so the layer
            // is never read while unset.
            tunnelLayer = LayerMask.NameToLayer("Tunnel");
        }
    }
	
	public void OnTriggerStay(Collider other)
	{
		if (overDirt && (Character_Selector.selectedCharacter.gameObject.layer == tunnelLayer) && Character_Selector.selectedCharacter.state == Player_Movement.STATE_MOVING)
		{
			// Emits one particle for each physics step that the condition holds, so more leaves
			// appear the longer the character moves through.
			leaves.Emit(1);
		}
	}
}
