/*
 * Caged villager that is freed with a key. Start removes the whole cage if the level's one-time
 * mask already has the villager bit; otherwise it picks the two dialog names for the current zone
 * before the base setup runs. The first successful TryKey spends a key, plays the opening, records
 * the rescue in the mask and swaps the bubble icon; after that TryKey only shows the second
 * dialog.
 */
using UnityEngine;
using System.Collections;

public class CapturedVillager_Behavior : Key_Bubble {
  
  public string[] rescueDialogNames;    
    
  public GameObject burst;
  public exSpriteAnimation exAnimation;
  private SGLevel levelData;
  private bool cageOpened;
  
  private AudioClip freeSnd;
  
  public override void Start() {
    levelData = Scene_Manager.selectedLevel;
    if((levelData.oneTimeObjectsMask & GM.VILLAGER_OBJ) != 0) {
      Destroy(transform.root.gameObject);
    }
    else {
      // Each entry holds two comma-separated names and is indexed by zone ID minus one, so zone 1
      // reads entry 0.
      string[] values = rescueDialogNames[Scene_Manager.instance.zoneID - 1].Split(',');
      dialogNames[0] = values[0];
      dialogNames[1] = values[1];
    }
    
    base.Start();

    freeSnd = Resources.Load<AudioClip>("Effects/Lil_Willis_Free");
  }
  
  public override void TryKey() {
    if(!cageOpened) {
      CageLocked();
    }
    else {
      CageOpened();
    }
  }
  
  private void CageLocked() {
    Character_Selector.selectedCharacter.FaceDirection(Vector3.up);
    // With no key available, the locked dialog at index 0 is shown and the cage stays closed.
    if(!Scene_Manager.instance.UseKey()) {
      DialogPanel.instance.Show(dialogs[0]);
    }
    else {
      //Dirk special case
      if(transform.parent.name.StartsWith("CagedDirk")) {
        GM.SG.TriggerEvent("dirkRescued");
      }
      
      Achievements.VillagerFreed();
      exAnimation.Play(exAnimation.animations[1].name);
      burst.SetActive(true);
      cageOpened = true;
      if(Challenge_Manager.instance != null) {
        Challenge_Manager.instance.ChallengeComplete("villager");
      }
      
      //Flag Captured Villager collected
      levelData.oneTimeObjectsMask |= GM.VILLAGER_OBJ;
      
      StartCoroutine(SwapBubbleIcon());
      GM.SM.PlayEffectOnce(freeSnd, false, true, 1f);
    }
  }
  
  IEnumerator SwapBubbleIcon() {
    Deactivate();
    // The icon is swapped between Deactivate and Activate, 0.217 seconds after Deactivate.
    yield return new WaitForSeconds(0.217f);
    exSprite button = transform.FindChild("bubble/button").GetComponent<exSprite>();
    button.SetSprite(button.atlas, button.atlas.GetIndexByName("talkbub_PCicon"));
    Activate();
  }
  
  private void CageOpened() {
    Character_Selector.selectedCharacter.FaceDirection(Vector3.up);
    DialogPanel.instance.Show(dialogs[1]);
  }
}
