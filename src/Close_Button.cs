using UnityEngine;

/***
 * Close button closes the current pause menu GUI and goes back to the game.
 */
public class Close_Button : MonoBehaviour {
  public Pause_Button pauseBtn;
  
  /// <summary>
  /// Closes by the same toggle path as the play button.
  /// </summary>
  public void OnClick () {
    pauseBtn.OnClick();
  }
}
