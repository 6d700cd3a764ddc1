/*
 * Builds a level at scene start from a tile-map XML resource, turning it into instantiated
 * GameObjects. Load parses the map size, world number, tileset image names, tile layers and object
 * groups into the map and tunnelMap grids and the mapLocations and mapObjects dictionaries.
 * Generate then instantiates the background, tiles, locations, objects and tutorial UI from that
 * data. Prefabs are resolved through tileToPrefabNameMapping and cached in allPrefabs, which lives
 * only during Awake. Tiles on the Dark and Light layers, and objects marked dark or light, are
 * handed to DarkTear_Behavior's realm lists, with dark ones disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Linq;
using System.Globalization;

/// <summary>
/// All work happens in Awake, so the inspector-assigned prefab fields must be set before the scene
/// loads; most are nulled once generation ends.
/// </summary>
public class Generate_Level : MonoBehaviour
{
	//serialized objects
	public Color[] overlayColorsByWorld;
	/// <summary>
	/// Indexed directly by the world number, like overlayColorsByWorld, so world 0 uses element 0.
	/// particlePrefabs is indexed by world - 1 instead, and world 0 gets no particles.
	/// </summary>
	public string[] bgPrefabNames;
	public List<GameObject> particlePrefabs;
	/// <summary>
	/// Instantiated in each cell of the 3x3 block around every tile on the Tunnel layer, except on
	/// cells that hold such a tile themselves.
	/// </summary>
	public GameObject tunnelPrefab;
	public GameObject dialogTriggerPrefab;
	public GameObject doorButtonPrefab;

	//ints
	private int defaultLayer;
	/// <summary>
	/// GenerateOneTileOrObject moves objects with solid colliders from defaultLayer to this layer.
	/// </summary>
	private int wallLayer;

	//atlas data
	private List<TilesetTile> tileset = new List<TilesetTile>(50); //index starts at 1

	//dictionary
	Dictionary<string, GameObject> allPrefabs;
	/// <summary>
	/// Maps tileset image names to Resources prefab paths. Names missing here are loaded under
	/// their own name. Several entries share one prefab, such as every ground_*_repeater going to
	/// "Ground"; GenerateTiles then picks the sprite by passing the tile name as spriteOverride.
	/// </summary>
	static Dictionary<string, string> tileToPrefabNameMapping = new Dictionary<string, string>()
	{
		{ "ground_ice_end", "Ground End" },
		{ "ground_ice_repeater", "Ground" },
		{ "ground_lava_end", "Ground End" },
		{ "ground_lava_repeater", "Ground" },
		{ "ground_pit_end", "Ground End" },
		{ "ground_pit_repeater", "Ground" },
		{ "ground_rock_end", "Ground End" },
		{ "ground_rock_repeater", "Ground" },
		{ "ground_water_end", "Ground End" },
		{ "ground_water_repeater", "Ground" },
		{ "dirt_c", "Dirt Path" },
		{ "dirt_c_b", "Dirt Path" },
		{ "dirt_c_l", "Dirt Path" },
		{ "dirt_c_r", "Dirt Path" },
		{ "dirt_c_t", "Dirt Path" },
		{ "dirt_s_1", "Dirt Path" },
		{ "dirt_s_2", "Dirt Path" },
		{ "dirt_s_3", "Dirt Path" },
		{ "dirt_s_4", "Dirt Path" },
		{ "dirt", "Dig Spot" },
		{ "coin", "GoldCoin" },
		{ "hitswitch_off", "HitSwitch" },
		{ "pressureplate_off", "PressurePlate" },
		{ "trunk", "Tree Trunk" },
		{ "ivy0001", "Ivy" },
		{ "sign_readable", "Sign" },
		{ "lilWillis0001", "CagedVillager" },
		{ "mushrooms0009", "Mushrooms" },
		{ "HucklebaumStatic", "Characters/HucklebaumStatic" },
		{ "poe", "Characters/Poe" },
		{ "Yuckchuck", "Characters/Yuckchuck" },
		{ "Codger", "Characters/Codger" },
		{ "Awky", "Characters/Awky" },
		{ "Hue", "Characters/Hue" },
		{ "WattsonStatic", "Characters/WattsonStatic" },
		{ "TerranceStatic", "Characters/TerranceStatic" },
		{ "ClaudeStatic", "Characters/ClaudeStatic" },
		{ "PipStatic", "Characters/PipStatic" },
		{ "Krackles", "Characters/Krackles" },
		{ "Morvoth", "Characters/Morvoth" },
		{ "BooginKingStatic", "Characters/BooginKingStatic" },
		{ "bush1", "bush" },
		{ "rocks1", "Rocks" },
		{ "small_rocks", "Small Rocks" },
		{ "trees", "Pine Trees" },
		{ "yellow_hills", "Yellow Hills" }
	};

	//map dimensions
	int world;
	/// <summary>
	/// Taken from prefix_strings by world index. Wall prefab names are matched against it, so for
	/// world 1 the empty prefix makes plain "wall_end" and "wall_repeater" match.
	/// </summary>
	string world_prefix = "";
	/// <summary>
	/// Shared counter behind UniqueID, used for both unnamed locations and unnamed objects.
	/// </summary>
	int uniqueID;
	/// <summary>
	/// Indexed [x, y] in map cells, then by a TileLayer value; each inner array has numLayers slots
	/// and is allocated lazily in Load.
	/// </summary>
	MapTile[,][] map;
	/// <summary>
	/// A cell holding a Tunnel-layer tile gets a bare MapTile with a null prefab, which marks it as
	/// taken. Its neighbours get tunnelPrefab entries, so tunnels surround dirt but are never
	/// spawned on it.
	/// </summary>
	MapTile[,] tunnelMap;
	int mapWidth;
	int mapHeight;
	/// <summary>
	/// Uses integer division before scaling: a width of 21 gives -(10) * xAxisGridSize, which
	/// centres the map on the origin to within half a cell.
	/// </summary>
	float halfMapWidthOffset;
	float halfMapHeightOffset;
	/// <summary>
	/// Each GoldCoin takes the next value, in mapObjects iteration order. That id selects a bit of
	/// the level's goldMask.
	/// </summary>
	private int goldIdIndex;

	/// <summary>
	/// Keyed by location name; Dictionary.Add throws on a duplicate name.
	/// </summary>
	Dictionary<string, MapLocation> mapLocations;
	Dictionary<string, MapObject> mapObjects;

	private static Dictionary<string, int> dm;
	private static Dictionary<string, int> dn;

	/// <summary>
	/// Indexed by the map's "world" property, so that value must be 0 to 4.
	/// </summary>
	string[] prefix_strings = { "indoor", "", "PP_", "AA_", "DL_" };

	/// <summary>
	/// Load must finish before Generate, because Generate reads only the grids and dictionaries
	/// that Load fills.
	/// </summary>
	void Awake()
	{
		allPrefabs = new Dictionary<string, GameObject>();
		defaultLayer = LayerMask.NameToLayer("Default");
		wallLayer = LayerMask.NameToLayer("Wall");

		InitLevel();
		Load();
		Generate();

		// Dropping these references right after generation lets Resources.UnloadUnusedAssets
		// release prefabs that no live object uses. Any later call to GetPrefabByTileName would
		// then fail on the null cache.
		allPrefabs = null;
		particlePrefabs = null;
		tunnelPrefab = null;
		dialogTriggerPrefab = null;
		doorButtonPrefab = null;

		Resources.UnloadUnusedAssets();
	}

	void Start()
	{
		// A non-empty cutscene id takes precedence over normal level start.
		if (Cutscene_Manager.instance != null && Cutscene_Manager.cutsceneID != "")
		{
			Cutscene_Manager.instance.StartCutscene();
		}
		else if (Scene_Manager.instance != null)
		{
			Scene_Manager.instance.StartLevel();
		}
	}

	void InitLevel()
	{
		// Level "3_0_5" fires its event before InitDarkRealm runs.
		if (Scene_Manager.instance != null && Scene_Manager.selectedLevel != null &&
			Scene_Manager.selectedLevel.id == "3_0_5")
		{
			GM.SG.TriggerEvent("dark_realm_unlocked");
		}
		DarkTear_Behavior.InitDarkRealm();
		
		goldIdIndex = 0;
		// Reset here because GenerateObjects adds one per Cake or Present object.
		Cake_Count.cakeCount = 0;
	}

	void Load()
	{
		// dataPath stays "" when there is no Scene_Manager, so the resource path becomes "/" +
		// level.
		string level = "";
		string dataPath = "";
		if(Scene_Manager.instance != null)
		{
			if(Scene_Manager.selectedLevel != null && Scene_Manager.selectedLevel.type == SGLevel.LevelType.cutscene)
			{
				dataPath = "LevelDataCutscenes";
			}
			else
			{
				dataPath = "LevelData";
			}
			
		}

		// The level name follows the same priority as Start: cutscene id, then the selected level,
		// then the default.
		if (Cutscene_Manager.instance != null && Cutscene_Manager.cutsceneID != "")
		{
			level = Cutscene_Manager.cutsceneID;
		}
		else if (Scene_Manager.instance != null && Scene_Manager.selectedLevel != null)
		{
			level = Scene_Manager.selectedLevel.id;
		}
		else
		{
			// Falls back to level "1_1_1" and stores it as the selected level.
			// GetPrefabByTileName, the gold mask check and GenerateTutorial all dereference
			// Scene_Manager.selectedLevel.
			level = "1_1_1";
			Scene_Manager.selectedLevel = GM.SG.GetLevel(level);
		}

		// If the resource is missing, Resources.Load returns null and the next line throws.
		TextAsset txtAsset = (TextAsset)Resources.Load(dataPath + "/" + level, typeof(TextAsset));
		string xmlText = txtAsset.text;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xmlText);

		XmlNode mapnode = doc.SelectSingleNode("/map");

		// The width and height attributes are required; int.Parse throws if either is missing or
		// not an integer.
		mapWidth = int.Parse(mapnode.Attributes["width"].Value);
		mapHeight = int.Parse(mapnode.Attributes["height"].Value);
		this.halfMapWidthOffset = -(mapWidth / 2) * GM.xAxisGridSize;
		this.halfMapHeightOffset = -(mapHeight / 2) * GM.yAxisGridSize;

		XmlNodeList mapnodelist_properties = mapnode.SelectNodes("properties/property");

		foreach (XmlNode node in mapnodelist_properties)
		{
			
			// Of the map-level properties, only "world" is read; others are ignored.
			if (node.Attributes["name"].Value == "world")
			{
				
				world = int.Parse(node.Attributes["value"].Value);
				world_prefix = prefix_strings[world];

				// The check relies on UnityEngine.Object's bool conversion, so an unassigned slot
				// in particlePrefabs skips the effect. The effect is parented to the camera, 200
				// units ahead, and follows it.
				if(world != 0 && this.particlePrefabs[world - 1])
				{
					GameObject go = (GameObject)Instantiate(this.particlePrefabs[world - 1]);
					go.transform.parent = Camera.main.transform;
					go.transform.localPosition = new Vector3(0, 0, 200f);
				}
			}
		}

		string tilename = "";
		TilesetTile tt = new TilesetTile();
		tt.name = "";
		tt.width = 0;
		tt.height = 0;

		XmlNodeList mapnodelist_tilesets = mapnode.SelectNodes("tileset");
		tileset.Add(tt);

		//assume first 4 tileset nodes are what we want
		for (int i = 0; i < 4; i++)
		{
			//get tilesets in order
			XmlNode tilesetNode = mapnodelist_tilesets[i];

			//get tiles from tileset
			XmlNodeList tile_list = tilesetNode.SelectNodes("tile");

			foreach (XmlNode tile_node in tile_list)
			{
				//ignore tile's id and image width/height
				tilename = tile_node.SelectSingleNode("image").Attributes["source"].Value;
				// An image source "../art/ground_rock_end.png" becomes "ground_rock_end.png" here
				// and then "ground_rock_end". A name without a '.' makes Substring throw.
				tilename = tilename.Split('/').Last();
				tilename = tilename.Substring(0, tilename.IndexOf('.'));

				tt = new TilesetTile();
				tt.name = tilename;
				tt.tileset = tilesetNode.Attributes["name"].Value;
				tt.width = int.Parse(tilesetNode.Attributes["tilewidth"].Value);
				tt.height = int.Parse(tilesetNode.Attributes["tileheight"].Value);
				tileset.Add(tt);
			}

		}
		XmlNodeList mapnodelist_layers = mapnode.SelectNodes("layer");
		map = new MapTile[mapWidth, mapHeight][];
		tunnelMap = new MapTile[mapWidth, mapHeight];
		MapTile mt = null;
		int x; int y; int gid;
		XmlNodeList maptilenodelist_dataTile;
		XmlNode maptilenode_dataTile;

		TileLayer layer;
		foreach (XmlNode node in mapnodelist_layers)
		{
			maptilenodelist_dataTile = node.SelectSingleNode("data").SelectNodes("tile");
			// "Tunnel" maps to the Dirt slot, and any unrecognised layer name maps to Both. Two
			// layers that map to the same slot overwrite each other cell by cell, with the later
			// layer winning.
			switch (node.Attributes["name"].Value)
			{
				case "Dark":
					layer = TileLayer.Dark;
					break;
				case "Light":
					layer = TileLayer.Light;
					break;
				case "Tunnel":
					layer = TileLayer.Dirt;
					break;
				default:
					layer = TileLayer.Both;
					break;
			}
			for (y = 0; y < mapHeight; y++)
			{
				for (x = 0; x < mapWidth; x++)
				{
					if (map[x, y] == null)
					{
						// Allocated on first touch, so every cell gets an array even if all of its
						// layers are empty. GenerateTiles depends on that.
						map[x, y] = new MapTile[numLayers];
					}

					// Tile data is row-major: with mapWidth 20, cell (3, 2) reads entry 2 * 20 + 3
					// = 43. The list must hold at least width * height entries.
					maptilenode_dataTile = maptilenodelist_dataTile[y * mapWidth + x];
					tilename = maptilenode_dataTile.Attributes["gid"].Value;
					gid = int.Parse(tilename);
					// gid 0 is an empty cell and leaves the slot null.
					if (gid != 0)
					{
						mt = new MapTile();
						mt.x = x;
						mt.y = y;
						mt.layer = (int)layer;
						mt.id = gid;
						mt.type = tileset[mt.id];
						mt.prefab = GetPrefabByTileName(mt.type.name);

						map[x, y][mt.layer] = mt;

						if (layer == TileLayer.Dirt)
						{
							tunnelMap[x, y] = new MapTile();
							for (int i = -1; i < 2; i++)
							{
								for (int j = -1; j < 2; j++)
								{
									int locX = x + i; int locY = y + j;
									if (locX >= 0 && locX < mapWidth && locY >= 0 && locY < mapHeight && tunnelMap[locX, locY] == null)
									{
										MapTile surroundingTile = new MapTile();
										surroundingTile.layer = mt.layer;
										surroundingTile.id = -1;
										surroundingTile.prefab = tunnelPrefab;
										surroundingTile.x = locX;
										surroundingTile.y = locY;

										tunnelMap[locX, locY] = surroundingTile;
									}
								}
							}
						}
					}
				}
			}

		}

		//add locations and objects to map arrays
		XmlNodeList mapnodelist_objectGroup = mapnode.SelectNodes("objectgroup");

		//locations
		XmlNodeList XN_locationList = mapnodelist_objectGroup[0].SelectNodes("object");
		// The first objectgroup always holds locations and every later group holds objects. The
		// map needs at least one objectgroup, or the indexing above fails.
		mapLocations = new Dictionary<string, MapLocation>(10);
		MapLocation loc;
		
		foreach (XmlNode XNLoc in XN_locationList)
		{
			loc = new MapLocation();
			// The invariant culture makes "12.5" parse the same under any system locale. Width and
			// height must be integers, though.
			loc.x = float.Parse(XNLoc.Attributes["x"].Value, CultureInfo.InvariantCulture);
			loc.y = float.Parse(XNLoc.Attributes["y"].Value, CultureInfo.InvariantCulture);
			loc.width = int.Parse(XNLoc.Attributes["width"].Value);
			loc.height = int.Parse(XNLoc.Attributes["height"].Value);
			if (XNLoc.Attributes["name"] != null)
			{
				loc.name = XNLoc.Attributes["name"].Value;
			}
			else
			{
				// An unnamed location gets a name such as "MapLocation_0003" from the shared
				// counter.
				loc.name = ("MapLocation_" + UniqueID());
			}

			// Only locations whose names start with "dialog" read properties: "dialogs" and
			// "scale" are split on commas. GenerateLocations later parses scale[0] and scale[1] as
			// integers.
			if (loc.name.StartsWith("dialog") && XNLoc.SelectSingleNode("properties") != null)
			{
				foreach (XmlNode prop in XNLoc.SelectSingleNode("properties").SelectNodes("property"))
				{
					if (prop.Attributes["name"].Value == "dialogs")
					{
						loc.dialogs = prop.Attributes["value"].Value.Split(',');
					}
					if (prop.Attributes["name"].Value == "scale")
					{
						loc.scale = prop.Attributes["value"].Value.Split(',');
					}
				}
			}

			mapLocations.Add(loc.name, loc);
		}

		//objects
		mapObjects = new Dictionary<string, MapObject>(20);
		MapObject mo;
		int groupIndex;
		XmlNodeList XN_objectList;
		// Starts at 1 because group 0 was read above as locations.
		for (groupIndex = 1; groupIndex < mapnodelist_objectGroup.Count; groupIndex++)
		{
			XN_objectList = mapnodelist_objectGroup[groupIndex].SelectNodes("object");
			foreach (XmlNode XNObj in XN_objectList)
			{
				mo = new MapObject();
				mo.x = float.Parse(XNObj.Attributes["x"].Value, CultureInfo.InvariantCulture);
				mo.y = float.Parse(XNObj.Attributes["y"].Value, CultureInfo.InvariantCulture);

				// Every object in these groups must carry a gid attribute; without one, the Value
				// access throws.
				mo.id = int.Parse(XNObj.Attributes["gid"].Value);

				if (XNObj.Attributes["name"] != null)
				{
					mo.name = XNObj.Attributes["name"].Value;
				}
				else
				{
					// Unnamed objects get a bare four-digit name such as "0005". Their numbers
					// never collide with location names, since both draw from the same counter.
					mo.name = UniqueID();
				}

				mo.properties = new Dictionary<string, string>();
				if (XNObj.SelectSingleNode("properties") != null)
				{
					foreach (XmlNode prop in XNObj.SelectSingleNode("properties").SelectNodes("property"))
					{
						// If a property name repeats, the later value overwrites the earlier one.
						mo.properties[prop.Attributes["name"].Value] = prop.Attributes["value"].Value;
					}
				}
				
				mo.type = tileset[mo.id];
				// gid 0 resolves to the placeholder entry and leaves the prefab null.
				if (mo.id != 0)
				{
					mo.prefab = GetPrefabByTileName(mo.type.name);
				}
				else
				{
					mo.prefab = null;
				}

				mapObjects.Add(mo.name, mo);
			}
		}
	}

	void Generate()
	{
		// The main camera must have a child named "BG shader overlay" with an exSprite; otherwise
		// this line throws.
		GameObject bgblur = Camera.main.transform.FindChild("BG shader overlay").gameObject;
		bgblur.GetComponent<exSprite>().color = this.overlayColorsByWorld[this.world];
		if(Application.loadedLevelName == "level" || Application.loadedLevelName == "cutscene")
		{
			bgblur.transform.position = new Vector3(0, 0, GM.groundHeight + GM.yAxisGridSize * 2f);
		}
		// Locations are generated before objects because Growdi waypoints read the positions of
		// location GameObjects. Tiles come earlier still, since they set the map bounds.
		GenerateBackground();
		GenerateTiles();
		GenerateLocations();
		GenerateObjects();
		GenerateTutorial();
	}

	void GenerateBackground()
	{
		Transform binBackground = (new GameObject("Background_Bin")).transform;
		GameObject backgroundTile;
		// Steps of 3 cells, reaching 12 rows and 15 columns past every edge. Each background piece
		// is placed as a tile at a fixed depth, three grid rows past groundHeight.
		for (int j = -12; j <= mapHeight + 12; j += 3)
		{
			for (int i = -15; i <= mapWidth + 15; i += 3)
			{
				backgroundTile = GenerateOneTileOrObject(i, j, GetPrefabByTileName(this.bgPrefabNames[world]), true, GM.groundHeight + (3 * GM.yAxisGridSize));
				backgroundTile.transform.parent = binBackground;
			}
		}
	}

	/// <summary>
	/// Matches the four TileLayer values, which serve directly as indices into each map cell's
	/// array.
	/// </summary>
	static int numLayers = 4;

	void GenerateLocations()
	{
		Vector3 pos;
		foreach (MapLocation loc in mapLocations.Values)
		{
			pos = PositionFromLocationCoordinates(loc.x, loc.y, loc.width, loc.height);
			// Depth is derived from the world y, the same rule GenerateOneTileOrObject applies
			// when no z override is given.
			pos.z = pos.y + GM.zOffset;
			if (loc.name.StartsWith("dialog"))
			{
				loc.go = Instantiate(dialogTriggerPrefab, pos, Quaternion.identity) as GameObject;
				loc.go.name = loc.name;
				loc.tr = loc.go.transform;
				loc.go.GetComponent<Dialog_Trigger>().dialogNames = loc.dialogs;
				if (loc.scale != null)
				{
					// A scale of "3,2" gives a box of 3 cells wide, 2 cells tall and 4 cells deep,
					// since the depth is the height in cells plus 2.
					loc.go.GetComponent<BoxCollider>().size = new Vector3(GM.xAxisGridSize * int.Parse(loc.scale[0]),
													GM.yAxisGridSize * int.Parse(loc.scale[1]),
													GM.yAxisGridSize * (int.Parse(loc.scale[1]) + 2));
				}
			}
			else if (loc.name.StartsWith("door"))
			{
				loc.go = Instantiate(doorButtonPrefab, pos, Quaternion.identity) as GameObject;
				loc.go.name = loc.name;
				loc.tr = loc.go.transform;
				// Skips the first five characters, which are "door" and one separator: "door_2_1"
				// yields "2_1". A name of exactly "door" makes Substring throw.
				loc.go.GetComponent<Door_Bubble>().levelName = loc.name.Substring(5);
			}
			else
			{
				loc.go = new GameObject(loc.name);
				loc.tr = loc.go.transform;
				loc.tr.position = pos;
			}

			//change tag from Untagged to MapLocation
			if (loc.name.StartsWith("spawn"))
			{
				loc.go.tag = "Spawn";
			}
			else
			{
				loc.go.tag = "MapLocation";
			}
		}
	}
	
	void GenerateObjects()
	{
		Transform binDoodads = (new GameObject("Doodad_Bin")).transform;
		Transform binEnemies = (new GameObject("Enemy_Bin")).transform;

		foreach (MapObject obj in mapObjects.Values)
		{
			// Objects are placed by map coordinates (isTile false), so their position depends on
			// the sprite size and offset.
			obj.go = GenerateOneTileOrObject(obj.x, obj.y, obj.prefab);
			obj.go.name = obj.go.name + "_" + obj.name;
			obj.tr = obj.go.transform;
			obj.sprite = obj.go.GetComponent<exSprite>();
			obj.tr.Translate(0, 0, -1);

			if(obj.type.tileset == "Doodads")
			{
				obj.tr.parent = binDoodads;
			}
			else if (obj.type.tileset == "Enemies")
			{
				obj.tr.parent = binEnemies;
			}
		}

		// This second pass runs only after every object exists, so "targets" can resolve names of
		// objects defined later in the file. An unknown target name throws KeyNotFoundException.
		foreach (MapObject obj in mapObjects.Values)
		{

			if (obj.prefab.name == "PressurePlate" || obj.prefab.name == "HitSwitch")
			{
				Pressure_Plate pp = obj.go.GetComponent<Pressure_Plate>();
				if (obj.properties.ContainsKey("targets"))
				{
					string[] targs = obj.properties["targets"].Split(',');
					pp.targets = new GameObject[targs.Length];
					for (int i = 0; i < targs.Length; i++)
					{
						pp.targets[i] = mapObjects[targs[i]].go;
					}
				}
				else
				{
					pp.targets = new GameObject[0];
				}
				if (obj.properties.ContainsKey("timer"))
				{
					// Without a "timer" property the timer is 0.
					pp.timer = float.Parse(obj.properties["timer"], CultureInfo.InvariantCulture);
				}
				else
				{
					pp.timer = 0;
				}

				if (obj.prefab.name == "HitSwitch")
				{
					obj.tr.Translate(0, 0, GM.yAxisGridSize * 0.5f);
				}
				else
				{
					obj.tr.Translate(0, 0, GM.yAxisGridSize * 2f);
				}
			}
			else if (obj.prefab.name == "DarkRealmTear")
			{
				DarkTear_Behavior dt = obj.go.GetComponent<DarkTear_Behavior>();
				if (obj.properties.ContainsKey("destroy"))
				{
					dt.destroyOnUse = true;
				}
				else
				{
					dt.destroyOnUse = false;
				}

				obj.tr.Translate(0, 0, GM.yAxisGridSize * 2f);
			}
			else if (obj.prefab.name == "Block" || obj.prefab.name == "DarkShard")
			{
				Pushed_Object_Behavior po = obj.go.GetComponent<Pushed_Object_Behavior>();

				if(obj.properties.ContainsKey("respawn"))
				{
					po.respawn = true;
					float respawnTime;
					// A "respawn" property turns respawn on even when its value is empty or
					// non-numeric; in that case the timer falls back to 3 seconds.
					if(float.TryParse(obj.properties["respawn"], NumberStyles.Float, CultureInfo.InvariantCulture, out respawnTime))
					{
						po.respawnTimer = respawnTime;
					}
					else
					{
						po.respawnTimer = 3f;
					}
				}
			}
			else if (obj.prefab.name == "Mushrooms")
			{
				// Fixed per-prefab nudges in world units, applied on top of the placement from
				// GenerateOneTileOrObject.
				obj.tr.Translate(17, -65, GM.yAxisGridSize * 2f - 65);
			}
			else if (obj.prefab.name == "Ivy")
			{
				obj.tr.Translate(9, 14, GM.yAxisGridSize * 0.07f + 14);
			}
			else if (obj.prefab.name == "Crystals")
			{
				obj.tr.Translate(-16, -6, -6);
			}
			else if (obj.prefab.name == "Spikes")
			{
				Spike_Behavior sb = obj.go.GetComponent<Spike_Behavior>();
				if (obj.properties.ContainsKey("disabled"))
				{
					sb.upByDefault = false;
				}
				else
				{
					sb.upByDefault = true;
				}
				if (obj.properties.ContainsKey("toggle"))
				{
					sb.multiPlateToggle = true;
				}
				else
				{
					sb.multiPlateToggle = false;
				}
				if (obj.properties.ContainsKey("count"))
				{
					// Without "count", activatesRequired keeps whatever value the prefab had.
					sb.activatesRequired = int.Parse(obj.properties["count"]);
				}
				obj.tr.Translate(0, 20, GM.yAxisGridSize * 0.07f + 20);
			}
			else if (obj.prefab.name == "Growdi")
			{
				Growdi_Behavior gd = obj.go.GetComponent<Growdi_Behavior>();
				if (obj.properties.ContainsKey("waypoints"))
				{
					string[] waypts = obj.properties["waypoints"].Split(',');
					for (int i = 0; i < waypts.Length; i++)
					{
						// Each comma-separated name must be a key in mapLocations. The position
						// comes from the GameObject that GenerateLocations built.
						gd.waypoints.Add(mapLocations[waypts[i]].go.transform.position);
					}
				}
				if(obj.properties.ContainsKey("respawn"))
				{
					gd.respawn = true;
					float respawnTime;
					if(float.TryParse(obj.properties["respawn"], NumberStyles.Float, CultureInfo.InvariantCulture, out respawnTime))
					{
						gd.respawnTimer = respawnTime;
					}
					else
					{
						gd.respawnTimer = 3f;
					}
				}
			}
			else if (obj.prefab.name == "Goolog")
			{
				Goolog_Behavior gb = obj.go.GetComponent<Goolog_Behavior>();
				if(obj.properties.ContainsKey("respawn"))
				{
					gb.respawn = true;
					float respawnTime;
					if(float.TryParse(obj.properties["respawn"], NumberStyles.Float, CultureInfo.InvariantCulture, out respawnTime))
					{
						gb.respawnTimer = respawnTime;
					}
					else
					{
						gb.respawnTimer = 3f;
					}
				}

			}
			else if (obj.prefab.name == "Cake" || obj.prefab.name == "Present")
			{
				// Counts one for each Cake or Present. GetPrefabByTileName swaps Cake for Present
				// in present-type levels, so both names can occur.
				Cake_Count.cakeCount++;
			}
			else if (obj.prefab.name == "GoldCoin")
			{
				Gold_Behavior gold = obj.go.GetComponent<Gold_Behavior>();
				// Coins are numbered 0, 1, 2 and so on in iteration order, and the value is then
				// incremented. A set bit in goldMask untags the coin: with mask 5 (bits 0 and 2),
				// coins 0 and 2 become Untagged.
				gold.goldID = goldIdIndex;
				goldIdIndex++;

				if(obj.properties.ContainsKey("value"))
				{
					gold.goldValue = int.Parse(obj.properties["value"]);
				}

				if ( (Scene_Manager.selectedLevel.goldMask & (1 << gold.goldID)) != 0)
				{
					gold.tag = "Untagged";
				}
				obj.tr.Translate(0, 110, 110);
			}
			else if (obj.prefab.name == "Chest")
			{
				// The Chest and Sign components are looked up in children, so they may sit below
				// the prefab root.
				Chest_Behavior cb = obj.go.GetComponentInChildren<Chest_Behavior>();

				if (obj.properties.ContainsKey("reward"))
				{
					cb.reward = obj.properties["reward"];
				}
				else
				{
					// Defaults to a reward of "gold" with a count of 1.
					cb.reward = "gold";
				}

				if (obj.properties.ContainsKey("count"))
				{
					cb.rewardCount = int.Parse(obj.properties["count"]);
				}
				else
				{
					cb.rewardCount = 1;
				}
			}
			else if (obj.prefab.name == "Gate")
			{
				obj.tr.Translate(0, 0, GM.yAxisGridSize * -.21f);
			}
			else if (obj.prefab.name == "Sign" || obj.prefab.name == "u_messagebottle")
			{
				Dialog_Bubble db = obj.go.GetComponentInChildren<Dialog_Bubble>();

				if(obj.properties.ContainsKey("dialogName"))
				{
					// Replaces only the first entry, so the prefab's dialogNames array must
					// already have at least one element.
					db.dialogNames[0] = obj.properties["dialogName"];
				}
				
			}
			else if (obj.prefab.name == "LavaBubble")
			{
				Random_Animation_EXFrame randomFrame = obj.go.GetComponentInChildren<Random_Animation_EXFrame>();

				if(obj.properties.ContainsKey("delay"))
				{
					randomFrame.delay = float.Parse(obj.properties["delay"], CultureInfo.InvariantCulture);
				}
				obj.tr.Translate(0, 0, GM.yAxisGridSize * 2f);
			}
			else if (obj.prefab.name == "Zone Out Trigger")
			{
				Zone_Out_Trigger zot = obj.go.GetComponentInChildren<Zone_Out_Trigger>();

				if (obj.properties.ContainsKey("level"))
				{
					zot.levelName = obj.properties["level"];
				}
				if (obj.properties.ContainsKey("setnext"))
				{
					zot.setNextLevels = true;
				}
				else
				{
					zot.setNextLevels = false;
				}

			}
			else if (
				obj.prefab.name == "blockstump" || 
				obj.prefab.name == "tile_heartroot" ||
				obj.prefab.name == "tile_unicorn" ||
				obj.prefab.name == "tile_badger" ||
				obj.prefab.name == "tile_bubblefish"
			)
			{
				obj.tr.Translate(0, 0, GM.yAxisGridSize * 2f);
			}
			else if (obj.prefab.name == "Hue")
			{
				obj.tr.Translate(0, 0, GM.yAxisGridSize * -2f);
			}
			else if (obj.go.GetComponent<Collider>() == null)
			{
				obj.tr.Translate(0, 0, GM.yAxisGridSize * 2f);
			}

			// "dark" wins when both keys are present. Dark objects start inactive until the realm
			// switch turns them on.
			if (obj.properties.ContainsKey("dark"))
			{
				DarkTear_Behavior.DarkRealmObjects.Add(obj.go);
				obj.go.SetActive(false);
			}
			else if (obj.properties.ContainsKey("light"))
			{
				DarkTear_Behavior.LightRealmObjects.Add(obj.go);
			}
		}


	}

	/// <summary>
	/// Places every layer of every cell, row by row, then groups connected water and lava into
	/// bins. The map bounds are taken from the wall tiles only.
	/// </summary>
	void GenerateTiles()
	{
		// The bounds start at 0, so they always include the world origin, even when every wall
		// lies on one side of it.
		float minx = 0f;
		float maxx = 0f;
		float miny = 0f;
		float maxy = 0f;

		Transform binWall = (new GameObject("Wall_Bin")).transform;
		Transform binGround = (new GameObject("Ground_Bin")).transform;
		Transform binDirt = (new GameObject("Dirt_Bin")).transform;
		Transform binTunnel = (new GameObject("Tunnel_Bin")).transform;

		MapTile tile; MapTile tileBelow;
		GameObject overlapTile;

		for (int y = 0; y < mapHeight; y++)
		{
			for (int x = 0; x < mapWidth; x++)
			{
				for (int layer = 0; layer < numLayers; layer++)
				{
					tile = map[x, y][layer];
					if (tile != null)
					{
						// Ground and Dirt Path tiles share a prefab per kind, so the tile's own
						// image name is passed as spriteOverride. Ground and cliff tiles use fixed
						// depths instead of the y-derived z.
						if (tile.prefab.name.StartsWith("Ground"))
						{
							tile.go = GenerateOneTileOrObject(x, y, tile.prefab, true, GM.groundHeight, tile.type.name);
						}
						else if (tile.prefab.name.Contains("cliff_"))
						{
							tile.go = GenerateOneTileOrObject(x, y, tile.prefab, true, GM.groundHeight);
						}
						else if (tile.prefab.name == "Dirt Path")
						{
							tile.go = GenerateOneTileOrObject(x, y, tile.prefab, true, GM.groundHeight + GM.yAxisGridSize, tile.type.name);
						}
						else
						{
							tile.go = GenerateOneTileOrObject(x, y, tile.prefab, true);
							tile.sprite = tile.go.GetComponent<exSprite>();
						}
						tile.tr = tile.go.transform;

						overlapTile = null;

						if (tile.prefab.name.StartsWith(world_prefix + "wall"))
						{
							tile.tr.parent = binWall;
							Wall_Behavior wb = tile.go.GetComponent<Wall_Behavior>();
							if (wb != null)
							{
								// A wall records whether the Tunnel layer has a tile in the same
								// cell.
								if (map[x, y][(int)TileLayer.Dirt] != null)
								{
									wb.overDirt = true;
								}
								else
								{
									wb.overDirt = false;
								}
							}

							minx = Mathf.Min(minx, tile.tr.position.x - GM.xAxisGridSize / 2);
							maxx = Mathf.Max(maxx, tile.tr.position.x + GM.xAxisGridSize / 2);
							miny = Mathf.Min(miny, tile.tr.position.y - GM.yAxisGridSize / 2);
							maxy = Mathf.Max(maxy, tile.tr.position.y + GM.yAxisGridSize / 2);

							if (tile.prefab.name == world_prefix + "wall_repeater")
							{
								tile.tr.Translate(0, 0, GM.yAxisGridSize * -2f);
							}
							else if (tile.prefab.name == world_prefix + "wall_end")
							{
								// Row y + 1 is the row below on screen, because PositionFromTile
								// flips y. A wall end directly above another wall gets an extra
								// wall_repeater copy in its cell.
								if (y + 1 < mapHeight)
								{
									tileBelow = map[x, y + 1][layer];
									if (tileBelow != null && tileBelow.prefab.name.StartsWith(world_prefix + "wall"))
									{
										overlapTile = GenerateOneTileOrObject(x, y, GetPrefabByTileName(world_prefix + "wall_repeater"), true);
										overlapTile.name = world_prefix + "wall_overlapping";
										overlapTile.transform.parent = binWall;
										overlapTile.transform.Translate(0, 0, GM.yAxisGridSize * -2f);
										if (overlapTile.GetComponent<Wall_Behavior>() != null)
										{
											overlapTile.GetComponent<Wall_Behavior>().overDirt = wb.overDirt;
										}
									}
								}

								tile.tr.Translate(0, 0, GM.yAxisGridSize * -.38f);
							}
						}
						else if (tile.prefab.name == "Dirt Path")
						{
							tile.tr.parent = binDirt;
						}
						else if (tile.prefab.name.StartsWith("Ground"))
						{
							// The name is rebuilt from the image name: a "Ground End" tile of type
							// "ground_lava_end" becomes "lava End".
							tile.go.name = tile.go.name.Replace("Ground", tile.type.name.Split('_')[1]);
							// Water and lava tiles are left unparented here. The grouping pass
							// below only picks up tiles whose parent is still null.
							if (!tile.type.name.StartsWith("ground_water") && !tile.type.name.StartsWith("ground_lava"))
							{
								tile.tr.parent = binGround;
							}

							if (tile.prefab.name == "Ground End")
							{
								if (y + 1 < mapHeight)
								{
									tileBelow = map[x, y + 1][layer];
									if (tileBelow != null && tileBelow.prefab.name.StartsWith("Ground"))
									{
										// The overlap copy sits half a cell lower and uses the
										// tileset entry just after this tile's id as its sprite.
										// It is a child of the tile and is moved 1 unit forward.
										overlapTile = GenerateOneTileOrObject(x, y + 0.5f, tile.prefab, true, tile.tr.position.z, tileset[tile.id + 1].name);
										overlapTile.name = tile.type.name.Split('_')[1] + " Overlapping";
										overlapTile.transform.parent = tile.tr;
										overlapTile.transform.Translate(0, 0, -1);
									}
								}
							}
							else if (tile.prefab.name == "Ground")
							{
								if (y + 1 < mapHeight)
								{
									tileBelow = map[x, y + 1][layer];
									if (tileBelow != null && tileBelow.prefab.name == "Ground End")
									{
										overlapTile = GenerateOneTileOrObject(x, y + 0.5f, tile.prefab, true, tile.tr.position.z, tile.type.name);
										overlapTile.name = tile.type.name.Split('_')[1] + " Overlapping";
										overlapTile.transform.parent = tile.tr;
										overlapTile.transform.Translate(0, 0, -1);
									}
								}
							}

							// The overlap copy gets the same behaviour and tag as its tile, so
							// hazards cover the seam as well.
							if (tile.type.name.StartsWith("ground_water"))
							{
								tile.go.AddComponent<Water_Behavior>();
								if (overlapTile != null)
								{
									overlapTile.AddComponent<Water_Behavior>();
								}
							}
							else if (tile.type.name.StartsWith("ground_lava"))
							{
								tile.go.AddComponent<Water_Behavior>().isLava = true;
								tile.go.tag = "Lava";
								if (overlapTile != null)
								{
									overlapTile.AddComponent<Water_Behavior>().isLava = true;
									overlapTile.tag = "Lava";
								}
							}
							else if (tile.type.name.StartsWith("ground_pit"))
							{
								tile.go.AddComponent<Pit_Behavior>();
								if (overlapTile != null)
								{
									overlapTile.AddComponent<Pit_Behavior>();
								}
							}
						}

						// Overlap copies share their tile's realm. Dark tiles and their copies
						// start inactive.
						if (tile.layer == (int)TileLayer.Dark)
						{
							DarkTear_Behavior.DarkRealmObjects.Add(tile.go);
							tile.go.SetActive(false);
							if (overlapTile != null)
							{
								DarkTear_Behavior.DarkRealmObjects.Add(overlapTile);
								overlapTile.SetActive(false);
							}
						}
						else if (tile.layer == (int)TileLayer.Light)
						{
							DarkTear_Behavior.LightRealmObjects.Add(tile.go);
							if (overlapTile != null)
							{
								DarkTear_Behavior.LightRealmObjects.Add(overlapTile);
							}
						}

					}
				}

				MapTile tunnelTile = tunnelMap[x, y];
				// Skips cells with no entry and dirt cells, whose bare MapTile has a null prefab.
				if (tunnelTile != null && tunnelTile.prefab != null)
				{
						tunnelTile.go = GenerateOneTileOrObject(x, y, tunnelTile.prefab, true);
						tunnelTile.tr = tunnelTile.go.transform;
						tunnelTile.tr.parent = binTunnel;
				}
			}
		}
			// Each unparented water or lava tile starts a new numbered bin. For example, two
			// separate ponds on the same layer become "Water Bin 1" and "Water Bin 2".
			Transform waterBin;
			int waterBinNumber = 1;
			for (int y = 0; y < mapHeight; y++)
			{
				for (int x = 0; x < mapWidth; x++)
				{
					for (int layer = 0; layer < numLayers; layer++)
					{
						tile = map[x, y][layer];
						if (tile != null)
						{
							if (tile.go.tag == "Water" || tile.go.tag == "Lava")
							{
								if (tile.tr.parent == null)
								{
									waterBin = new GameObject("Water Bin " + waterBinNumber.ToString()).transform;
									SetParentForWaterNeighbors(tile, waterBin);
									waterBinNumber++;
								}
							}
						}
					}
				}
			}
		// The bounds passed also include 1.5 times the camera's current on-screen world extent.
		Vector3 screenBottomLeft = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 screenTopRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

		GM.SetMapBounds(minx, maxx, miny, maxy, (screenTopRight.x - screenBottomLeft.x) * 1.5f, (screenTopRight.y - screenBottomLeft.y) * 1.5f);
	}

	/// <summary>
	/// Instantiates the prefab, moves solid-collider objects to the wall layer, optionally swaps
	/// the sprite, then positions it. Tiles snap to the grid; objects use the map coordinates
	/// adjusted by sprite size and offset.
	/// </summary>
	GameObject GenerateOneTileOrObject(float x, float y, GameObject prefab, bool isTile = false, float zOverride = 0f, string spriteOverride = "")
	{
		GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.name = prefab.name;

		exSprite ex = go.GetComponent<exSprite>();

		//switch from Default to Wall layer
		if (go.layer == this.defaultLayer)
		{
			Collider col = go.GetComponent<Collider>();
			// Only non-trigger colliders on Default-layer roots qualify. Every child transform
			// moves with the root, so child colliders block on the wall layer too.
			if (col != null && !col.isTrigger)
			{
				go.layer = this.wallLayer;
				Transform[] children = go.GetComponentsInChildren<Transform>();
				foreach (Transform child in children)
				{
					child.gameObject.layer = this.wallLayer;
				}
			}
		}

		if (ex != null && spriteOverride != "")
		{
			ex.SetSprite(ex.atlas, ex.atlas.GetIndexByName(spriteOverride), false);
		}

		Vector3 pos;
		if (isTile)
		{
			pos = PositionFromTile(x, y);
			// A sprite taller than one cell is raised by half the excess so it still sits on its
			// cell. A sprite 3 cells tall goes up by 1 cell. Prefabs named "BG" are exempt.
			if(ex != null && ex.height > GM.yAxisGridSize && prefab.name != "BG")
			{
				pos.y += (ex.height - GM.yAxisGridSize) / 2;
			}
		}
		else
		{
			if (ex != null)
			{
				pos = PositionFromCoordinates(x, y, ex.width, ex.height);
				pos.x -= ex.offset.x;
				pos.y -= ex.offset.y;
			}
			else
			{
				pos = PositionFromCoordinates(x, y);
			}
		}

		// A zOverride of exactly 0 means "derive from y", so a depth of 0 cannot be forced through
		// this parameter.
		if (zOverride == 0)
		{
			pos.z = pos.y + GM.zOffset;
		}
		else
		{
			pos.z = zOverride;
		}

		go.transform.position = pos;
		return go;
	}

	void GenerateTutorial()
	{
		int stage = 0;
		// A tutorial is shown only the first time level 1-1 or 1-5 is played, and only when
		// Input_Manager.useWaypoints is set.
		if(Scene_Manager.selectedLevel.name == "1-1" && Scene_Manager.selectedLevel.played == 0)
		{
			stage = 20;
		}
		else if(Scene_Manager.selectedLevel.name == "1-5" && Scene_Manager.selectedLevel.played == 0)
		{
			stage = 30;
		}

		if(stage != 0 && Input_Manager.useWaypoints)
		{
			Tutorial_UI tutUI = ((GameObject)Instantiate(Resources.Load<GameObject>("UI Tut (2D)"), new Vector3(0,4000,0), Quaternion.identity)).GetComponent<Tutorial_UI>();
			tutUI.stage = stage;
		}
	}


	void SetParentForWaterNeighbors(MapTile tile, Transform parent)
	{
		// Stops at empty cells, tiles that are neither Water nor Lava, and tiles already parented.
		// The parent check keeps the recursion from revisiting tiles.
		if (tile == null || ((tile.go.tag != "Water" && tile.go.tag != "Lava") || tile.tr.parent != null))
		{
			return;
		}

		tile.tr.parent = parent;

		// Spreads to the four edge neighbours on the same layer only, so tiles that touch
		// diagonally end up in different bins.
		if (tile.x + 1 < mapWidth)
		{
			SetParentForWaterNeighbors(map[tile.x + 1, tile.y][tile.layer], parent);
		}
		if (tile.x - 1 >= 0)
		{
			SetParentForWaterNeighbors(map[tile.x - 1, tile.y][tile.layer], parent);
		}
		if (tile.y + 1 < mapHeight)
		{
			SetParentForWaterNeighbors(map[tile.x, tile.y + 1][tile.layer], parent);
		}
		if (tile.y - 1 >= 0)
		{
			SetParentForWaterNeighbors(map[tile.x, tile.y - 1][tile.layer], parent);
		}
	}

	Vector3 PositionFromTile(float x, float y)
	{
		// Map y grows downward and world y upward. With mapHeight 10 and grid height g, row 0
		// lands at 10g - 5g = 5g and row 9 at g - 5g = -4g.
		return new Vector3(x * GM.xAxisGridSize + halfMapWidthOffset,
							(mapHeight - y) * GM.yAxisGridSize + halfMapHeightOffset,
							0f);
	}

	Vector3 PositionFromCoordinates(float x, float y, float width = 0f, float height = 0f)
	{
		if (width == 0) width = GM.xAxisGridSize;
		if (height == 0) height = GM.yAxisGridSize;

		// Centres a width x height box. Subtracting half the height from y means an object's y is
		// taken as its bottom edge; a size of 0 defaults to one cell.
		return new Vector3(x + width / 2 - GM.xAxisGridSize / 2 + halfMapWidthOffset,
							mapHeight * GM.yAxisGridSize - (y - height / 2 - GM.yAxisGridSize / 2) + halfMapHeightOffset,
							0f);
	}

	Vector3 PositionFromLocationCoordinates(float x, float y, float width = 0f, float height = 0f)
	{
		if (width == 0) width = GM.xAxisGridSize;
		if (height == 0) height = GM.yAxisGridSize;

		// Differs from PositionFromCoordinates only by adding half the height, so a location's y
		// is taken as its top edge.
		return new Vector3(x + width / 2 - GM.xAxisGridSize / 2 + halfMapWidthOffset,
							mapHeight * GM.yAxisGridSize - (y + height / 2 - GM.yAxisGridSize / 2) + halfMapHeightOffset,
							0f);
	}

	string UniqueID()
	{
		// Post-increment with four-digit padding: a counter at 7 returns "0007" and moves to 8.
		return (uniqueID++).ToString("D4");
	}

	GameObject GetPrefabByTileName(string name)
	{
		string newName = "";
		if (!tileToPrefabNameMapping.TryGetValue(name, out newName))
		{
			newName = name;
		}

		// In present-type levels, any prefab named "cake", in any letter case, loads "Present"
		// instead.
		if(Scene_Manager.selectedLevel.cakeType == SGLevel.CakeType.present && newName.ToLower() == "cake")
		{
			newName = "Present";
		}

		GameObject go;
		if (allPrefabs.TryGetValue(newName, out go))
		{
			return go;
		}
		else
		{
			// The loaded result is cached even when Resources.Load finds nothing, so later
			// requests for the same name return that null from the cache.
			go = Resources.Load<GameObject>(newName);
			allPrefabs.Add(newName, go);
			return go;
		}
	}

	/// <summary>
	/// The values double as indices into each map cell's array, so they must stay within 0 to
	/// numLayers - 1.
	/// </summary>
	enum TileLayer
	{
		Both = 0,
		Light = 1,
		Dark = 2,
		Dirt = 3
	}

	/// <summary>
	/// One entry per tileset image. Its tileset name decides whether an object goes into the Doodad
	/// or Enemy bin.
	/// </summary>
	class TilesetTile
	{
		public string name;
		public string tileset;
		public int width;
		public int height;
	}

	/// <summary>
	/// One placed tile. Its x, y and layer are kept so that SetParentForWaterNeighbors can look up
	/// the neighbouring cells in map.
	/// </summary>
	class MapTile
	{
		public int x;
		public int y;
		public int id;
		public TilesetTile type;
		public int layer;
		public GameObject prefab;
		public GameObject go;
		public Transform tr;
		public exSprite sprite;
	}

	/// <summary>
	/// One placed object. Its properties hold the raw string values that GenerateObjects interprets
	/// per prefab.
	/// </summary>
	class MapObject
	{
		public string name = "";
		public float x;
		public float y;
		public int id;
		public TilesetTile type;
		public Dictionary<string, string> properties;
		public GameObject prefab;
		public GameObject go;
		public Transform tr;
		public exSprite sprite;
	}

	/// <summary>
	/// One map rectangle. dialogs and scale are filled only for names starting with "dialog".
	/// </summary>
	class MapLocation
	{
		public float x;
		public float y;
		public int width;
		public int height;
		public string name;

		public GameObject go;
		public Transform tr;

		public string[] dialogs;
		public string[] scale;
	}
}
