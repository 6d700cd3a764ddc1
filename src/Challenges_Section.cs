using UnityEngine;

public class Challenges_Section : MonoBehaviour {
    // Members
    public UILabel quickTip;
    public UISprite[] stars;
    public UISprite[] starContainers;
    public UISprite[] icons;
    public UISprite[] iconContainers;
    public UILabel[] labels;

    // Colors
    private static Color EARNED_STAR_CONTAINER_COLOR = new Color(0.12156863f, 0.7529412f, 0.8f);
    private static Color EMPTY_STAR_CONTAINER_COLOR = new Color(0.6784314f, 0.61960787f, 0.5254902f);
    private static Color EARNED_LABEL_COLOR = new Color(0.6666667f, 0.62352943f, 0.5176471f);
    private static Color EMPTY_LABEL_COLOR = new Color(0.3372549f, 0.30980393f, 0.25490198f);

	public void Awake()
	{
        // Check for scene manager and selected level
        if (Scene_Manager.instance == null || Scene_Manager.selectedLevel == null) return;
		
        // Localize and set quick tip text
        quickTip.text = GM.TM.GetRandomQuickTip();

		// Localize and set challenge description texts
        SGLevel selectedLevel = Scene_Manager.selectedLevel;
		// Always three slots, so stars, starContainers, icons, iconContainers and labels must each
		// hold at least three entries.
		for (int i = 0; i < 3; i++)
		{
			// Disable challenge if there is no matching challenge for level
			if (i >= selectedLevel.challenges.Count)
			{
				icons[i].enabled = false;
				labels[i].enabled = false;
				continue;
			}
			
			// Enable challenge and set description information
            SGLevel.SGChallenge challenge = selectedLevel.challenges[i];
            icons[i].spriteName = Utils.GetChallengeIcon(challenge);
            icons[i].MakePixelPerfect();
			labels[i].text = GM.TM.GetChallengeDescription(challenge);
		}

		// Color challenge star containers and labels to show completion state
		for (int i = 0; i < 3; i++)
		{
			// GM.CHALLENGES[i] is the mask bit for slot i, and a set bit marks that challenge as
			// earned.
			if ((selectedLevel.challengesMask & GM.CHALLENGES[i]) != 0)
			{
                // Challenge completed state
                stars[i].spriteName = "star_bigger_earned";
                starContainers[i].color = EARNED_STAR_CONTAINER_COLOR;
                iconContainers[i].color = EARNED_STAR_CONTAINER_COLOR;
                labels[i].color = EARNED_LABEL_COLOR;
			}
			else
			{
				// Challenge not done state
                stars[i].spriteName = "star_bigger_empty";
                starContainers[i].color = EMPTY_STAR_CONTAINER_COLOR;
                iconContainers[i].color = EMPTY_STAR_CONTAINER_COLOR;
                labels[i].color = EMPTY_LABEL_COLOR;
			}
		}
	}
}
