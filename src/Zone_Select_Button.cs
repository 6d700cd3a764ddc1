/*
 * Map button for a zone. Awake destroys the whole button hierarchy when the zone is locked, places
 * the Niko animation here if this was the last zone played, and hides the new-level alert once the
 * zone has been played. Clicking an unselected zone selects it and moves Niko there; clicking the
 * already selected zone counts a play, saves it as last played and loads it.
 */
using System.Collections;
using UnityEngine;

public class Zone_Select_Button : MonoBehaviour {
  
  private const float INPUT_WAIT_TIME = 0.4f;
  
  public string zoneID;
  public GameObject newLevelAlert;
  
  public Zone_Select_Button Up;
  public Zone_Select_Button Down;
  public Zone_Select_Button Left;
  public Zone_Select_Button Right;
  private SGLevel zoneData;
  
  private NikoAnimation nikoAnim;
  private Collider col;
  private float inputTimer;
  
  void Awake() {
    zoneData = GM.SG.GetLevel(zoneID);
    if(!zoneData.unlocked) {
      Destroy(transform.root.gameObject);
      return;
    }
    col = collider;
    nikoAnim = FindObjectOfType<NikoAnimation>();
    if(Utils.ZoneToInt(zoneID) == GM.SG.LastZonePlayed) {
      Scene_Manager.selectedZone = zoneData;
      nikoAnim.Init(transform.position, null);
    }
    if(zoneData.played != 0) {
      newLevelAlert.SetActive(false);
    }
  }
  
  public void Update() {
    if(GM.paused) return;
    
    if(GM.IM.detectClickOnCollider(col)) {
      SelectZone();
    }
  }
  
  public void SelectZone() {
    // Entering a zone takes two clicks: the first selects it, the second loads it.
    if(Scene_Manager.selectedZone == zoneData) {
      zoneData.played++;
      GM.SG.LastZonePlayed = Utils.ZoneToInt(zoneID);
      GM.LoadSGLevel(zoneData);
    }
    else {
      Scene_Manager.selectedZone = zoneData;
      StartCoroutine(MoveNiko());
      inputTimer = INPUT_WAIT_TIME;
    }
  }
  
  IEnumerator MoveNiko() {
    GM.SM.PlayEffectOnceAllowOverlap("Map_Move", false, 1f);
    nikoAnim.PopDown(null);
    yield return new WaitForSeconds(nikoAnim.AnimationTime());
    // Rechecked after the wait, so Niko is not placed here if another zone was picked in the
    // meantime; the z position is kept.
    if(Scene_Manager.selectedZone == zoneData) {
      nikoAnim.transform.position = new Vector3(transform.position.x, transform.position.y, nikoAnim.transform.position.z);
      nikoAnim.PopUp();
    }
  }
}
