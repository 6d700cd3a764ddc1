using UnityEngine;

public class Flash_Effect : MonoBehaviour {
  //Never obtain things from different conditions from a singleton
  public static Flash_Effect instance;

  public void Awake() {
    instance = this;
  }

  /// <summary>
  /// Does nothing when no flash object is in the scene.
  /// </summary>
  public static void Flash() {
    if (instance != null) {
      instance.animation.Play();
    }
  }

  public void OnDestroy() {
    instance = null;
  }
}
