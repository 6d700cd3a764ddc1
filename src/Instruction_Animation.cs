/*
 * Counts duration down each frame, then ends the action and destroys its own object.
 */
using UnityEngine;

public class Instruction_Animation : MonoBehaviour {
	
	public float duration;
	public string anim;
	public Animate_Character animScript;
	private float timeLeft;
	
	public void Start () {
		timeLeft = duration;
	}
	
	public void Update ()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0)
		{
			// An empty anim means no follow-up animation, so zero movement is sent instead.
			if(anim != string.Empty)
			{
				animScript.PlayAnimation(anim);
			}
			else
			{
				animScript.AnimateCharacter(0,0,false);
			}
			Destroy (gameObject);
		}
	}
	
}
