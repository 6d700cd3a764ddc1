/*
 * Drives a modal dialog box that pauses play while a Dialog's lines are shown. Show freezes the
 * game, blocks pausing and character selection, loads the first line and plays the panel's tween
 * in. Update reveals the line's text one character at a time, and a held click or "Action" button
 * either speeds typing up or moves to the next line. NextLine runs sound and animation lines
 * inline and stops at the next text line. When the lines run out, it applies the dialog's event
 * and reward lines and hides the panel. TweenEnd then starts typing after showing, or runs
 * DialogComplete after hiding, which restores the paused state and reads currentDialog before
 * clearing it.
 */
using UnityEngine;
using BelvaTroPackage.localization;

public class DialogPanel : MonoBehaviour
{
	/// <summary>
	/// Audio channel holding the typing loop; every start, stop and fade of that loop targets this
	/// same channel.
	/// </summary>
	const int EFFECTS_CHANNEL = 6;
	
	//Refs
	public UISprite dialogPortrait;
	public UISprite dialogExpression;
	public UILabel dialogCharacterName;
	public UILabel dialogText;
	public UIPanel actionButtonPanel;
	
	/// <summary>
	/// Assigned in Show and cleared at the end of DialogComplete, after OnComplete has read it.
	/// </summary>
	Dialog currentDialog;
	UITweener tween;
	AudioClip typingSnd;
	
	/// <summary>
	/// End of the visible prefix of currentText; NextLine sets it to -1 so the first NextChar shows
	/// no characters yet.
	/// </summary>
	int currentChar;
	string currentText = string.Empty;
	[HideInInspector]
	public bool hidden;
	bool typing;
	
	public static DialogPanel instance;
	
	/// <summary>
	/// Input cooldown in seconds; clicks only act once it has counted down to zero or below.
	/// </summary>
	float delayTimer;
	float typeTimer;
	/// <summary>
	/// Seconds per character; the value TYPE_TIME_INSTANT doubles as a flag that Show checks.
	/// </summary>
	float typeTime = TYPE_TIME_NORMAL;
	
	/// <summary>
	/// With zero per character, typeTimer never rises above zero, so the loop in Update reveals the
	/// whole line in one frame.
	/// </summary>
	static float TYPE_TIME_INSTANT = 0;
	static float TYPE_TIME_FAST = 0.001f;
	static float TYPE_TIME_NORMAL = 0.02f;
	
	void Awake ()
	{
		instance = this;
		typing = false;
		hidden = true;
		delayTimer = 0;
		typeTimer = typeTime;
		// Needs a UITweener on the same GameObject; it stays disabled until Show or Hide plays it.
		tween = GetComponent<UITweener>();
		tween.enabled = false;
		
		typingSnd = Resources.Load<AudioClip>("Effects/Text_Scroll_LP");
	}
	
	void Update()
	{
		//Step the delay timer
		if(delayTimer > 0)
		{
			delayTimer -= Time.deltaTime;
		}
		
		//Typing
		if(typing)
		{
			if(typeTimer > 0)
			{
				typeTimer -= Time.deltaTime;
			}
			else
			{
				// Catch-up loop. For example, with typeTime 0.02 and typeTimer at -0.04 after a
				// long frame, it reveals three characters and leaves typeTimer at 0.02.
				while(typing && typeTimer <= 0)
				{
					NextChar();
					typeTimer += typeTime;
				}
				if(!typing)
				{
					// Short pause after a line finishes so a button still held does not skip
					// straight to the next line.
					delayTimer = 0.2f;
				}
			}
		}
		
		//Skip line
		if(!hidden)
		{
			// GetMouseButton reports a held button, not a press, so the 0.2 s delayTimer throttles
			// repeats while it is held.
			if(Input.GetMouseButton(0) || Input.GetButton("Action"))
			{
				if(delayTimer <= 0 && !tween.enabled)
				{
					if(typing)
					{
						// Speeds up the rest of the line instead of completing it; the next text
						// line sets typeTime again.
						typeTime = TYPE_TIME_FAST;
						delayTimer = 0.2f;
					}
					else
					{
						NextLine();
						delayTimer = 0.2f;
					}
				}
			}
		}
	}
	
	public void Show(Dialog dlg, bool force = false)
	{
		// force lets a new dialog replace one already on screen, or one still tweening.
		if((hidden && !tween.enabled) || force)
		{
			hidden = false;
			currentDialog = dlg;
			
			if(Character_Selector.selectedCharacter != null)
			{
				Character_Selector.selectedCharacter.DeactivateCharacter();
			}
			
			GM.paused = true;
			Pause_Button.pauseAllowed = false;
			Character_Selector.selectAllowed = false;
			
			currentDialog.Reset();
			NextLine();
			// NextLine has just set typing for a text line; it is cleared so characters wait until
			// TweenEnd turns typing back on.
			typing = false;
			GM.SM.StopEffectLoop(EFFECTS_CHANNEL);
			tween.enabled = true;
			tween.Play(true);
			tween.Reset();
			
			// typeTime was just set by NextLine from the first text line; an instant line jumps
			// the tween to its end and calls TweenEnd directly.
			if(typeTime == TYPE_TIME_INSTANT)
			{
				tween.Sample(1f, true);
				TweenEnd();
				delayTimer = 0;
			}
			else
			{
				delayTimer = 0.5f;
			}
		}
	}
	
	void NextLine()
	{
		// Fields are positional: [0] is the kind. For "L" lines, [1] is the portrait, [2] the
		// expression, [3] the name, [5] the text, and a non-empty [4] makes the line instant.
		string[] line = currentDialog.NextLine();
		if(line != null)
		{
			if(line[0] == "L") //Line message
			{
				currentText = line[5];
				typing = true;
				currentChar = -1;
				
				GM.SM.PlayEffectLoop(typingSnd, EFFECTS_CHANNEL);
				
				if(line[4] != string.Empty)
				{
					typeTime = TYPE_TIME_INSTANT;
				}
				else
				{
					typeTime = TYPE_TIME_NORMAL;
				}
				typeTimer = 0;
				
				SetLine(line[1], line[2], line[3], string.Empty);
			}
			else if(line[0] == "S") //Sound fx message
			{
				// For "S" lines, [1] keys into audioClips. [2] selects crossfade or uncrossfade,
				// or otherwise becomes a bool through a case-insensitive "true" test.
				if(line[2].ToLower() == "crossfade")
				{
					GM.SM.PlayMusicAlt(currentDialog.audioClips[line[1]]);
					GM.SM.CrossfadeMusic(1, 1);
				}
				else if(line[2].ToLower() == "uncrossfade")
				{
					GM.SM.CrossfadeMusic(2, 1);
				}
				else
				{
					GM.SM.PlayEffectOnce(currentDialog.audioClips[line[1]], line[2].ToLower() == "true", true, 1);
				}
				// Non-text lines recurse, so a run of them is handled in one call until a text
				// line or the end of the dialog.
				NextLine();
				
			}
			else if(line[0] == "A") //Animation message
			{
				GameObject go = GameObject.Find(line[1]);
				if(go != null)
				{
					go.GetComponentInChildren<Animate_Character>().PlayAnimation(line[2]);
				}
				else
				{
					Debug.Log("ERROR - Could not find object with name: " + line[1]);
				}
				
				NextLine();
			}
			else if(line[0] == "UA") //Unity (legacy) animation message
			{
				GameObject go = GameObject.Find(line[1]);
				if(go != null)
				{
					go.GetComponent<Animation>().Play();
				}
				else
				{
					Debug.Log("ERROR - Could not find object with name: " + line[1]);
				}
				
				NextLine();
			}
			else if(line[0] == "E" || line[0] == "R")
			{
				NextLine();
			}
		}
		else
		{
			// Scans every line from index 0, not just those played. Reward amounts go through
			// int.Parse, which throws on non-numeric text. "gold" is added to Gold, and any other
			// name goes to GiveRemoveItem.
			for(int i = 0; i < currentDialog.numLines; i++)
			{
				line = currentDialog.lines[i];
				if(line[0] == "E")
				{
					GM.SG.TriggerEvent(line[1]);
				}
				else if(line[0] == "R")
				{
					int amount = int.Parse(line[2]);
					if(line[1] == "gold")
					{
						GM.SG.Gold += amount;
					}
					else
					{
						GM.SG.GiveRemoveItem(line[1], amount);
					}
				}
			}
			// This event fires after all the per-line events.
			GM.SG.TriggerEvent("dialog_"+currentDialog.id);
			Hide();
		}
	}
	
	void NextChar()
	{
		currentChar++;
		// NGUI color tags count as zero characters. A "]" two places after "[" marks a
		// three-character tag such as "[-]"; otherwise the tag is assumed to be eight characters
		// long.
		if(currentChar < currentText.Length && currentText[currentChar] == '[') // Colors count as zero characters
		{
			if(currentText[currentChar+2] == ']') // No alpha specified
			{
				currentChar += 3;
			}
			else
			{
				currentChar += 8;
			}
		}
		
		// Runs up to and including Length, so the full text is shown once; the next tick then ends
		// typing.
		if(currentChar <= currentText.Length)
		{
            if (Localization.isArabic)
            {
                SetText(currentText.Substring(0, currentChar));
            }
            else
            {
                // Outside Arabic, the label holds the whole line at every step. The untyped
                // remainder has its color tags removed by the regex and follows the [252020] tag.
                SetText(currentText.Substring(0, currentChar)+"[252020]"+System.Text.RegularExpressions.Regex.Replace(currentText.Substring(currentChar), @"\[[0-9a-fA-F\-]+\]", string.Empty));
            }
		}
		else
		{
			typing = false;
			GM.SM.FadeOutEffectLoop(0.2f, EFFECTS_CHANNEL);
		}
	}
	
	void SetLine(string portrait, string expression, string name, string text)
	{
		dialogPortrait.spriteName = portrait;
        // Resizes the sprite to its source size, which is needed because each line may use a
        // different sprite.
        dialogPortrait.MakePixelPerfect();
		if(expression != string.Empty)
		{
			dialogExpression.enabled = true;
			dialogExpression.spriteName = expression;
            dialogExpression.MakePixelPerfect();
		}
		else
		{
			dialogExpression.enabled = false;
		}
		if(name != string.Empty)
		{
			dialogCharacterName.text = name.ToUpper()+":";
		}
		else
		{
			dialogCharacterName.text = string.Empty;
		}
		dialogText.text = text;
	}
	
	void SetText(string text)
	{
		dialogText.text = text;
	}
	
	public void Hide(bool instant = false)
	{
		// Hiding twice does nothing. An instant hide snaps the tween and completes at once;
		// otherwise the tween plays backward and TweenEnd later finds hidden set.
		if(!hidden)
		{
			hidden = true;
			currentDialog.Reset();
			tween.Play(false);
			tween.Reset();
			if(instant)
			{
				tween.Sample(1f, true);
				tween.enabled = false;
				DialogComplete();
			}
			else
			{
				tween.enabled = true;
			}
		}
	}
	
	public void TweenEnd()
	{
		// Handles the end of both the show and hide tweens; hidden tells them apart.
		tween.enabled = false;
		if(hidden)
		{
			DialogComplete();
		}
		else
		{
			typing = true;
			GM.SM.PlayEffectLoop(typingSnd, EFFECTS_CHANNEL);
		}
	}
	
	void DialogComplete()
	{
		if(Character_Selector.selectedCharacter != null)
		{
			Character_Selector.selectedCharacter.ActivateCharacter(true);
		}
		GM.paused = false;
		Pause_Button.pauseAllowed = true;
		Character_Selector.selectAllowed = true;
		// Must run before currentDialog is cleared, since OnComplete reads it.
		OnComplete();
		currentDialog = null;
	}
	
	void OnComplete()
	{
		if(currentDialog.onComplete != string.Empty)
		{
			// Only "win" is handled. It reports the achievement on "poe_encounter" levels and
			// sends EndLevel to any Cake_Count in the scene.
			if(currentDialog.onComplete == "win")
			{
				if(Scene_Manager.selectedLevel.id.StartsWith("poe_encounter"))
				{
					Achievements.PoeQuestCompleted();
				}
				
				Cake_Count cakeCounter = FindObjectOfType(typeof(Cake_Count)) as Cake_Count;
				if(cakeCounter != null)
				{
					cakeCounter.SendMessage("EndLevel");
				}
			}
		}
	}
	
	public void OnDestroy()
	{
		// Clears the static reference so it never points at a destroyed panel.
		instance = null;
	}
}
