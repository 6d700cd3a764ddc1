/*
 * Lets the player browse Screen.resolutions and apply one with a click. origResolutionIndex is the
 * applied entry and currentResolutionIndex is the one shown. While they differ, the label is
 * bracketed and the apply label is shown. As with languages, allowInput turns a held stick push
 * into one step. The fullscreen button calls Init after a mode change.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Script that lets the player cycle through resolutions during the Options
/// menu.
/// </summary>
public class MainMenu_Resolution_Button : MonoBehaviour 
{
    public UILabel resLabel = null;
    public UILabel applyLabel = null;
    
    ControllerSelection sel;
    
    int origResolutionIndex = 0;
    int currentResolutionIndex = 0;
    
    int numResolutions = 0;
    
    /// <summary>
    /// Cleared after each step and set again only when the stick returns to rest or the button is
    /// not selected.
    /// </summary>
    bool allowInput = true;
    
	public void Awake()
	{
		sel = GetComponent<ControllerSelection>();
		
		Init();
    }

    public IEnumerator Start()
    {
        yield return 0;

        applyLabel.gameObject.transform.localPosition = transform.localPosition + Vector3.up * 66.0f;
    }

    public void Init()
    {       // find resolution to apply on startup
        numResolutions = Screen.resolutions.Length;
        
        // Starts on the last entry when no listed resolution matches the window size.
        currentResolutionIndex = numResolutions - 1;
        
        for (int i = 0; i < numResolutions; ++i)
        {
            // Only width and height are compared. If several entries share a size, for example at
            // different refresh rates, the last match wins.
            if (Screen.width == Screen.resolutions[i].width &&
                Screen.height == Screen.resolutions[i].height)
            {
                origResolutionIndex = i;
                currentResolutionIndex = i;
            }
        }
        
        SetResolutionText();
    }
    
    public void Update()
    {
        if (ControllerSelectionManager.instance.enabled &&
            ControllerSelectionManager.instance.currentSelection == sel)
        {
            float axis = Input.GetAxisRaw("Horizontal"); 
            
            if (axis > 0.5f)
            {       // cycle right
                Right();
            }
            else if (axis < -0.5f)
            {       // cycle left
                Left();
            }
            else
            {       // allow another cycle
                allowInput = true;
            }
        }
        else
        {
            // When not selected by the controller, input stays allowed, so arrow-button clicks
            // always step.
            allowInput = true;
        }
    }
    
    public void Left()
    {   // cycle resolutions from high to low
        if (allowInput)
        {
            currentResolutionIndex--;

            if (currentResolutionIndex < 0)
            {
                // Wraps below zero; with 4 entries, index 0 becomes -1 and then 3.
                currentResolutionIndex = numResolutions - 1;     
            }
            
            SetResolutionText();
        
            allowInput = false;
            
            GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
        }
    }

    
    public void Right()
    {   // cycle resolutions from low to high    
        if (allowInput)
        {
            currentResolutionIndex++;

            // Wraps past the end; with 4 entries, 3 becomes 4 and then 0.
            currentResolutionIndex %= numResolutions;
            
            SetResolutionText();
    
            allowInput = false;

            GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
        }
    }
    
    public void OnEnable()
    {   // re-init on becoming active
        // Reopening drops an unapplied choice and reads the live screen size again.
        Init();
    }
        
    public void OnClick()
    {       // apply resoluiton when clicked        
        if (currentResolutionIndex != origResolutionIndex)
        {         
            Resolution res = Screen.resolutions[currentResolutionIndex];
            
            // Keeps the current fullscreen mode and changes only the size.
            Screen.SetResolution(res.width, res.height, Screen.fullScreen);
        
            // Marks the choice as applied, so the label loses its brackets and the apply label
            // hides.
            origResolutionIndex = currentResolutionIndex;

            SetResolutionText();

            GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
        }
        else
        {
            GM.SM.PlayEffectOnceAllowOverlap("UI_No");
        }
    }
    
    void SetResolutionText()
    {
        Resolution res = Screen.resolutions[currentResolutionIndex];
        
        if (currentResolutionIndex != origResolutionIndex)
        {
            // Brackets mark a resolution that has not been applied, for example "[1280x720]".
            resLabel.text = "[" + res.width.ToString() + "x" + res.height.ToString() + "]";

            applyLabel.gameObject.SetActive(true);
        }
        else
        {
            resLabel.text = res.width.ToString() + "x" + res.height.ToString();
            
            applyLabel.gameObject.SetActive(false);
        }
    }
}
