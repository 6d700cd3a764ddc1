/*
 * Item that pops out of a chest. Start sets the sprite named after the item, tweens it up 100
 * units with an elastic ease over 1.5 seconds and shows the collected dialog. When the move ends,
 * ChestItemFadeOut waits half a second, then tweens alpha from 1 to 0 over one second, calling
 * UpdateSpriteAlpha on each step and DestroySelf at the end.
 */
using System.Collections;
using UnityEngine;

public class ChestItem_Behavior : MonoBehaviour {
  
  public string itemName;
  public Dialog itemDialog;
  private exSprite sprite;
  private Color currentColor = Color.white;
  
  public void Start() {
    sprite = GetComponent<exSprite>();
    sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(itemName));
    
    Hashtable hash = new Hashtable();
    hash.Add("y", 100f);
    hash.Add("easeType", "easeOutElastic");
    hash.Add("time", 1.5f);
    // iTween calls this method by name when the move finishes.
    hash.Add("oncomplete", "ChestItemFadeOut");
    iTween.MoveAdd(gameObject, hash);
    
    if(itemDialog != null) {
      DialogPanel.instance.Show(itemDialog, true);
    }
    else {
      // A missing dialog only logs; the animation still runs.
      Debug.Log ("ERROR!!! - No item collected dialog set. Create a dialog named: collected_" + itemName);
    }
  }
  
  public IEnumerator ChestItemFadeOut() {
    yield return new WaitForSeconds(0.5f);
    iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, 
                                          "onUpdate", "UpdateSpriteAlpha",
                                          "onComplete", "DestroySelf", 
                                          "easeType", iTween.EaseType.easeInSine));
  }
  
  public void UpdateSpriteAlpha(float alpha) {
    currentColor.a = alpha;
    sprite.color = currentColor;
  }
  
  public void DestroySelf() {
    Destroy(gameObject);
  }
}
