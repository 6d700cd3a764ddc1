/*
 * Portal between two realms. InitDarkRealm resets the shared flags and object lists and reads
 * whether the realm is unlocked, and every tear destroys itself in Start when it is not. Touching
 * a tear with a Player-tagged collider toggles inDarkRealm, swaps which registered objects are
 * active, toggles the camera's color correction, crossfades the music and sets the player
 * overlap-check flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class DarkTear_Behavior : MonoBehaviour {
  /// <summary>
  /// Static lists shared by all tears; InitDarkRealm creates them, so it must run before any tear
  /// is entered.
  /// </summary>
  public static List<GameObject> LightRealmObjects = null; 
  public static List<GameObject> DarkRealmObjects;
  
  public static bool darkRealmUnlocked;
  public static bool inDarkRealm;
  public bool destroyOnUse;
  
  private AudioClip darkRealmTransitionInSnd;
  private AudioClip darkRealmTransitionOutSnd;
  
  public static void InitDarkRealm() {
    // Tears read darkRealmUnlocked in Start, so this has to run before they start.
    darkRealmUnlocked = GM.SG.CheckEventTriggered("dark_realm_unlocked");
    inDarkRealm = false;
    LightRealmObjects = new List<GameObject>(10);
    DarkRealmObjects = new List<GameObject>(10);
  }
  
	public void Start () {
    if(!darkRealmUnlocked) {
      Destroy(gameObject);
      return;
    }
    
    darkRealmTransitionInSnd = Resources.Load<AudioClip>("Effects/Dark_Realm_Transition");
    darkRealmTransitionOutSnd = Resources.Load<AudioClip>("Effects/Dark_Realm_Transition_Out");
	}
  
  public void OnTriggerEnter(Collider other) {
    if(!other.CompareTag("Player")) return;
        
    if(inDarkRealm) {
      ExitDarkRealm();
      inDarkRealm = false;
      GM.SM.PlayEffectOnce(darkRealmTransitionOutSnd, false, true, 1f);
    }
    else {
      EnterDarkRealm();
      inDarkRealm = true;
      GM.SM.PlayEffectOnce(darkRealmTransitionInSnd, false, true, 1f);
    }
    
    // A single-use tear is removed after one switch, and inDarkRealm keeps the new value.
    if(destroyOnUse) {
      Destroy(gameObject);
    }
  }
  
  private void EnterDarkRealm() {
    Flash_Effect.Flash();
    Camera.main.GetComponent<ColorCorrectionCurves>().enabled = true;
    
    GM.SM.CrossfadeMusic(0.5f, 1f);

    foreach(GameObject lrObj in LightRealmObjects) {
      // Null entries, such as objects destroyed after they were registered, are skipped.
      if(lrObj != null) {
        lrObj.SetActive(false);
      }
    }
    
    foreach(GameObject drObj in DarkRealmObjects) {
      if(drObj != null) {
        drObj.SetActive(true);
      }
    }
    
    RealmSwitch();
  }
  
  private void ExitDarkRealm() {
    Flash_Effect.Flash();
    Camera.main.GetComponent<ColorCorrectionCurves>().enabled = false;

    GM.SM.CrossfadeMusic(0.5f, 1f);

    foreach(GameObject drObj in DarkRealmObjects) {
      if(drObj != null) {
        drObj.SetActive(false);
      }
    }
    
    foreach(GameObject lrObj in LightRealmObjects) {
      if(lrObj != null) {
        lrObj.SetActive(true);
      }
    }
    
    RealmSwitch();
  }
  
  private void RealmSwitch() {
    // Both directions end here, setting the static overlap-check flag.
    Player_Movement.performLateUpdateOverlapCheck = true;
  }
}
