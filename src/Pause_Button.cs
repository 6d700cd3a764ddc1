using UnityEngine;

public class Pause_Button : MonoBehaviour {

    // Static defaults
    public static Bounds screenBounds = new Bounds(Vector3.zero, Vector3.zero);

    // Static members
    public static bool pauseAllowed = false;

	// Public members
	public GameObject PausePanel;
    public GameObject ActionButtonPanel;
    public GameObject TopUIPanel;
	public GameObject TopLeftUIPanel;
    public GameObject TopRightUIPanel;
    public GameObject CloseButtonPanel;
    
    // Private members
    private bool levelUI;

    public void Awake()
    {
        levelUI = Application.loadedLevelName == "level";
    }

    public void Start()
    {
        NGUITools.SetActive(PausePanel, false);

        // Define screenBounds
        screenBounds.center = transform.root.GetChild(0).camera.WorldToScreenPoint(transform.collider.bounds.center);
        Vector3 size = (transform.collider as BoxCollider).size;
        size.z = float.PositiveInfinity;
        screenBounds.size = size * 0.833f;
    }

    public void Update()
    {
        // Controller button for pause. A frame that began paused has no delta time: then Play_Button
        // reads Menu, so one press does not resume and pause again
        if (Input.GetButtonDown("Menu") && Time.deltaTime > 0f)
        {
            TogglePause();
        }
    }
	
	public void OnClick () {
		TogglePause();
	}
    
    public void OnApplicationPause(bool pauseStatus) {
        // Pauses when the app goes to the background, and only if the game is not already paused.
        if (pauseStatus && !GM.paused) TogglePause();
    }

    public void TogglePause()
    {
        // Do nothing if pause is not allowed
        if (!pauseAllowed)
        {
            if (Character_Selector.instance != null) Character_Selector.instance.pauseButtonPressed(this);
            return;
        }

        // Play pause sound
        GM.SM.PlayEffectOnceAllowOverlap("Pause", false, 1.0f);

		if (!GM.paused)
		{
			// Pause
			GM.paused = true;
			Character_Selector.selectAllowed = false;
			// A time scale of 0 stops Time.deltaTime-based gameplay, and the timer also checks
			// GM.paused.
			Time.timeScale = 0.0f;

            // Disable in game UI
            NGUITools.SetActive(ActionButtonPanel, false);
            NGUITools.SetActive(TopLeftUIPanel, false);
			// The top and top-right panels are only toggled in the "level" scene.
			if (levelUI)
			{
                NGUITools.SetActive(TopUIPanel, false);
                NGUITools.SetActive(TopRightUIPanel, false);
			}
			
			// Show pause menu UI
			NGUITools.SetActive(PausePanel, true);
            NGUITools.SetActive(CloseButtonPanel, true);
            ControllerSelectionManager.instance.enabled = true;
		}
		else
		{
			// Unpause
			GM.paused = false;
			Character_Selector.selectAllowed = true;
			Time.timeScale = 1.0f;
            ControllerSelectionManager.instance.enabled = false;

			// Hide pause menu UI
            NGUITools.SetActive(PausePanel, false);
            NGUITools.SetActive(CloseButtonPanel, false);

            // Show in game UI
            NGUITools.SetActive(ActionButtonPanel, true);
            NGUITools.SetActive(TopLeftUIPanel, true);
			if (levelUI)
			{
                NGUITools.SetActive(TopUIPanel, true);
                NGUITools.SetActive(TopRightUIPanel, true);
			}
		}
	}
}
