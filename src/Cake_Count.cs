/*
 * Shows how many cakes or presents are left in a level and ends the level when the last is
 * collected. The static cakeCount must be set before Start, which copies it to the label and to
 * origCakeCount. When DecrementCounter brings the count to exactly zero, EndLevel freezes play,
 * stops the timer, makes every player win, records challenge and unlock progress, and loads the
 * next scene once the victory jingle ends.
 */
using UnityEngine;
using System.Collections;

public class Cake_Count : MonoBehaviour {
  public static int cakeCount = 0;
  private int origCakeCount;
  
  public UISprite cakeIcon;
  private UILabel cakeLabel;
  public bool DEMO_MODE_ACTIVE = false;

  AudioClip victoryJingle;

  void Start ()
  {
    cakeLabel = GetComponent<UILabel>();
    cakeLabel.text = cakeCount.ToString();
    origCakeCount = cakeCount;

    victoryJingle = Resources.Load <AudioClip>("Music/Music_Jingle_Victory");

    if (Scene_Manager.selectedLevel.cakeType == SGLevel.CakeType.present) {
      cakeIcon.spriteName = "presentIcon";
    }
  }
  
  public void DecrementCounter ()
  {
    cakeCount--;
    cakeLabel.text = cakeCount.ToString();

    // Only an exact zero starts the end sequence, so further decrements after that never start it
    // again.
    if (cakeCount == 0)
    {
      StartCoroutine(EndLevel());
    }
  }
  
  IEnumerator EndLevel ()
  {
    cakeCount = 0;
    GM.paused = true;
    Character_Selector.selectAllowed = false;
    Pause_Button.pauseAllowed = false;

    // Presents are granted, in the level's full starting amount, only while the level's bestTime
    // is -1.
    if (Scene_Manager.selectedLevel.cakeType == SGLevel.CakeType.present && Scene_Manager.selectedLevel.bestTime == -1) {
      GM.SG.GiveRemoveItem("present", origCakeCount);
    }
    
    GameObject timer = GameObject.FindGameObjectWithTag("Timer");
    timer.SendMessage("StopTimer");
    
    GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
    foreach (GameObject player in players) {
      Player_Movement script = player.GetComponent<Player_Movement>();
      if (script != null) {
        script.Win();
      }
    }
    
    // In demo mode the end screen loads after 4 seconds, and the coroutine then goes on to the
    // steps below.
    if (GM.DEMO_MODE && DEMO_MODE_ACTIVE)
    {
      print(name + " DEMO MODE ACTIVE for this scene. Going to end screen! Disable in cake_count");
      yield return new WaitForSeconds(4);
      GM.LoadLevel("end_screen");
    }
    
    Challenge_Manager.instance.ChallengeComplete("cake");
    Challenge_Manager.instance.EndLevelChallenges();
    GM.SG.UnlockNextLevels(Scene_Manager.selectedLevel);
    GM.SG.CheckZoneCompleted(Utils.ZoneToInt(Scene_Manager.selectedZone.id));

    GM.SM.FadeOut(0.2f);
    GM.SM.PlayEffectOnce(victoryJingle);
    // Waits 0.25 seconds less than the jingle, so a 3-second jingle loads the next scene after
    // 2.75 seconds.
    yield return new WaitForSeconds(victoryJingle.length - 0.25f);
    // A previousLevelIndex of 0 sends the player to nogport_meadows instead of scene index 0.
    if (GM.previousLevelIndex == 0) {
      GM.LoadLevel("nogport_meadows");
    } else {
      GM.LoadLevel(GM.previousLevelIndex);
    }
  }
  
  /// <summary>
  /// Runs the same freeze and progress steps as EndLevel, without the win animations, presents or
  /// jingle, then waits 2 seconds and loads the given level.
  /// </summary>
  IEnumerator EndLevelFinal(SGLevel nextLevelData)
  {
    cakeCount = 0;
    GM.paused = true;
    Character_Selector.selectAllowed = false;
    Pause_Button.pauseAllowed = false;

    GameObject timer = GameObject.FindGameObjectWithTag("Timer");
    timer.SendMessage("StopTimer");
    
    Challenge_Manager.instance.ChallengeComplete("cake");
    Challenge_Manager.instance.EndLevelChallenges();
    GM.SG.UnlockNextLevels(Scene_Manager.selectedLevel);
    GM.SG.CheckZoneCompleted(Utils.ZoneToInt(Scene_Manager.selectedZone.id));
    
    yield return new WaitForSeconds(2f);

    GM.LoadSGLevel(nextLevelData);
  }
}
