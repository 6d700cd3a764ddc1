/*
 * On Start, sets this object's sphere collider to the parent CharacterController's center with a
 * radius of 1.
 */
using UnityEngine;

public class Character_ObstructionCheck : ObstructionCheck
{
	void Start () {
		SphereCollider collider =GetComponent<SphereCollider>();
		CharacterController controller = transform.parent.GetComponent<CharacterController>();
		collider.center = controller.center;
		collider.radius = 1;
	}
}
