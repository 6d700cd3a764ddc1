/*
 * Types a UILabel's authored text one line at a time. Each line of the text is a key looked up
 * through GM.L.Get. After startDelay, each line is revealed at typeTime per character, then held
 * for afterLineDelay and faded out over fadeTime before the next line starts. When the lines run
 * out, it sends DoneTyping.
 */
using UnityEngine;
using BelvaTroPackage.localization;

public class TextTyper : MonoBehaviour
{
	public float startDelay;
	public float afterLineDelay;
	public float fadeTime;
	UILabel textLabel;
	bool typing;
	
	string[] lines;
	int currentLine;
	
	int currentChar;
	string currentText;
	
	bool fadingOut;
	float fadeTimer;
	
	float typeTimer;
	float typeTime = 0.03f;
	
	void Awake ()
	{
		textLabel = GetComponent<UILabel>();
		// Split on newlines before the label is cleared; each entry is passed to GM.L.Get as a
		// key.
		lines = textLabel.text.Split('\n');
		textLabel.text = string.Empty;
	}
	
	System.Collections.IEnumerator Start()
	{
		yield return new WaitForSeconds(startDelay);
		NextLine();
	}
	
	void Update ()
	{	
		//Typing
		if(typing)
		{
			if(typeTimer > 0)
			{
				typeTimer -= Time.deltaTime;
			}
			else
			{
				// Same catch-up loop as the dialog panel, revealing several characters when one
				// frame covers more than typeTime.
				while(typing && typeTimer <= 0)
				{
					NextChar();
					typeTimer += typeTime;
				}
			}	
		}
		else if(fadingOut)
		{
			if(fadeTimer > 0)
			{
				// Linear fade; with fadeTime 1 and fadeTimer 0.25, alpha is 0.25.
				textLabel.alpha = fadeTimer/fadeTime;
				fadeTimer -= Time.deltaTime;
			}
			else
			{
				textLabel.alpha = 0;
				fadingOut = false;
				NextLine();
			}
		}
	}
	
	System.Collections.IEnumerator FadeOutLine()
	{
		// Advances the index before the delay and stops typing, so Update runs neither branch
		// until fadingOut is set.
		currentLine++;
		typing = false;
		yield return new WaitForSeconds(afterLineDelay);
		fadeTimer = fadeTime;
		fadingOut = true;
	}
	
	void NextLine()
	{
		typeTimer = 0;
		// Starts at 0, so the first NextChar already shows one character.
		currentChar = 0;
		if(currentLine >= lines.Length)
		{
			// Plain SendMessage logs an error if no component on this object handles DoneTyping.
			SendMessage("DoneTyping");
		}
		else
		{
			textLabel.text = string.Empty;
			textLabel.alpha = 1;
			currentText = GM.L.Get(lines[currentLine]);
			typing = true;
		}
	}
	
	void NextChar()
	{	
		currentChar++;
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
		
		if(currentChar <= currentText.Length)
		{
            if (Localization.isArabic)
            {
                textLabel.text = currentText.Substring(0, currentChar);
            }
            else
            {
                // The untyped remainder stays in the label with its color tags stripped, following
                // a "[000000]" tag.
                textLabel.text = currentText.Substring(0, currentChar) + "[000000]" + System.Text.RegularExpressions.Regex.Replace(currentText.Substring(currentChar), @"\[[0-9a-fA-F\-]+\]", string.Empty);
            }
		}
		else
		{
			// Once currentChar passes the end of the text, the line moves on to its delay and
			// fade.
			StartCoroutine(FadeOutLine());
		}
	}
}
