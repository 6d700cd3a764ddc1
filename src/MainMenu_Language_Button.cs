/*
 * Lets the player browse the language list, with arrow buttons or a controller's horizontal axis,
 * and apply the choice with a click. origLangIndex is the applied language and currentLangIndex is
 * the one shown. While they differ, the flag is tinted and the apply label is shown. allowInput
 * turns a held stick push into one step: each step clears it, and it is set again only when the
 * axis returns to rest or controller selection is off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Script that lets the player cycle through languages during the Options
/// menu.
/// </summary>
public class MainMenu_Language_Button : MonoBehaviour 
{
    public UISprite langImageLabel = null;
    public Color langImageLabelColor;
    public Color langImageLabelChangedColor;
    public UILabel applyLabel = null;
    
    /// <summary>
    /// This object's ControllerSelection. Update reads the stick only while this is the manager's
    /// current selection.
    /// </summary>
    ControllerSelection sel;
    
    /// <summary>
    /// Index of the applied language; compared with currentLangIndex to tell a pending change from
    /// the applied one.
    /// </summary>
    int origLangIndex = 0;
    int currentLangIndex = 0;
    
    int numLangs = 0;
    
    /// <summary>
    /// Cleared after each step so one push gives one step; Update sets it again.
    /// </summary>
    bool allowInput = true;
    
	public void Awake()
	{
		sel = GetComponent<ControllerSelection>();
		
		// Init runs here and again in OnEnable, so the indices are read from the live language
		// each time the panel is shown.
		Init();
    }

    public IEnumerator Start()
    {
        yield return 0;

        // After one frame, the apply label is placed 66 units above this button.
        applyLabel.gameObject.transform.localPosition = transform.localPosition + Vector3.up * 66.0f;
    }

    public void Init()
    {       // find language to apply on startup

        // When there is no language list, both indices reset to 0 and the loop is skipped.
        // SetLangText then takes its equal-index branch and never indexes the missing list.
        if (GM.L.languages != null)
        {
            numLangs = GM.L.languages.Length;
        }
        else
        {
            origLangIndex = currentLangIndex = 0;
            numLangs = 0;
        }
        
        // When no entry's name matches currentLanguage, the indices keep their earlier values.
        for (int i = 0; i < numLangs; ++i)
        {           
            if (GM.L.currentLanguage == GM.L.languages[i].name)
            {
                origLangIndex = i;
                currentLangIndex = i;
            }
        }
        
        SetLangText();
    }    
    
    public void Update()
    {            
		if (ControllerSelectionManager.instance.enabled)        
		{
            if (ControllerSelectionManager.instance.currentSelection == sel)
		    {
		        // Steps only when the stick is pushed past half its range; smaller values count as
		        // rest.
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
		}
		else
		{
			allowInput = true;
		}
    }
    
    public void Left()
    {   // cycle languages from right to left
        // The numLangs check stops stepping, and the modulo in Right, when the list is empty.
        if (allowInput && numLangs > 0)
        {
            currentLangIndex--;

            // Wraps below zero; with 3 languages, index 0 becomes -1 and then 2.
            if (currentLangIndex < 0)
            {
                currentLangIndex = numLangs - 1;     
            }
            
            SetLangText();
        
            allowInput = false;

            GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
            
            if (ControllerSelectionManager.instance.enabled)
        	{
            	ControllerSelectionManager.instance.Select(sel, false);   
			}     
        }
    }

    
    public void Right()
    {   // cycle languages from left to right
        if (allowInput && numLangs > 0)
        {
            currentLangIndex++;

            // Wraps past the end; with 3 languages, 2 becomes 3 and then 0.
            currentLangIndex %= numLangs;
            
            SetLangText();
    
            allowInput = false;

            GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
            
            if (ControllerSelectionManager.instance.enabled)
        	{
            	ControllerSelectionManager.instance.Select(sel, false);     
			}         
        }
    }
    
    public void OnEnable()
    {   // re-init on becoming active
        // Reopening the panel drops an unapplied choice, because Init resets both indices to the
        // current language.
        Init();
    }
        
    public void OnClick()
    {       // apply language when clicked
        // A click with nothing changed plays the "UI_No" sound and applies nothing.
        if (currentLangIndex != origLangIndex)
        {         
            if (GM.L.languages != null)
            {
                GM.L.currentLanguage = GM.L.languages[currentLangIndex].name;
            }
            else
            {
                GM.L.currentLanguage = GM.L.currentLanguage;
            }

            // Marks the choice as applied, so SetLangText returns to the normal color and hides
            // the apply label.
            origLangIndex = currentLangIndex;

            SetLangText();

            GM.SM.PlayEffectOnceAllowOverlap("UI_Click");
        }
        else
        {
            GM.SM.PlayEffectOnceAllowOverlap("UI_No");
        }
    }
    
    void SetLangText()
    {
        if (currentLangIndex != origLangIndex)
        {
            // The sprite name is the chosen language's name in lower case. The current-language
            // branch below uses the same rule.
            langImageLabel.spriteName = GM.L.languages[currentLangIndex].name.ToLower();

            langImageLabel.color = langImageLabelChangedColor;

            applyLabel.gameObject.SetActive(true);
        }
        else
        {
            langImageLabel.spriteName = GM.L.currentLanguage.ToLower();

            langImageLabel.color = langImageLabelColor;

            applyLabel.gameObject.SetActive(false);
        }

        langImageLabel.MakePixelPerfect();

        // Shrinks the flag to 90% of the size set just above.
        langImageLabel.transform.localScale *= 0.9f;
    }
}
