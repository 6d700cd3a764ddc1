/*
 * Shows the selected map level's title and up to three challenges in a panel that slides with a
 * UITweener. On an empty panel, Show fills it and tweens up. With a level already shown, Show
 * stores the new one, sets switchingLevels and tweens down; TweenEnd then refills and tweens up.
 * Level_Select_Button waits on Switching and Ready before entering a level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapChallengePanel : MonoBehaviour {

	public UILabel[] labels;
	public GameObject[] checks;
	public GameObject[] stars;
	public UISprite[] icons = new UISprite[3];
	public Level_Select_Character_Button[] monsterButtons;
	public List<Level_Select_Affinity_Panel> affinityPanels;
	public UILabel MapLabel;
	private UITweener tween;
	private SGLevel currentLevel = null;
	
	private bool switchingLevels = false;
	
	private bool hidden = true;
	private string zoneName = string.Empty;
	
	/// <summary>
	/// Ready means the tween component is off. TweenUp and TweenDown turn it on, and only the
	/// non-switching path of TweenEnd turns it off.
	/// </summary>
	public bool Ready {
		get {
			return !tween.enabled;
		}
	}
	
	public bool Switching {
		get {
			return switchingLevels;
		}
	}
	
	public bool Hidden {
		get {
			return hidden;
		}
	}

	// Use this for initialization
	void Awake () {
		tween = GetComponent<UITweener>();
		tween.Reset();
		tween.enabled = false;
		// Gives each slot button its back-reference so SetAffinity can look up affinity panels
		// here.
		foreach (Level_Select_Character_Button b in monsterButtons) b.cp = this;
		
		zoneName = GM.TM.GetZoneDisplayName(Application.loadedLevelName) + ": ";
	}
	
	public void Show(SGLevel level) {
		if (level.name == "Shop") {
			MapLabel.text = zoneName + GM.L.Get("level_shop");
		} else {
			MapLabel.text = zoneName + level.name;
		}
		// An empty panel has nothing to slide away, so details are filled at once and the panel
		// only rises if the level has challenges.
		if (currentLevel == null) {
			currentLevel = level;
			if (UpdateLevelDetails()) {
				TweenUp();
			}
			switchingLevels = false;
		} else {
			// The new level waits in currentLevel while TweenDown hides the old one, or goes
			// straight to TweenEnd if already hidden.
			currentLevel = level;
			switchingLevels = true;
			TweenDown();
		}
	}
	
	public void Hide() {
		if (currentLevel != null) {
			currentLevel = null;
			switchingLevels = false;
			TweenDown();
		}
	}
	
	private bool UpdateLevelDetails() {
		// A level with no challenges gets no panel. With fewer than three, the other slots are left
		// empty.
		if (currentLevel.challenges.Count == 0) {
			return false;
		}
		for (int i = 0; i < 3; ++i) {
			SGLevel.SGChallenge ch = i < currentLevel.challenges.Count ? currentLevel.challenges[i] : null;
			labels[i].text = ch != null ? GM.TM.GetChallengeDescription(ch) : string.Empty;
			icons[i].spriteName = ch != null ? Utils.GetChallengeIcon(ch) : string.Empty;
			icons[i].MakePixelPerfect();
			
			// A set GM.CHALLENGES bit for slot i marks that challenge done and shows its check and
			// star.
			if ((currentLevel.challengesMask & GM.CHALLENGES[i]) != 0) {
				checks[i].SetActive(true);
				stars[i].SetActive(true);
			} else {
				checks[i].SetActive(false);
				stars[i].SetActive(false);
			}
		}
		
		// All three slots are released first, so slots past the level's character count stay
		// empty.
		for (int i = 0; i < 3; i++) {
			monsterButtons[i].ReleaseAffinity();
        }
        for (int i = 0; i < currentLevel.characters.Count; i++) {
			monsterButtons[i].SetAffinity( currentLevel.characters[i] );
		}

		return true;
	}
	
	private void TweenUp() {
		if (hidden) {
			tween.enabled = true;
			hidden = false;
			if (tween.direction == AnimationOrTween.Direction.Reverse) {
				tween.Toggle();
			} else {
				tween.Reset();
			}
		} else {
			TweenEnd();
		}
	}
	
	private void TweenDown() {
		if (!hidden) {
			tween.enabled = true;
			hidden = true;
			if (tween.direction != AnimationOrTween.Direction.Reverse) {
				tween.Toggle();
			} else {
				tween.Reset();
			}
		} else {
			TweenEnd();
		}
	}
	
	/// <summary>
	/// On a switch, refills for the stored level, tweens up if it has challenges and clears
	/// switchingLevels; otherwise it just disables the tween.
	/// </summary>
	public void TweenEnd() {
		if (switchingLevels) {
			if (UpdateLevelDetails()) {
				TweenUp();
			}
			switchingLevels = false;
		} else {
			tween.enabled = false;
		}
	}
	
	public Level_Select_Affinity_Panel GetAffinityPanel(string affinity) {
		foreach (Level_Select_Affinity_Panel ap in affinityPanels) {
			if (ap.affinity == affinity) {
				return ap;
			}
		}
		return null;
	}
}
