/*
 * Plays the sea: the rod, the shark biting the raft and the swimming player, its death and
 * replacement, and a destroyed foundation. Shark tests move the shark by hand into the spear pose
 * that InFront matches, and keep the player fed through long waits with Wait.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SeaTests
{
	[Fact]
	public void RodCastAtTheWaterCatchesAFishOrLosesItAfter23Seconds()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Craft("Components", 0);
			play.Craft("Components", 0);
			play.Craft("Tools", 1);
			play.Craft("Tools", 2);
			Assert.Equal(1, PlayerPrefs.GetInt("FishRog"));
			play.Do("tap UI/Buttons/InventoryButton", "drag " + play.SlotWith("FishRog") + " UI/ItemPanel/1", "tap UI/Inventory/Close");
			// Tapping the rod while looking down at the sea casts it. The float shows within a
			// second, and the fish button shows 20 seconds after the cast.
			play.Do("look 0 -76", "tap UI/ItemPanel/1", "wait 1");
			Assert.NotNull(EngineLoop.SceneRoots.FirstOrDefault(g => g.name == "FishFloat(Clone)"));
			play.Do("wait 19");
			Assert.True(play.Find("UI/Buttons/FishButton").activeSelf);
			Assert.Contains("message: +1 " + Localization.GetText("Fish"), play.Do("tap UI/Buttons/FishButton", "wait 0.1"));
			Assert.Equal(1, PlayerPrefs.GetInt("FishCatched"));
			Assert.NotNull(play.SlotWith("FishCatched"));

			// A bite that isn't taken is lost. The FishButton text appears within 24 seconds, the
			// button hides, and the count stays at 1.
			play.Do("wait 2", "tap UI/ItemPanel/1");
			Assert.Contains("message: " + Localization.GetText("FishButton"), play.Do("wait 24"));
			Assert.Equal(1, PlayerPrefs.GetInt("FishCatched"));
			Assert.False(play.Find("UI/Buttons/FishButton").activeSelf);
			play.Do("tap UI/ItemPanel/1", "wait 20", "tap UI/Buttons/FishButton", "wait 0.1");
			Assert.Equal("2", play.Text(play.SlotWith("FishCatched") + "/0/Count"));
			Wait(play, 20);
			// Switching to the hook and back during a cast shows no catch button. Waiting 14.5 s
			// longer and then walking to (0, 1, -20) still shows none.
			play.Do("tap UI/ItemPanel/1", "wait 15", "tap UI/ItemPanel/0", "wait 1", "tap UI/ItemPanel/1", "wait 6");
			Assert.False(play.Find("UI/Buttons/FishButton").activeSelf);
			play.Do("wait 14.5", "goto 0 1 -20", "wait 0.1");
			Assert.False(play.Find("UI/Buttons/FishButton").activeSelf);
		}
	}

	static FoundationHP FloorAt(string place)
	{
		// Vector3.ToString prints one decimal, so place reads like "(0.0, 0.0, 2.0)". Single needs
		// exactly one floor there.
		return EngineLoop.SceneRoots.Single(g => g.name == "Floor(Clone)" && g.transform.position.ToString() == place).GetComponent<FoundationHP>();
	}

	// Where the spear of a player at (0.2, 1, 2.6) looking 30 degrees down meets it.
	static void InFront(SharkAI shark)
	{
		shark.transform.position = new Vector3(0.5f, 0.37f, 4.8f);
		shark.transform.rotation = Quaternion.LookRotation(Vector3.back);
	}

	// Feeds the player through a long wait, so only the shark's cooldown passes.
	static void Wait(Play play, int seconds)
	{
		// Runs in steps of 20 seconds: 160 s makes eight rounds and 20 s makes one, with hunger
		// and thirst reset to 100 before each.
		for (int i = 0; i < seconds; i += 20)
		{
			play.One<PlayerStats>().currentHungry = play.One<PlayerStats>().currentThirst = 100;
			play.Do("wait 20");
		}
	}

	[Fact]
	public void AfterItsCooldownTheSharkBitesTheRaftUntilSpearsDriveItOffAndKillIt()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Do("spawn Prefabs/SharkBell 0 0 0");
			Wait(play, 160);
			Assert.True(SharkHeadTrigger.canAttack);
			SharkAI shark = play.One<SharkAI>();
			// The shark is placed 5 units off the raft, facing it, with newWaypointlocation at z =
			// 0. Within a second it bites the floor at (0, 0, 2) down to 95 and rings the bell.
			shark.transform.position = new Vector3(0.5f, -0.25f, 5f);
			shark.transform.rotation = Quaternion.LookRotation(Vector3.back);
			Build.Set(shark, "newWaypointlocation", new Vector3(0.5f, -0.25f, 0));
			Assert.Contains("message: " + Localization.GetText("RaftDmg"), play.Do("wait 1"));
			Assert.Equal(95, FloorAt("(0.0, 0.0, 2.0)").hp);
			Assert.True(play.Find("SharkBell(Clone)").GetComponent<Animation>().IsPlaying("Bell"));

			play.Give(11, 1);
			play.Do("goto 0.2 1 2.6", "tap UI/ItemPanel/1", "look 0 -86");
			// Five spear hits, one second apart, drive the shark off. At 15 per hit, 100 - 5 × 15
			// = 25.
			for (int i = 0; i < 5; i++) play.Do("tap UI/Buttons/SpearButton", "wait 1");
			Assert.False(shark.isAttack || SharkHeadTrigger.canAttack);
			Assert.Equal(25, shark.health);
			Assert.False(play.Find("SharkBell(Clone)").GetComponent<Animation>().IsPlaying("Bell"));
			for (int i = 0; i < 2; i++)
			{
				InFront(shark);
				play.Do("tap UI/Buttons/SpearButton");
			}
			play.Do("wait 1");
			Assert.Equal(SharkAI.SharkState.Die, shark.sharkState);
			Assert.Equal(5, PlayerPrefs.GetInt("SharkMeat"));
			Assert.NotNull(play.SlotWith("SharkMeat"));
			// A destroyed Unity object compares equal to null, so this checks that the old shark
			// is gone and that a new one has taken its place.
			play.Do("wait 11");
			SharkAI next = play.One<SharkAI>();
			Assert.True(shark == null && next != null);
			Assert.Equal(100, next.health);
		}
	}

	[Fact]
	public void AReplacementSharkIsHurtByTheSpearAndBitesASwimmingPlayer()
	{
		using (var play = new Play())
		{
			play.NewGame();
			SharkAI shark = play.One<SharkAI>();
			// At 15 health one hit kills the shark. Its replacement, found after 12 s, goes from
			// 100 to 85 with one hit.
			shark.health = 15;
			play.Give(11, 1);
			play.Do("goto 0.2 1 2.6", "tap UI/ItemPanel/1", "look 0 -86");
			InFront(shark);
			play.Do("tap UI/Buttons/SpearButton", "wait 12");
			SharkAI next = play.One<SharkAI>();
			InFront(next);
			play.Do("tap UI/Buttons/SpearButton");
			Assert.Equal(85, next.health);
			play.Do("goto 1 -0.5 8", "wait 10");
			Assert.True(play.One<PlayerStats>().currentHealth < 100);
		}
	}

	[Fact]
	public void ThePlayerInTheWaterIsBittenAndDefenseSpikesAndTheAxeHurtTheShark()
	{
		using (var play = new Play())
		{
			play.NewGame();
			PlayerStats stats = play.One<PlayerStats>();
			SharkAI shark = play.One<SharkAI>();
			play.Do("goto 1 -0.5 8");
			bool splat = false;
			// Waits up to 100 × 0.1 s = 10 s for the first bite, noting whether the blood splat
			// showed at any step.
			for (int i = 0; i < 100 && stats.currentHealth >= 100; i++)
			{
				play.Do("wait 0.1");
				splat |= play.Get<UnityEngine.UI.Image>("BloodSplat/0").enabled;
			}
			Assert.True(stats.currentHealth < 100 && splat);

			play.Do("goto 0.2 1 2.6", "spawn Prefabs/Defense 20 0 20", "wait 0.1");
			shark.transform.position = new Vector3(20, -0.25f, 23);
			play.Do("wait 0.5");
			int hurt = shark.health;
			Assert.True(hurt < 100);

			play.Give(2, 1);
			play.Do("tap UI/ItemPanel/1", "look 0 -86");
			InFront(shark);
			play.Do("tap UI/Buttons/AxeButton");
			Assert.Equal(hurt - 10, shark.health);

			// A death clip that plays once and stops, as an imported clip does by default.
			shark.GetComponent<Animation>()["SharkDie"].wrapMode = WrapMode.Once;
			// A shark at zero health near the spikes dies. After 12 s its five meat are stored and
			// only its replacement remains.
			shark.health = 0;
			shark.transform.position = new Vector3(20, -0.25f, 23);
			play.Do("wait 12");
			Assert.Equal(5, PlayerPrefs.GetInt("SharkMeat"));
			Assert.Single(EngineLoop.SceneRoots, g => g.GetComponent<SharkAI>() != null);
		}
	}

	[Fact]
	public void AFoundationAtZeroLeavesTheSaveAndThePieceAboveFallsAndIsRemoved()
	{
		using (var play = new Play())
		{
			play.NewGame();
			// The station stands on the floor at (2, 0, 2). At 0 hp that floor goes within 0.1 s,
			// and the station, named by its cell, loses its kinematic flag and falls. Three
			// seconds later it is removed, and the save lists three floors.
			Assert.NotNull(play.BuildStation(10, "Cooking"));
			FloorAt("(2.0, 0.0, 2.0)").hp = 0;
			play.Do("wait 0.1");
			Assert.DoesNotContain("(2.0, 0.0, 2.0)", play.Places("Floor(Clone)"));
			Assert.True(play.Find("Cooking|2|0|2").GetComponent<Rigidbody>().isKinematic == false);
			play.Do("wait 3");
			Assert.Null(play.Find("Cooking|2|0|2"));
			var saved = play.One<SaveManager>().LoadData<Save>("MapBuilds").savedObjects;
			Assert.Equal(new[] { "Floor", "Floor", "Floor" }, saved.Select(x => x.name).ToArray());
		}
	}
}
