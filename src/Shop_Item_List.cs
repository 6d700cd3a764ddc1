/*
 * Shop list screen. Awake marks the level played, spawns one of five random shopkeepers, and
 * builds the list from unlocked non-collect items in save-data order, inserting a category header
 * whenever the category changes and selecting the first item. Selecting an item highlights it and
 * clears currentItemShowing, so Update pushes it to the detail panel once the panel is ready.
 * BuyItem checks gold and quantity, updates the item, plays feedback and, for outfits, consumes
 * the prereq tokens.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop_Item_List : MonoBehaviour {
  /// <summary>
  /// Vertical layout step sizes in panel units; headers and items are placed downward starting from
  /// a y offset of 20.
  /// </summary>
  public const float ITEM_CATEGORY_HEIGHT = 92;
  public const float ITEM_HEIGHT = 182;
  public const float ITEM_SPACING = 30;
  private const float INPUT_WAIT_TIME = 0.2f;
  
  public GameObject ItemCategoryPrefab;
  public GameObject ItemListingPrefab;
  public Shop_Item_Detail itemDetails;
  public Star_Counter_Behavior starCounter;
  private int shopKeeperNum;
  private exSpriteAnimation shopkeeperSpriteAnim;
  
  private UIDraggablePanel itemListPanel;
  private Vector3 originalPos;
  
  private SGItem currentItem;
  private int currentItemIndex;
  private bool currentItemShowing;
  private Dictionary<string, Shop_Item> items;
  private List<SGItem> orderedItems;
  
  private float inputTimer = 0f;
  private float switchDelayTimer;
  
  private AudioClip buySnd;
  
  public void Awake() {
    if(Scene_Manager.selectedLevel != null) {
      Scene_Manager.selectedLevel.played = 1;
    }
    
    // The integer Random.Range excludes 6, so one of the Shopkeeper1 to Shopkeeper5 resources is
    // loaded.
    shopKeeperNum = Random.Range(1, 6);
    
    GameObject shopkeeper = (GameObject) Instantiate(Resources.Load("Shopkeeper" + shopKeeperNum));
    shopkeeperSpriteAnim = shopkeeper.GetComponentInChildren<exSpriteAnimation>();
    
    itemListPanel = GetComponent<UIDraggablePanel>();
    originalPos = transform.localPosition;
    
    InitList();
    
    buySnd = Resources.Load<AudioClip>("Effects/Shop_Buy");
  }
  
  public void Update() {
    if(!currentItemShowing) {
      // Retries every frame until the detail panel is Ready, after any delay left in
      // switchDelayTimer.
      if(switchDelayTimer <= 0) ShowSelectedItem();
      else switchDelayTimer -= Time.deltaTime;
    }
  }
  
  private void SpringToItemPosition() {
    // Adds 40 to the content bounds before comparing them with the panel's clip height; nothing
    // scrolls when everything fits.
    float contentHeight = itemListPanel.bounds.size.y + 40f;
    float panelHeight = itemListPanel.panel.clipRange.w;
    if(contentHeight > panelHeight) {
      float centerOffset = items[currentItem.id].transform.localPosition.y;
      // Items sit at negative y, so -centerOffset is their depth; subtracting 550 and clamping to
      // 0..overflow keeps the panel inside its content. For an item at y -900 with content 2000
      // and panel 1200, the offset is 350.
      float actualOffset = Mathf.Clamp(-centerOffset - 550f, 0, contentHeight - panelHeight);
      Vector3 targetPos = originalPos + (Vector3.up * actualOffset);
      SpringPanel.Begin(itemListPanel.gameObject, targetPos, 5f);
    }
  }
  
  private void InitList() {
    items = new Dictionary<string, Shop_Item>();
    orderedItems = new List<SGItem>();
    bool selectedFirst = false;
    float last_y_offset = 20f;
    string last_cat = string.Empty;
    
    foreach(KeyValuePair<string, SGItem> kp in GM.SG.ItemList) {
      SGItem item = kp.Value;
      if(item.unlocked && item.type != "collect") {
        if(last_cat != item.category) {
          last_cat = item.category;
          // When the first item starts a new category, the header goes at 20, the item at 142 and
          // the next slot at 354.
          AddCategory(last_cat, last_y_offset);
          last_y_offset += ITEM_CATEGORY_HEIGHT + ITEM_SPACING;
        }
        
        AddItem(item, last_y_offset);
        if(!selectedFirst) {
          SelectItem(item);
          selectedFirst = true;
        }
        last_y_offset += ITEM_HEIGHT + ITEM_SPACING;
      }
    }
  }
  
  private void AddCategory(string name, float y_offset) {
    GameObject cat = NGUITools.AddChild(gameObject, ItemCategoryPrefab);
    cat.transform.localPosition = new Vector3(20f, -y_offset, 0);
    cat.GetComponentInChildren<UILabel>().text = name;
  }
  
  private void AddItem(SGItem sg_item, float y_offset) {
    GameObject item = NGUITools.AddChild(gameObject, ItemListingPrefab);
    item.transform.localPosition = new Vector3(20f, -y_offset, 0);
    
    Shop_Item shop_item = item.GetComponent<Shop_Item>();
    shop_item.itemList = this;
    shop_item.UpdateItem(sg_item);
    // Dictionary.Add throws on a repeated id, so each item id must appear only once.
    items.Add(sg_item.id, shop_item);
    orderedItems.Add(sg_item);
  }
  
  public void SelectItem(SGItem item) {
    if(currentItem != item) {
      if(currentItem != null) {
        items[currentItem.id].highlighted = false;
      }
      
      // Selecting clears the item's new flag and refreshes its listing.
      item.is_new = false;
      items[item.id].UpdateItem(item);
      
      currentItem = item;
      currentItemIndex = orderedItems.IndexOf(item);
      items[currentItem.id].highlighted = true;
      // Clearing this makes Update send the item to the detail panel once it is ready.
      currentItemShowing = false;
    }
  }
  
  public void ShowSelectedItem() {
    if(itemDetails.Ready) {
      itemDetails.Show(currentItem);
      currentItemShowing = true;
    }
  }
  
  public bool BuyItem(SGItem item) {
    if(itemDetails.Ready && !itemDetails.Hidden) {
      // A purchase needs enough gold and a quantity below max; otherwise the details shake and a
      // refusal sound plays.
      if(GM.SG.Gold >= item.cost && item.quantity < item.max) {
        GM.SG.Gold -= item.cost;
        item.quantity++;
        items[item.id].UpdateItem(item);
        itemDetails.Show(item);
        shopkeeperSpriteAnim.Play("Shopkeeper" + shopKeeperNum + "Wave");
        GM.SM.PlayEffectOnce(buySnd, false, true, 1f);
        
        if(item.id == "stars") {
          GM.SG.UpdateStarCount();
          starCounter.ShowStarCount();
        }
        
        if(item.type == "outfit") {
          //Consume costumize tokens
          foreach(SGPrereq cost in item.prereqs) {
            SGItem prereqItem;
            // Only prereqs that name an existing item are removed, each by its count.
            if(GM.SG.ItemList.TryGetValue(cost.id, out prereqItem)) {
              GM.SG.GiveRemoveItem(cost.id, -cost.count);
            }
          }
          Achievements.CostumeUnlocked();
        }
        
        return true;
      }
      else {
        itemDetails.Shake();
        GM.SM.PlayEffectOnceAllowOverlap("UI_No", false, 1f);
      }
    }
    // Also returns false, with no feedback, when the detail panel is not ready or is hidden.
    return false;
  }
}
