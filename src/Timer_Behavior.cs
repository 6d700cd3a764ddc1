using UnityEngine;

public class Timer_Behavior : MonoBehaviour {

    private static bool timerStopped;
	public float timer;
    private UILabel timerLabel;

    // Display time
    private string displayText = string.Empty;
	
	void Start ()
	{
        timerLabel = GetComponent<UILabel>();
        // Static, and stopped on every Start, so a speed run times only after StartTimer has been
        // called.
        timerStopped = true;
	}
	
	void Update ()
	{
        // Safeguard against weird stuff
        if (timerStopped || GM.paused) return;

        // Count time
        timer += Time.deltaTime;
		
		// Seconds format a bit more complicated
		string minutes = ((int)(timer / 60)).ToString();
		string seconds = (timer).ToString();
		// Pads seconds below 10 with a leading 0, so 125.4 gives "2:05". Exactly 10 seconds also
		// gets padded and shows "010".
		if (timer - int.Parse(minutes) * 60 > 10)
		{
			seconds = ((int)(timer - int.Parse(minutes) * 60)).ToString();
		}
		else
		{
			seconds = "0" + ((int)(timer - int.Parse(minutes) * 60)).ToString();
		}
		
        // Set label text to current time passed
		displayText = minutes + ":" + seconds;
		timerLabel.text = displayText;
	}

    // Ends the timer
    public void StopTimer()
    {
        timerStopped = true;
        // Reports whole seconds, truncated.
        Challenge_Manager.instance.BestTime((int)timer);
    }

    // Begins the timer (for speedrun challenge)
    public static void StartTimer()
    {
        timerStopped = false;
    }
}
