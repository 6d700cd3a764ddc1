/*
 * Plays the exSpriteAnimation clip "LavaBubble" once delay seconds have passed after Start.
 */
using UnityEngine;
using ex2D;
public class Random_Animation_EXFrame : MonoBehaviour {
	
	private exSpriteAnimation spriteAnimation;
	public float delay;

	// Use this for initialization
	void Start () {
		spriteAnimation = this.GetComponent<exSpriteAnimation>();
		
		Invoke("PlayAnim", delay);
	}
	
	private void PlayAnim() {
		spriteAnimation.Play("LavaBubble");
	}
}
