/*
 * Sets up the enemy, obstacle and power prefabs on top of the LevelScene helpers, then starts a
 * level that uses them. The first Begin call runs Prefabs() and then Powers(), and registers the
 * "level" and "nogport_meadows" scene builders; every later call goes straight to Play. Powers()
 * must run after Prefabs() because it reads the coin, splash, particle and character prefabs that
 * Prefabs() creates. Aoe, Charge, Beam and Costume each attach one kind of power to an object and
 * set its layer masks through Mask. More adds the matching animation clips to the character's
 * sprite animation.
 */
using System;
using UnityEngine;
using static LevelScene;

/// <summary>
/// Issue 8: the level scene of issue 7 with what the powers and enemies use: the party's powers, Niko's costume powers,
/// working enemies, the targets of the powers, and the main camera's shake and colour curves and the flash.
/// Begin() starts a level with it, as LevelScene.Play does, and lets it run a second.
/// </summary>
public static class PowerScene
{
	/// <summary>
	/// ORs one bit per named layer, so layers 8 and 9 would give 0x300. A name that NameToLayer
	/// does not know returns -1, and because C# keeps only the low five bits of an int shift count,
	/// that sets bit 31.
	/// </summary>
	static int Mask(params string[] layers) { int m = 0; foreach (string l in layers) m |= 1 << LayerMask.NameToLayer(l); return m; }
	/// <summary>
	/// Creates a named object with a particle system and a mesh renderer, and returns what Reg
	/// gives back.
	/// </summary>
	static GameObject Fx(string name) { var go = P(name); go.AddComponent<ParticleSystem>(); go.AddComponent<MeshRenderer>(); return Reg(go); }
	/// <summary>
	/// Appends clips to the exSpriteAnimation on the child "SpriteAnimationObject", each 0.2 s
	/// long. The object must already have that child, or the Find result is null and GetComponent
	/// throws.
	/// </summary>
	static exSpriteAnimation More(GameObject go, params string[] clips)
	{
		var a = go.transform.Find("SpriteAnimationObject").GetComponent<exSpriteAnimation>();
		foreach (string c in clips) a.animations.Add(new exSpriteAnimClip { name = c, length = 0.2f });
		return a;
	}

	public static void Begin(string level, params string[] party)
	{
		// The "level" key marks that setup has already run, so prefabs and scenes are built once
		// per process and later tests only replay a level.
		if (!Engine.Scenes.ContainsKey("level"))
		{
			Prefabs(); Powers();
			Engine.Scenes["level"] = () =>
			{
				Build();
				GameObject cam = Camera.main.gameObject;
				// The colour curves start disabled. The realm test expects them enabled only while
				// the dark realm is shown.
				cam.AddComponent<Camera_Shake>(); cam.AddComponent<ColorCorrectionCurves>().enabled = false;
				Anim(Obj("Flash"), "Flash").gameObject.AddComponent<Flash_Effect>();
			};
			Engine.Scenes["nogport_meadows"] = Zone;
			// Loads the zone once and steps a frame so the scene builder runs before the first
			// Play.
			Application.LoadLevel("nogport_meadows"); Engine.Step();
		}
		Play(level, party);
		// One second of frames lets the level settle before the test acts.
		Engine.Run(1f);
	}

	static void Powers()
	{
		// fx is this AoeEffect object. Ick uses it directly, and Aoe later reads
		// Engine.Prefabs["AoeEffect"].
		GameObject fx = Fx("AoeEffect"), particle = Engine.Prefabs["Particle"];
		var coin = Engine.Prefabs["GoldCoin"].GetComponent<Gold_Behavior>();
		coin.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");	// a charge runs over dropped coins
		ParticleSystem corruption = Fx("Corruption").GetComponent<ParticleSystem>();
		// One enemy prefab per behaviour type, named without the "_Behavior" suffix: Growdi,
		// Goolog and Ick.
		foreach (Type t in new[] { typeof(Growdi_Behavior), typeof(Goolog_Behavior), typeof(Ick_Behavior) })
		{
			var e = P(t.Name.Replace("_Behavior", ""), "Enemy"); Box(e, 100f, 100f, false); e.AddComponent<Rigidbody>().isKinematic = true;
			var s = Obj("sprite", e.transform); Sprite(s);
			Clips(s, "Idle_Down", "Idle_Front", "Die", "Stun", "Freeze_Ice", "Freeze_Time", "Fall").defaultAnimation = new exSpriteAnimClip { name = "Idle_Down", length = 0.2f };
			// Starts disabled. The freeze test expects it to be enabled on a frozen enemy, so the
			// frozen enemy can be pushed as a block.
			e.AddComponent<Pushed_Object_Behavior>().enabled = false;
			// Added by Type at runtime and cast to Enemy, so all three types share the drop,
			// corruption and splash fields set below.
			var en = (Enemy)e.AddComponent(t);
			en.goldPrefab = coin; en.corruptionPrefab = corruption; en.beamSplosionPrefab = particle;
			en.waterSplashPrefab = Engine.Prefabs["WaterSplash"]; en.lavaSplashPrefab = Engine.Prefabs["LavaSplash"];
			if (en is Growdi_Behavior g) g.speedModifier = 300f;
			if (en is Goolog_Behavior gl)
			{
				(gl.zzz = Obj("zzz", e.transform)).AddComponent<ParticleSystem>();
				// playerMask is what Goolog looks along for a player, and mask lists what stops
				// its charge.
				gl.playerMask = Mask("Default", "Wall"); gl.mask = Mask("Wall", "Block"); gl.maxDistance = 900f; gl.chargeSpeedModifier = 900;
			}
			if (en is Ick_Behavior ick)
			{
				ick.aoeEffectPrefab = fx;
				// A trigger sphere of radius 230 around Ick. The enemy test expects a power to be
				// refused while the player stands inside it.
				var cloud = Obj("cloud", e.transform); cloud.AddComponent<SphereCollider>().radius = 230f; cloud.collider.isTrigger = true;
				cloud.AddComponent<Ick_AOE_Collider>();
			}
			Reg(e);
		}
		var block = P("Block", "Block", "Block"); Box(block, 140f, 140f, false); block.AddComponent<Rigidbody>().isKinematic = true; Sprite(block).height = 140f;
		block.AddComponent<Dynamic_Layering>();
		var po = block.AddComponent<Pushed_Object_Behavior>();
		po.animationDust1 = Obj("dust1", block.transform); po.animationDust1.AddComponent<ParticleSystem>();
		po.animationDust2 = Obj("dust2", block.transform); po.animationDust2.AddComponent<ParticleSystem>();
		po.waterSplashPrefab = Engine.Prefabs["WaterSplash"]; po.lavaSplashPrefab = Engine.Prefabs["LavaSplash"]; po.shadowPrefab = Reg(P("BlockShadow"));
		// The glow is registered as its own prefab, and the block keeps only its transform.
		var glow = P("BlockGlow"); Sprite(glow); glow.AddComponent<Block_Glow>(); po.blockGlowPrefab = Reg(glow).transform; Reg(block);
		var shard = P("DarkShard", "Block", "Block"); Box(shard, 140f, 140f, false); shard.AddComponent<Rigidbody>().isKinematic = true; Sprite(shard);
		// A looping "Glow" clip; the beam test checks that a shard has a current animation.
		Clips(shard).defaultAnimation = new exSpriteAnimClip { name = "Glow", length = 0.2f, wrapMode = WrapMode.Loop };
		shard.AddComponent<Pushed_Object_Behavior>(); shard.AddComponent<DarkShard_Behavior>(); Beam(shard); Reg(shard);
		var mush = P("Mushrooms", "Mushrooms"); Box(mush, 100f, 100f); Clips(mush, "MushroomGrow", "MushroomShrink"); Anim(mush, "Bounce");
		mush.AddComponent<Mushrooms_Behavior>(); Reg(mush);
		// A Cell-sized, non-trigger box. The grow power is expected to turn it into a trigger on
		// layer 0 and back again.
		var ivy = P("Ivy", "Ivy", "Trap"); Box(ivy, Cell, Cell, false); Clips(ivy, "IvyShrink", "IvyGrow");
		var check = Obj("check", ivy.transform); Box(check, 100f, 100f); check.AddComponent<ObstructionCheck>();
		ivy.AddComponent<Ivy_Behavior>(); Reg(ivy);
		var crystal = P("Crystals", "Crystal"); Box(crystal, 120f, 120f, false); Clips(crystal, "Crystal Shatter"); crystal.AddComponent<Crystal_Behavior>(); Reg(crystal);
		var trunk = P("Tree Trunk"); Box(trunk, 140f, 140f, false); var tt = trunk.AddComponent<Tree_Trunk>();
		(tt.burst = Obj("burst", trunk.transform)).SetActive(false); tt.trunk = Obj("trunk", trunk.transform); Reg(trunk);
		var hit = P("HitSwitch"); Box(hit, 60f, 60f, false); var pp = hit.AddComponent<Pressure_Plate>();
		pp.ppOff = Obj("off", hit.transform); pp.ppOn = Obj("on", hit.transform);
		pp.timerAnimation = Anim(hit, "TimerBubbleOut"); pp.timerHand = Obj("hand", hit.transform).transform; Reg(hit);
		var dirt = P("Dirt Path", "TunnelEntrance"); Box(dirt, Cell, Cell); Sprite(dirt); Reg(dirt);

		// Shared by Terrance's dig and the badger costume, so both tunnel under the same
		// obstacles.
		int walls = Mask("Wall", "Block");
		// Each lambda receives the character's object and adds its power; the four area powers
		// differ only in AoeType.
		Character("Biff", "Biff", go => Aoe(go, AOE_Behavior.AoeType.freeze));
		Character("Pip", "Pip", go => Aoe(go, AOE_Behavior.AoeType.time));
		Character("Eek", "Eek", go => Aoe(go, AOE_Behavior.AoeType.stun));
		Character("Poot", "Poot", go => Aoe(go, AOE_Behavior.AoeType.grow));
		Character("Prizzy", "Prizzy", go =>
		{
			var b = go.AddComponent<Beam_Behavior>(); b.activationTime = 0.5f; b.deactivationTime = 0.4f;
			Beam(go); More(go, "Barf_Init_Side", "Barf_Init_Down");
		});
		Character("Groggnar", "Groggnar", go => Charge(go));
		// Terrance's prefab already holds a Dig_Behavior, so only its obstacle mask is set here.
		Engine.Prefabs["Characters/Terrance"].GetComponent<Dig_Behavior>().obstacleMask = walls;
		// The costume powers sit on a child object, and Costume stores that child on
		// Niko_Player_Movement. Aoe and Charge add their clips to go.transform.root, so the clips
		// land on Niko and not on the child.
		Character("Niko_SKULL", "Niko_Skull", go => Costume(go, Aoe(Obj("SkullCostumePower", go.transform), AOE_Behavior.AoeType.skull)));
		Character("Niko_HEARTROOT", "Niko_Heartroot", go => Costume(go, Aoe(Obj("HeartrootCostumePower", go.transform), AOE_Behavior.AoeType.grow)));
		Character("Niko_UNIHORN", "Niko_Unihorn", go => Costume(go, Charge(Obj("UnihornCostumePower", go.transform))));
		Character("Niko_BUBBLEFISH", "Niko_Bubblefish", go =>
		{
			var f = Obj("BubblefishCostumePower", go.transform).AddComponent<Float_Behavior>(); f.activationTime = f.deactivationTime = 0.3f;
			Costume(go, f.gameObject); More(go, "Power_Start", "Power_Pop");
		});
		Character("Niko_BADGER", "Niko_Badger", go =>
		{
			var d = Obj("BadgerCostumePower", go.transform).AddComponent<Dig_Behavior>(); d.dirtTrail = particle; d.obstacleMask = walls;
			var oc = Obj("check", go.transform); Box(oc, 90f, 90f); oc.AddComponent<ObstructionCheck>();
			go.AddComponent<Niko_Dig_Helper>().costumePower = d; Costume(go, d.gameObject);
		});
		// Thirteen prefabs, including Niko_NORMAL and Terrance, which are not configured above,
		// all get the particle prefab as beamSplosionAnimation.
		foreach (string n in new[] { "Niko_NORMAL", "Niko_SKULL", "Niko_HEARTROOT", "Niko_UNIHORN", "Niko_BUBBLEFISH", "Niko_BADGER", "Biff", "Pip", "Eek", "Poot", "Prizzy", "Groggnar", "Terrance" })
			Engine.Prefabs["Characters/" + n].GetComponent<Player_Movement>().beamSplosionAnimation = particle.transform;
	}

	/// <summary>
	/// Returns go so a call can be nested inside Costume. Radius 200, with 0.3 s to switch on and
	/// off.
	/// </summary>
	static GameObject Aoe(GameObject go, AOE_Behavior.AoeType type)
	{
		var a = go.AddComponent<AOE_Behavior>(); a.Aoe = type; a.aoeRadius = 200f; a.aoeEffectPrefab = Engine.Prefabs["AoeEffect"]; a.activationTime = a.deactivationTime = 0.3f;
		// The sphere collider starts disabled, and AOE_SphereCollider sits beside it on the "aoe"
		// child.
		var sphere = Obj("aoe", go.transform); sphere.AddComponent<SphereCollider>().enabled = false; sphere.AddComponent<AOE_SphereCollider>();
		More(go.transform.root.gameObject, "AOE_Down");
		return go;
	}
	static void Costume(GameObject niko, GameObject power) { var n = niko.GetComponent<Niko_Player_Movement>(); n.costumePower = power; n.HitMask = Mask("Wall"); }
	static GameObject Charge(GameObject go)
	{
		// The charge stops on walls, traps, water and blocks, and looks for players on Default.
		var c = go.AddComponent<Charge_Behavior>(); c.hitMask = Mask("Wall", "Trap", "Water", "Block"); c.playerMask = Mask("Default");
		c.maxDistance = 900f; c.slideDistance = 60; c.chargeSpeedModifier = 900f; c.chargeSlideModifier = 300f;
		// A 130 by 130 box on its own child, handled by Charge_BoxCollider.
		var box = Obj("chargeCollision", go.transform); Box(box, 130f, 130f); box.AddComponent<Charge_BoxCollider>();
		More(go.transform.root.gameObject, "Charge_Side", "Charge_Down", "Slam_Side", "Slam_Down", "Slide_Side", "Slide_Down");
		return go;
	}
	/// <summary>A beam as Prizzy and the dark shards hold it: the container turns to the beam's direction and pulses; the collision
	/// box grows along its -y by its scale and reaches a hair past its end, as the engine's contact offset does.</summary>
	static void Beam(GameObject go)
	{
		var core = go.AddComponent<Beam_Core>(); core.hitMask = Mask("Default", "Wall", "Block", "Trap"); core.beamSpeedModifier = 2000f;
		var box = Obj("beamContainer", go.transform); box.AddComponent<Beam_Container_Pulsing>();
		// Worked example: a localScale.y of 590, inside the beam test's range, scales the centre
		// to -300.9 and the height to 601.8, so the box runs from the container down to about
		// -601.8.
		core.beamCollision = Obj("beamCollision", box.transform); Box(core.beamCollision, 40f, 1.02f, true, -0.51f);
		// go must already have a collider, so for the shard Box runs before Beam.
		core.beamCollision.AddComponent<Beam_Collider>().parentCollider = go.collider;
		core.beamContainer = box; core.beamEnd = Obj("beamEnd", box.transform); core.beamHit = Obj("beamHit", box.transform);
	}
}
