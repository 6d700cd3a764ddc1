/*
 * Fades a sprite's alpha in over one second when it starts, and when StartFadeOut is called, fades
 * it out over the given time and then destroys the GameObject.
 */
using UnityEngine;

public class AOE_Ground_Animation : MonoBehaviour {

	private exSprite mySprite;
	
	public float fadeValue = 1;
	private float currentTime;
	private float timeItTakesToFade = 1;
	private bool isFadingIn = false;
	private bool isFadingOut = false;
	
	// Use this for initialization
	void Start () {
		mySprite = GetComponent<exSprite>();
		StartFadeIn(1);
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isFadingIn)
		{
			currentTime += Time.deltaTime;
			if(currentTime <= timeItTakesToFade)
			{
				// For example, with a 1 second fade, 0.25 seconds in gives alpha 0.25.
				fadeValue = currentTime / timeItTakesToFade;
				mySprite.color = new Color(1,1,1,Mathf.Clamp(fadeValue, 0, 1));
			}
			else
			{
				isFadingIn = false;
			}
		}
		else if(isFadingOut)
		{
			currentTime += Time.deltaTime;
			if(currentTime <= timeItTakesToFade)
			{
				// For example, with the 4 second fade-out used by AOE_Behavior, 1 second in gives
				// alpha 0.75.
				fadeValue = 1 - (currentTime / timeItTakesToFade);
				mySprite.color = new Color(1,1,1,Mathf.Clamp(fadeValue, 0, 1));
			}
			else
			{
				isFadingOut = false;
				Destroy(this.gameObject);
			}
		}
	}
	
	public void StartFadeIn(float howLong)
	{
		// Both start methods reset the shared timer; Update checks fading in before fading out.
		currentTime = 0;
		timeItTakesToFade = howLong;
		isFadingIn = true;
	}
	
	public void StartFadeOut(float howLong)
	{
		currentTime = 0;
		timeItTakesToFade = howLong;
		isFadingOut = true;
	}
}
