/*
 * Treasure chest opened with a key. Start either restores the opened state from the level's
 * one-time mask or prepares the collected dialog for an item reward. TryKey uses one key, marks
 * the chest opened in the mask, and then either hands out gold pieces over time or spawns a single
 * item that is added to the save data.
 */
using UnityEngine;
using System.Collections;

public class Chest_Behavior : Key_Bubble {
  
  public string reward;
  public int rewardCount;
  
  public Gold_Behavior goldPrefab;
  public ChestItem_Behavior chestItemPrefab;
  
  private SGLevel levelData;
  private Dialog itemDialog;
  
  public override void Start() {
    base.Start();
    levelData = Scene_Manager.selectedLevel;
    // When the chest was already opened, plays the opening animation and sets opened so it appears
    // open again.
    if((levelData.oneTimeObjectsMask & GM.CHEST_OBJ) != 0) {
      //Load up chest as opened before
      objectAnimation.Play();
      opened = true;
    }
    else {
      if(reward != "gold") {
        // Dialog ids are formed as "collected_" plus the reward name; gold uses no dialog.
        itemDialog = new Dialog("collected_" + reward);
      }
    }
  }
  
  public override void TryKey() {
    Character_Selector.selectedCharacter.FaceDirection(Vector3.up);
    
    // The loop stops at the first key failure or once the chest is open, so one key opens it.
    for(int i = dialogs.Length - 1; i >= 0; i--) {
      if(!Scene_Manager.instance.UseKey()) {
        // Shows the last dialog when no key is available, because i starts at the end.
        DialogPanel.instance.Show(dialogs[i]);
        break;
      }
      else {
        if(Challenge_Manager.instance != null) {
          Challenge_Manager.instance.ChallengeComplete("treasure");
        }
        Achievements.TreasureChestOpened();
        objectAnimation.Play();
        opened = true;
        Deactivate();
        
        //Flag chest as opened
        levelData.oneTimeObjectsMask |= GM.CHEST_OBJ;
        GM.SM.PlayEffectOnce("TreasureChest_Open", false, 1f);
        StartCoroutine(UnblockAllCharactersAfterFrame());
        
        if(reward == "gold") {
          StartCoroutine(GoldCollectAnimation());
        }
        else {
          ItemCollectAnimation();
        }
        break;
      }
    }
  }

  public IEnumerator GoldCollectAnimation() {
    for(int i = 0; i < rewardCount; i++) {
      // Spawns each coin 20 units below the chest, shifted by a random offset inside a 10-unit
      // sphere.
      Gold_Behavior gold = Instantiate(goldPrefab, transform.position + (Vector3.down * 20f) + Random.insideUnitSphere * 10f, Quaternion.identity) as Gold_Behavior;
      // The integer Random.Range excludes its max, so each coin is worth 1 or 2.
      gold.goldValue = Random.Range(1,3);
      yield return 0; //Wait a frame while gold initializes to grab gold pos
      gold.transform.Translate(Vector3.back * 50f);
      // Calls the coin's OnTriggerEnter with the selected character's collider, so its pickup
      // handling runs without a real contact.
      gold.SendMessage("OnTriggerEnter", Character_Selector.selectedCharacter.collider);
      yield return new WaitForSeconds(0.2f);
    }
  }
  
  public void ItemCollectAnimation() {
    // Places the item 100 units below the chest and 50 units back along z.
    ChestItem_Behavior chestItem = Instantiate(chestItemPrefab, transform.position + (Vector3.down * 100f) + (Vector3.back * 50f), Quaternion.identity) as ChestItem_Behavior;
    chestItem.itemName = reward;
    chestItem.itemDialog = itemDialog;
    // Adds rewardCount of the reward to the save data at once, while the item animation is still
    // playing.
    GM.SG.GiveRemoveItem(reward, rewardCount);
  }
}
