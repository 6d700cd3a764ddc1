/*
 * Scrolls the credits upward and returns to the main menu. The first child is tweened 19000 units
 * up over 190 s, and the tween restarts whenever it stops without a pause. Dragging the panel
 * pauses the scroll until its momentum reaches zero. Menu or Back fades out for 1 s, and scrolling
 * past 18600 fades out for 4 s; both then load "main_menu".
 */
using UnityEngine;
using System.Collections;

public class Credits_Scroll : MonoBehaviour
{
	public TweenPosition tp;
	private bool done = false;
	
	private GameObject credits;
	
	private bool paused;
	private bool scrolling;
	
	private UIDraggablePanel draggablePanel;

	void Start()
	{
		draggablePanel = GetComponent<UIDraggablePanel>();
        credits = transform.GetChild(0).gameObject;
        // About 100 units per second (19000 / 190).
        tp = TweenPosition.Begin(credits, 190, credits.transform.localPosition + Vector3.up * 19000f);
    }

	void Update()
	{
		if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Back"))
        {
            StartCoroutine(GoToMenu(1.0f));
        }
		
		// The sum of the panel and content offsets measures the scroll. The done flag lets this 4
		// s exit start only once.
		if ((transform.localPosition.y + credits.transform.localPosition.y > 18600f) && !done)
		{
			done = true;
            StartCoroutine(GoToMenu(4.0f));
		}
		
		// While the panel has momentum from a drag, the tween is paused so it does not fight the
		// drag.
		if ((draggablePanel.currentMomentum != Vector3.zero) && !paused)
		{
			scrolling = true;
			PauseScroll();
		}
		else if (paused && scrolling && draggablePanel.currentMomentum == Vector3.zero)
		{
			scrolling = false;
			ResumeScroll();
		}
		
		// Starts a fresh tween from the current position whenever the old one has finished or was
		// disabled without a pause.
		if (!tp.enabled && !paused)
		{
			tp = TweenPosition.Begin(credits, 190, credits.transform.localPosition + Vector3.up * 19000f);
		}
	}
    private IEnumerator GoToMenu(float time = 4.0f)
    {
        GM.SM.FadeOut(time);
        yield return new WaitForSeconds(time);
        Application.LoadLevel("main_menu");
    }
	public void PauseScroll()
	{
		paused = true;
		tp.enabled = false;
	}
	
	public void ResumeScroll()
	{
		tp.enabled = true;
		paused = false;
	}
}
