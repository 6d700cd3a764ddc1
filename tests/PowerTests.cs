/*
 * Runs xUnit facts against the PowerScene setup. Each fact starts a level with Begin, drives it
 * with Press, Engine.Step/Run, SetAxis, SetMouse and WalkTo, and asserts on components found by
 * type or by grid cell. Most facts end with NoExceptions, which scans Engine.Log. Helpers such as
 * Act and Until turn one press into a number of frames, and poll a condition until it holds or a
 * frame budget runs out.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelScene;
using static PowerScene;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>Issue 8: powers, enemies and the dark realm, each started by the Action key, a trigger or the frame loop.</summary>
public class PowerTests
{
	/// <summary>
	/// xUnit creates a new instance for each fact, so Fresh() runs before every test.
	/// </summary>
	public PowerTests() { Fresh(); }

	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	/// <summary>
	/// Returns the first component whose object lies within 80 units of the centre of cell (x, y),
	/// or null when none does.
	/// </summary>
	static T Near<T>(float x, float y) where T : Component { return Object.FindObjectsOfType<T>().FirstOrDefault(c => Vector2.Distance(c.transform.position, At(x, y)) < 80f); }
	/// <summary>
	/// Joins every log line that starts with "Exception", so a failure message lists all of them.
	/// </summary>
	static void NoExceptions() { string e = string.Join("\n", Engine.Log.Where(l => l.StartsWith("Exception"))); Assert.True(e == "", e); }
	static void Act(float rest = 0.5f) { Press("Action"); Engine.Run(rest); }
	static bool Powered { get { return Selected.state == Player_Movement.STATE_POWER_ACTIVE; } }
	/// <summary>
	/// Checks done before each step, so a condition that is already true costs no frames. The
	/// result is false if the budget runs out.
	/// </summary>
	static bool Until(Func<bool> done, int frames = 600) { for (int i = 0; i < frames && !done(); i++) Engine.Step(); return done(); }
	static Vector3 Screen(Vector3 p) { return Camera.main.WorldToScreenPoint(p); }

	[Fact]
	public void AreaPowersFreezeStunGrowAndKillWhileOnAndUndoTheirEffectOnTheSecondAction()
	{
		GM.SG.SelectedCostumeList["Niko"] = "skull";
		Begin("2_1_7", "Biff", "Eek", "Poot");
		Growdi_Behavior skulled = Near<Growdi_Behavior>(2, 1), frozen = Near<Growdi_Behavior>(5, 2), stunned = Near<Growdi_Behavior>(1, 5), choked = Near<Growdi_Behavior>(5, 5);
		Act();
		// A destroyed Unity object compares equal to null, so a skull kill shows up as the stored
		// reference becoming null.
		Assert.True(Powered && skulled == null);
		Act();
		Assert.False(Powered);
		// Char1 is Niko (characters[0]), so Char2 to Char4 select the party in the order passed to
		// Begin: here Biff, Eek and Poot.
		Press("Char2"); Act();
		Water_Behavior water = Near<Water_Behavior>(5, 1), lava = Near<Water_Behavior>(4, 2);
		// Frozen water is expected on layer 0 with a trigger collider, so it can be walked over.
		Assert.True(Powered && water.isFrozen && lava.isFrozen && water.gameObject.layer == 0 && water.myCollider.isTrigger);
		Assert.True(frozen.state == Enemy.STATE_FROZEN && frozen.tag == "Block" && frozen.gameObject.layer == LayerMask.NameToLayer("Block") && frozen.GetComponent<Pushed_Object_Behavior>().enabled);
		Act();
		Assert.True(!Powered && !water.isFrozen && !lava.isFrozen && water.gameObject.layer == LayerMask.NameToLayer("Water") && frozen.tag == "Block");
		Press("Char3"); Act();
		Assert.True(Powered && stunned.state == Enemy.STATE_STUNNED);
		Engine.Run(1.2f);
		Assert.Null(Find<Crystal_Behavior>());
		Act();
		Assert.True(!Powered && stunned.state == Growdi_Behavior.STATE_STAND);
		Press("Char4"); Act();
		Pit_Behavior pit = Find<Pit_Behavior>();
		Ivy_Behavior ivy = Find<Ivy_Behavior>();
		Assert.True(Powered && pit.isFilled && ivy.collider.isTrigger && ivy.gameObject.layer == 0 && choked.state == Enemy.STATE_STUNNED);
		Act();
		Assert.True(!Powered && !pit.isFilled && !ivy.collider.isTrigger && ivy.gameObject.layer == LayerMask.NameToLayer("Trap") && choked.state == Growdi_Behavior.STATE_STAND);
		// Begin is called again, which skips setup and only replays the level, this time with Pip.
		Begin("2_1_7", "Pip");
		Press("Char2");
		Selected.GetComponent<AOE_Behavior>().aoeEffectPrefab = null;	// a power may have no effect
		Act();
		Assert.True(Near<Water_Behavior>(5, 1).isFrozen && Near<Growdi_Behavior>(5, 2).state == Enemy.STATE_FROZEN);
		Act();
		Assert.False(Powered);
		NoExceptions();
	}

	[Fact]
	public void BeamKillsPressesAndLightsWhatItReachesAndShrinksOnTheSecondAction()
	{
		Begin("4_1_7", "Prizzy");
		Press("Char2");
		// The collision box whose y scale grows as the beam travels.
		Transform beam = Selected.transform.Find("beamContainer/beamCollision");
		Pressure_Plate plate = Find<Pressure_Plate>();
		Act(1f);
		Assert.True(Powered && Find<Growdi_Behavior>() == null && plate.isActivated);
		Assert.InRange(beam.localScale.y, 580f, 600f);	// from Prizzy down to the switch behind the Growdi
		Act(1f);
		Assert.True(!Powered && !beam.gameObject.activeSelf && !plate.isActivated);
		Player_Movement niko = Character_Selector.characters[0];
		// Moves Niko right for five frames, lets him settle, presses Action, and then allows 120
		// frames for Niko to die. The result also requires the near shard to have a current
		// animation.
		Func<bool> shards = () =>
		{
			Engine.SetAxis("Horizontal", 1f); Engine.Step(5); Engine.SetAxis("Horizontal", 0f); Engine.Run(0.5f);
			Press("Action");
			return Until(() => niko.state == Player_Movement.STATE_DEAD, 120) && Near<DarkShard_Behavior>(4, 1).GetComponent<exSpriteAnimation>().GetCurrentAnimation() != null;
		};
		Assert.True(shards() && Near<DarkShard_Behavior>(4, 4).GetComponent<Beam_Core>().beamActivated);	// the near one glows, the far one's beam reaches Niko
		// With this item given, the same run must leave Niko alive while the far shard's beam is
		// still on.
		GM.SG.GiveRemoveItem("beam_upgrade", 1);
		Engine.Run(1f);
		// Read again instead of keeping the reference taken before Niko died.
		niko = Character_Selector.characters[0];
		Press("Char2");
		Assert.False(shards());
		Assert.True(Near<DarkShard_Behavior>(4, 4).GetComponent<Beam_Core>().beamActivated);
		NoExceptions();
	}

	[Fact]
	public void ChargeSlamsTheFirstObstacleSlidesBeforeWaterAndIsRefusedWithoutRoom()
	{
		// Seeds UnityEngine.Random so the run repeats the same way.
		Random.seed = 3;
		Begin("3_1_5", "Groggnar", "Biff");
		Press("Char2");
		Transform cam = Camera.main.transform;
		Press("Action");
		// The camera moving off its local zero within 60 frames shows that a shake has started.
		Assert.True(Powered && Until(() => cam.localPosition != Vector3.zero, 60));
		// The last argument is a precision: both values are rounded to one decimal place before
		// they are compared.
		Assert.Equal(At(5, 3).y + 70f + 50.1f, Selected.transform.position.y, 1);
		Engine.Run(1f);
		Assert.True(!Powered && Find<Tree_Trunk>() == null);
		Act(1f);
		Assert.Null(Find<Growdi_Behavior>());
		Act(1f);
		Assert.Equal(At(5, 6).y + 76f + 50.1f, Selected.transform.position.y, 1);
		Vector3 at = Selected.transform.position;
		Act();
		// A refused charge must leave the player exactly where it stood, and alive.
		Assert.True(!Powered && Selected.transform.position == at && Selected.state != Player_Movement.STATE_DEAD);
		NoExceptions();
	}

	[Fact]
	public void TerranceDigsDownAtATunnelMovesUnderTheWallAndComesUpWhereNothingBlocks()
	{
		Begin("4_2_3", "Terrance");
		Press("Char2");
		int tunnel = LayerMask.NameToLayer("Tunnel");
		Act(1f);
		// The first Action at the tunnel entrance puts Terrance on the Tunnel layer.
		Assert.Equal(tunnel, Selected.gameObject.layer);
		WalkTo(At(6, 3));
		Act(1f);
		Assert.True(Selected.gameObject.layer == tunnel && Selected.transform.position.x > At(4, 3).x);	// a block stands over the tunnel's end
		WalkTo(At(4, 3));
		Act(1f);
		Assert.True(Selected.gameObject.layer == 0 && !Powered);
		Assert.Equal(At(4, 3).x - 76f - 50.1f, Selected.transform.position.x, 1);	// pushed out beside the wall
		NoExceptions();
	}

	[Fact]
	public void NikoGrabsABlockPushesItAlongOneAxisLetsGoAndTheBlockSplashesAndRespawns()
	{
		Begin("3_1_5", "Groggnar", "Biff");
		Pushed_Object_Behavior block = Near<Pushed_Object_Behavior>(1, 2);
		Vector3 home = block.transform.position;
		Press("Char3"); Act();
		// A single step after switching to Niko is enough for the glow to react.
		Press("Char1"); Engine.Step();
		Assert.True(Find<Block_Glow>().activated);	// Niko stands where he can grab it
		Engine.SetMouse(Screen(home), true); Engine.Step(); Engine.SetMouse(Screen(home), false);	// a tap on its glow
		Engine.Run(1f);
		// lockedAxis 1 means the grab succeeded along one axis; releasing the block resets it to
		// 0.
		Assert.True(Powered && Selected.lockedAxis == 1);
		Vector3 from = Selected.transform.position, to = At(1, 4) + new Vector3(60f, 0f, 0f);
		// Eleven mouse samples from i = 0 to 10 drag along the line with the button held. The
		// target lies 60 units right of cell (1, 4), yet the block must end on the cell, because
		// the locked axis drops that x offset.
		for (int i = 0; i <= 10; i++) { Engine.SetMouse(Screen(Vector3.Lerp(from, to, i / 10f)), true); Engine.Step(); }
		Engine.SetMouse(Screen(to), false);
		Engine.Run(2f);
		// Compares only x and y, within one unit, using Vec2Near.
		Assert.Equal((Vector2)At(1, 4), (Vector2)block.transform.position, new Vec2Near(1f));
		Act();
		Assert.True(!Powered && Selected.lockedAxis == 0);
		Press("Char3"); Act(0.2f);
		Assert.False(block.GetComponent<exSprite>().enabled || block.collider.enabled);
		Engine.Run(2f);
		// After two seconds the block is back at its starting position, visible and solid.
		Assert.True(block.transform.position == home && block.GetComponent<exSprite>().enabled && block.collider.enabled && !block.collider.isTrigger);
		NoExceptions();
	}

	[Fact]
	public void ActionRunsThePowerOfNikosCostume()
	{
		// Begin is called with no party, so only Niko is present, in each costume in turn.
		foreach (string costume in new[] { "bubblefish", "badger", "unihorn", "heartroot" })
		{
			GM.SG.SelectedCostumeList["Niko"] = costume;
			Begin("4_2_3");
			Transform look = Selected.transform.Find("SpriteAnimationObject");
			Vector3 at = Selected.transform.position;
			Act();
			// Unihorn is not required to be still powered; its check is that Niko has moved more
			// than 150 units down.
			Assert.True(Powered || costume == "unihorn", costume);
			if (costume == "bubblefish") Assert.True(!Selected.collider.enabled && look.localPosition.y > 100f);
			if (costume == "badger") Assert.Equal(LayerMask.NameToLayer("Tunnel"), Selected.gameObject.layer);
			if (costume == "unihorn") Assert.True(Selected.transform.position.y < at.y - 150f);
			Act(1f);
			Assert.True(!Powered && Selected.collider.enabled && look.localPosition == Vector3.zero && Selected.gameObject.layer == 0, costume);
		}
		NoExceptions();
	}

	[Fact]
	public void EnemiesAreFoundSleepPatrolBlockActionsKillOnTouchAndDropGoldOnceBeforeRespawning()
	{
		GM.SG.SelectedCostumeList["Niko"] = "skull";
		Begin("1_0_4", "Biff");
		// All calls CheckEventTriggered for each of the three event names.
		Assert.True(new[] { "goolog_found", "growdi_found", "ick_found" }.All(GM.SG.CheckEventTriggered));
		Goolog_Behavior goolog = Find<Goolog_Behavior>();
		Growdi_Behavior growdi = Find<Growdi_Behavior>();
		Press("Char2"); Act();
		Assert.False(Powered);	// in Ick's cloud
		Selected.collider.enabled = false; Engine.Step(2); Selected.collider.enabled = true;	// off for a moment, as a float turns it: the cloud clears and lets go
		WalkTo(At(4, 2)); Act();
		Assert.True(Powered);
		Act();
		float right = float.MinValue;
		// Tracks the Growdi's furthest x over 180 frames.
		for (int i = 0; i < 180; i++) { Engine.Step(); right = Mathf.Max(right, growdi.transform.position.x); }
		Assert.InRange(right, At(3, 5).x, At(5, 5).x - 70f - 50f);	// turned at the block
		// After turning, it must have walked back more than 100 units.
		Assert.True(growdi.transform.position.x < right - 100f);
		Press("Char1");
		Assert.True(Until(() => growdi.transform.position.x < At(1, 5).x + 40f));
		Random.seed = 0;	// one coin
		Act();
		int coins = Object.FindObjectsOfType<Gold_Behavior>().Length;
		// Killed: exactly one coin, no Enemy tag and no collider.
		Assert.True(coins == 1 && growdi.tag == "Untagged" && !growdi.collider.enabled);
		Act(1f);
		Assert.True(growdi.tag == "Enemy" && growdi.collider.enabled);
		Vector3 back = growdi.transform.position;
		Assert.True(Until(() => growdi.transform.position.x < At(1, 5).x + 40f));
		Assert.NotEqual(back, growdi.transform.position);
		Act();
		// A second kill after the respawn must not add a coin.
		Assert.True(growdi.tag == "Untagged" && Object.FindObjectsOfType<Gold_Behavior>().Length == coins);
		Act();
		// A sleeping Goolog stands with its zzz particles playing.
		Assert.True(goolog.state == Enemy.STATE_STAND && goolog.zzz.particleSystem.isPlaying);
		float y = goolog.transform.position.y;
		WalkTo(At(6, 3), 0f);	// in line with the sleeping Goolog, behind a block
		Assert.True(Until(() => Camera.main.transform.localPosition != Vector3.zero, 60));
		// Waking up stops the particles and starts the wait, and the Goolog has moved down on
		// screen.
		Assert.True(goolog.state == Goolog_Behavior.STATE_WAIT_FOR_CHARGE && !goolog.zzz.particleSystem.isPlaying && goolog.transform.position.y < y);
		WalkTo(At(2, 1), 0f);
		// The Goolog's charge kills Niko while he walks away.
		Assert.Equal(Player_Movement.STATE_DEAD, Character_Selector.characters[0].state);
		Begin("3_0_5");	// its Goolog respawns
		(goolog = Find<Goolog_Behavior>()).SendMessage("Stun");
		goolog.SendMessage("Die");	// stunned, then killed as the skull power sends it
		Engine.Run(0.5f);
		Assert.True(goolog.respawn && goolog.tag == "Untagged" && !goolog.zzz.particleSystem.isPlaying);
		Engine.Run(3f);
		goolog.SendMessage("Stun"); goolog.SendMessage("UnStun");
		Assert.True(goolog.tag == "Enemy" && goolog.state != Enemy.STATE_STUNNED);	// its stuns began anew
		(growdi = Find<Growdi_Behavior>()).standTime = 1f;	// as a prefab that waits at its waypoints
		// Waits for the first stand so that the stun starts from a known state.
		Assert.True(Until(() => growdi.state == Growdi_Behavior.STATE_STAND));
		growdi.SendMessage("Stun");
		Engine.Run(1.2f);
		// The stun must still be in effect 1.2 s later.
		Assert.Equal(Enemy.STATE_STUNNED, growdi.state);
		NoExceptions();
	}

	[Fact]
	public void TearsSwapTheRealmsOnceUnlockedAndTheVillageHidesItsDarkSide()
	{
		// The event is set before Begin so that tears in this level work.
		GM.SG.TriggerEvent("dark_realm_unlocked");
		Begin("4_2_3");
		GM.SM.PlayMusicLoop(new AudioClip { name = "Music_Gameplay" }, 0f, 1f); GM.SM.PlayMusicLoopAlt(new AudioClip { name = "Music_Gameplay_Dark" }, true);
		// tracks[0] and tracks[1] are treated as the gameplay loop and its dark alternative, as
		// the volume checks below assume.
		AudioSource[] tracks = GM.SM.GetComponents<AudioSource>().Skip(15).ToArray();
		// Single throws unless exactly one object is registered for each realm.
		GameObject light = DarkTear_Behavior.LightRealmObjects.Single(), dark = DarkTear_Behavior.DarkRealmObjects.Single();
		var curves = Camera.main.GetComponent<ColorCorrectionCurves>();
		// A press and release over the tear at cell (1, 5).
		Engine.SetMouse(Screen(At(1, 5)), true); Engine.Step(); Engine.SetMouse(Screen(At(1, 5)), false);
		Assert.True(Until(() => DarkTear_Behavior.inDarkRealm));
		Assert.True(!light.activeSelf && dark.activeSelf && curves.enabled && GameObject.Find("Flash").animation.isPlaying);
		Engine.Run(1f);
		// After a second, the crossfade has fully silenced the light track and raised the dark
		// one.
		Assert.True(tracks[0].volume == 0f && tracks[1].volume == 1f);
		WalkTo(At(1, 6));
		// Walking to cell (1, 6) returns the player to the light realm, with the curves off and
		// the light music back.
		Assert.True(light.activeSelf && !dark.activeSelf && !curves.enabled && !DarkTear_Behavior.inDarkRealm && tracks[0].volume == 1f);
		Assert.Single(Object.FindObjectsOfType<DarkTear_Behavior>());	// the tear set to go went
		GameObject house = new GameObject("house"), ruin = new GameObject("ruin");
		house.AddComponent<LightRealmMarker>(); ruin.AddComponent<DarkRealmMarker>();
		new GameObject("VillageRealmManager").AddComponent<VillageRealmManager>();
		// The new markers replace the earlier realm objects, and the manager hides the dark one.
		Assert.True(DarkTear_Behavior.LightRealmObjects.Single() == house && DarkTear_Behavior.DarkRealmObjects.Single() == ruin && !ruin.activeSelf);
		NoExceptions();
	}

	/// <summary>
	/// Treats two vectors as equal when they are no more than d apart.
	/// </summary>
	class Vec2Near : System.Collections.Generic.IEqualityComparer<Vector2>
	{
		readonly float d; public Vec2Near(float d) { this.d = d; }
		public bool Equals(Vector2 a, Vector2 b) { return Vector2.Distance(a, b) <= d; }
		/// <summary>
		/// A constant hash sends every vector to the same bucket, leaving the decision to Equals,
		/// since nearby vectors could not otherwise share a hash.
		/// </summary>
		public int GetHashCode(Vector2 v) { return 0; }
	}
}
