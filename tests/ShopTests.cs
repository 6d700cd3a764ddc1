/*
 * Drives the shop scene end to end. ShopScene builds the prefabs and scene objects in code and is
 * registered as the "shop" scene, so GM.LoadSGLevel runs it. It keeps the item list, detail panel
 * and counter labels in fields that the test and Buy read afterwards. The test seeds the save
 * game, opens the shop and checks the listing and counters. It then buys a star, buys an outfit
 * and tries an outfit it cannot afford. Buy clicks the detail panel's buy button, so it acts on
 * whichever item the panel shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 6: the shop scene's item list, item details and buying.</summary>
public class ShopTests
{
	Shop_Item_List list;
	Shop_Item_Detail detail;
	UILabel stars, gold;

	/// <summary>
	/// xUnit builds a new instance per test, so this runs before each one. The static selected
	/// level is cleared so an earlier test's value cannot carry over.
	/// </summary>
	public ShopTests()
	{
		World.Fresh();
		Scene_Manager.selectedLevel = null;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Prefab templates stay inactive so their components do not wake while they sit in
	/// Engine.Prefabs.
	/// </summary>
	static GameObject Inactive(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>The shop scene: camera, counters, the details panel, the list and the prefabs they load.</summary>
	void ShopScene()
	{
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		for (int i = 1; i <= 5; i++)
		{
			GameObject keeper = Inactive("Shopkeeper" + i);
			Add<exSpriteAnimation>("Sprite", keeper.transform).animations.Add(new exSpriteAnimClip { name = "Shopkeeper" + i + "Wave", length = 1f });
			Engine.Prefabs["Shopkeeper" + i] = keeper;
		}
		GameObject category = Inactive("Category");
		Add<UILabel>("Label", category.transform);
		Engine.Prefabs["Shop/Category"] = category;
		GameObject listing = Inactive("Item");
		var si = listing.AddComponent<Shop_Item>();
		si.uiIcon = Add<UISprite>("Icon", listing.transform);
		si.uiBackground = Add<UITexture>("Background", listing.transform);
		si.uiName = Add<UILabel>("Name", listing.transform);
		si.uiDescriptor = Add<UILabel>("Descriptor", listing.transform);
		si.uiCost = Add<UILabel>("Cost", listing.transform);
		si.uiCostPosition = si.uiCost.transform;
		Engine.Prefabs["Shop/Item"] = listing;

		stars = Add<UILabel>("Stars", null);
		stars.gameObject.AddComponent<Star_Counter_Behavior>();
		gold = Add<UILabel>("Gold", null);
		gold.gameObject.AddComponent<Gold_Counter_Behavior>();

		// Built inactive and switched on only after list and panel reference each other; its tween
		// calls TweenEnd on the panel after 0.25 s.
		GameObject d = Inactive("Item_Detail");
		var tw = d.AddComponent<TweenPosition>();
		tw.duration = 0.25f; tw.eventReceiver = d; tw.callWhenFinished = "TweenEnd";
		detail = d.AddComponent<Shop_Item_Detail>();
		detail.uiNameBar = Add<UISprite>("Name Bar", d.transform);
		detail.uiFrame = Add<UISprite>("Frame", d.transform);
		detail.uiName = Add<UILabel>("Name", d.transform);
		detail.uiDescription = Add<UILabel>("Description", d.transform);
		detail.uiCost = Add<UILabel>("Cost", d.transform);
		detail.uiBuyButton = Add<UIButton>("Buy", d.transform);
		detail.uiBuyButton.gameObject.AddComponent<BoxCollider>();
		detail.uiBuyButton.gameObject.AddComponent<Shop_Item_Buy_Button>().itemDetails = detail;
		detail.uiPurchasedLabel = Add<UILabel>("Purchased", d.transform);

		GameObject l = Inactive("Item_List");
		l.AddComponent<UIPanel>();
		l.AddComponent<UIDraggablePanel>();
		list = l.AddComponent<Shop_Item_List>();
		list.ItemCategoryPrefab = category; list.ItemListingPrefab = listing;
		list.itemDetails = detail; list.starCounter = stars.GetComponent<Star_Counter_Behavior>();
		detail.itemList = list;
		d.SetActive(true);
		l.SetActive(true);
	}

	void Buy() { Engine.Click(detail.uiBuyButton.gameObject); }

	[Fact]
	public void ShopListsUnlockedItemsByCategoryAndBuysWithEnoughGoldOnly()
	{
		// The amounts make two purchases succeed: the tenth star takes 150 gold to 100, the gnome
		// outfit then takes the 100 gold and all 3 presents, and 0 gold blocks the unihorn outfit.
		// CheckItemUnlocks runs after the gifts so the outfits are unlocked when the shop loads.
		SaveGame sg = GM.SG;
		sg.Gold = 150;
		sg.GiveRemoveItem("stars", 9);
		sg.GiveRemoveItem("present", 3);
		sg.GiveRemoveItem("wisp", 2);
		sg.CheckItemUnlocks();
		Engine.Scenes["shop"] = ShopScene;
		GM.LoadSGLevel(sg.shopLevel);
		Engine.Step();
		Assert.Equal(1, sg.shopLevel.played);
		Engine.Run(1f);

		Shop_Item[] shown = list.GetComponentsInChildren<Shop_Item>();
		// Upgrades come before Costumes. normal_outfit is owned from the start, so it shows XX and
		// Purchased, and the panel opens on the first item, the star.
		Assert.Equal(new[] { "stars", "normal_outfit", "gnome_outfit", "unihorn_outfit" }, shown.Select(i => i.item.id));
		Assert.Equal(new[] { "Upgrades", "Costumes" }, list.GetComponentsInChildren<UILabel>().Where(x => x.transform.parent.name.StartsWith("Category")).Select(x => x.text));
		Shop_Item star = shown[0], gnome = shown[2], unihorn = shown[3];
		Assert.Equal("$50", star.uiCost.text);
		Assert.Equal("", star.uiDescriptor.text);
		Assert.Equal("XX", shown[1].uiCost.text);
		Assert.Equal("Purchased", shown[1].uiDescriptor.text);
		Assert.Equal("New!", gnome.uiDescriptor.text);
		Assert.Equal("Star", detail.uiName.text);
		Assert.Equal("(star)9", stars.text);
		Assert.Equal("$150", gold.text);

		// the tenth star sells out the stars and recounts them
		Buy();
		// Checked right after the click, before any time passes.
		Assert.True(Object.FindObjectOfType<exSpriteAnimation>().IsPlaying());
		Engine.Run(1f);
		Assert.Equal(100, sg.Gold);
		Assert.Equal("(star)10", stars.text);
		Assert.Equal("$100", gold.text);
		Assert.Equal("Sold out", star.uiDescriptor.text);

		// an outfit uses up its presents and counts for its achievement
		Engine.Click(gnome.gameObject);
		Engine.Run(1f);
		Assert.Equal("Gnome Suit", detail.uiName.text);
		Buy();
		Engine.Run(1f);
		Assert.Equal(0, sg.Gold);
		Assert.Equal(1, sg.ItemList["gnome_outfit"].quantity);
		Assert.Equal(0, sg.ItemList["present"].quantity);
		Assert.Equal(1, sg.GetCreateAchievement("ach_suit_looter").value);
		Assert.Equal("Purchased", gnome.uiDescriptor.text);
		// A bought outfit swaps the buy button for the purchased label.
		Assert.True(detail.uiPurchasedLabel.gameObject.activeSelf);
		Assert.False(detail.uiBuyButton.gameObject.activeSelf);

		// without the gold nothing changes: the panel shakes and UI_No plays
		Engine.Click(unihorn.gameObject);
		Engine.Run(1f);
		Buy();
		Assert.Equal(0, sg.ItemList["unihorn_outfit"].quantity);
		Assert.Equal(2, sg.ItemList["wisp"].quantity);
		Assert.Equal(0, sg.Gold);
		Assert.NotNull(detail.GetComponent<iTween>());
		Assert.Contains(GM.SM.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "UI_No");
	}
}
