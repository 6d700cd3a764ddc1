using UnityEngine;

public class ChallengePanel : MonoBehaviour {
  public UISprite[] icons = new UISprite[3];
  public GameObject[] checks = new GameObject[3];
  public GameObject[] stars = new GameObject[3];
  private UITweener tween;
  //Never obtain things from different conditions from a singleton
  public static ChallengePanel instance;

  public void Awake() {
    instance = this;
    tween = GetComponent<UITweener>();
    tween.Reset();
    tween.enabled = false;
  }

  public void Show() {
    SGLevel lvlObj = Scene_Manager.selectedLevel;
    // A level with no challenges shows nothing; one with fewer than three fills only their slots.
    if (lvlObj.challenges.Count == 0) return;
    for (int i = 0; i < 3 && i < lvlObj.challenges.Count; i++) {
      icons[i].spriteName = Utils.GetChallengeIcon(lvlObj.challenges[i]);
      icons[i].MakePixelPerfect();
      // Checks and stars are only switched on here, never off, so marks from an earlier Show
      // remain.
      if ((lvlObj.challengesMask & GM.CHALLENGES[i]) != 0) {
        checks[i].SetActive(true);
        stars[i].SetActive(true);
      }
    }
    tween.enabled = true;
    // A tween left reversed is toggled to play forward; otherwise it restarts from the start.
    if (tween.direction == AnimationOrTween.Direction.Reverse) {
      tween.Toggle();
    } else {
      tween.Reset();
    }
  }

  public void OnDestroy() {
    instance = null;
  }
}
