using UnityEngine;
using Xunit;

public class StationTests
{
	[Fact]
	public void RawFishCooksInTwentySecondsAcrossARestart()
	{
		using (var play = new Play())
		{
			play.NewGame();
			Assert.NotNull(play.BuildStation(10, "Cooking"));
			play.Give(27, 2);
			play.Do("drag " + play.SlotWith("FishCatched") + " Cooking(Clone)/Canvas/Panel/CookSlot", "wait 10");
			Assert.Equal(1, PlayerPrefs.GetInt("FishCatched"));
			Assert.NotNull(play.SlotWith("FishCatched"));
			Assert.Equal(0.5f, play.Get<UnityEngine.UI.Image>("Cooking(Clone)/Canvas/Panel/Progress").fillAmount, 1);
			play.Do("quit");
			play.Start();
			play.NewGame();
			Assert.Equal(0.5f, play.Get<UnityEngine.UI.Image>("Cooking(Clone)/Canvas/Panel/Progress").fillAmount, 1);
			play.Do("wait 10.5");
			Assert.Equal(1, PlayerPrefs.GetInt("Fish"));
			Assert.Equal("Fish(Clone)", play.Item("Cooking(Clone)/Canvas/Panel/CookSlot"));
			play.Do("drag Cooking(Clone)/Canvas/Panel/CookSlot UI/ItemPanel/3");
			play.One<PlayerStats>().currentHungry = 50;
			play.Do("tap UI/ItemPanel/3");
			Assert.Equal(75f, play.One<PlayerStats>().currentHungry, 0);
			// A cook that finishes while the panel is closed waits in the slot until it is dragged out.
			play.Give(8, 1);
			play.Do("drag " + play.SlotWith("Potato") + " Cooking(Clone)/Canvas/Panel/CookSlot", "goto 0 1 0", "wait 21", "goto 2 1 2", "wait 0.1");
			play.Do("drag Cooking(Clone)/Canvas/Panel/CookSlot UI/ItemPanel/4", "wait 0.1");
			Assert.Equal("PotatoCooked(Clone)", play.Item("UI/ItemPanel/4"));
			Assert.Equal("1", play.Text("UI/ItemPanel/4/0/Count"));
			Assert.Equal(1, PlayerPrefs.GetInt("PotatoCooked"));
			Assert.Equal(0f, PlayerPrefs.GetFloat("CookState" + play.Find("Cooking(Clone)").transform.position));
			Assert.Equal(0f, play.Get<UnityEngine.UI.Image>("Cooking(Clone)/Canvas/Panel/Progress").fillAmount);
		}
	}

	[Fact]
	public void FilterTurnsSeaWaterIntoCleanWaterThatCanBeDrunk()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Craft("Tools", 1);
			play.Craft("Components", 1);
			Assert.NotNull(play.BuildStation(11, "WaterFilter"));
			play.Do("tap UI/Buttons/InventoryButton", "drag " + play.SlotWith("WaterBob") + " UI/ItemPanel/3", "tap UI/Inventory/Close");
			play.Do("look 0 -76", "tap UI/ItemPanel/3", "wait 1", "look 0 76");
			Assert.Equal(1, PlayerPrefs.GetInt("WaterSea"));
			play.Do("drag " + play.SlotWith("WaterSea") + " WaterFilter(Clone)/Canvas/Panel/FilterSlot", "wait 10");
			Assert.False(PlayerPrefs.HasKey("WaterSea"));
			Assert.Null(play.SlotWith("WaterSea"));
			Assert.False(play.Get<Slot>("WaterFilter(Clone)/Canvas/Panel/FilterSlot").enabled);
			play.Do("wait 10.5");
			Assert.Equal(1, PlayerPrefs.GetInt("WaterClear"));
			play.Do("drag WaterFilter(Clone)/Canvas/Panel/FilterSlot UI/ItemPanel/4");
			play.One<PlayerStats>().currentThirst = 20;
			play.Do("tap UI/ItemPanel/4");
			Assert.Equal(80f, play.One<PlayerStats>().currentThirst, 0);
			Assert.Equal(1, PlayerPrefs.GetInt("WaterBob"));
			Assert.NotNull(play.SlotWith("WaterBob"));
		}
	}

	[Fact]
	public void FishTrapFillsInAbout220SecondsAndGivesThreeOrFourFish()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Craft("Components", 0);
			play.Craft("Components", 0);
			Assert.NotNull(play.BuildStation(16, "FishTrap"));
			Assert.Equal(Localization.GetText("FishTrap"), play.Text("FishTrap(Clone)/Canvas/Panel/Pick/Text"));
			PlayerStats stats = play.One<PlayerStats>();
			for (int i = 0; i < 10; i++)
			{
				stats.currentHungry = stats.currentThirst = 100;
				play.Do("tap FishTrap(Clone)/Canvas/Panel/Pick", "wait 20");
			}
			Assert.Equal(0, PlayerPrefs.GetInt("FishCatched"));
			stats.currentHungry = stats.currentThirst = 100;
			play.Do("wait 21");
			Assert.Equal(Localization.GetText("Pick"), play.Text("FishTrap(Clone)/Canvas/Panel/Pick/Text"));
			string picked = play.Do("tap FishTrap(Clone)/Canvas/Panel/Pick", "wait 0.1");
			Assert.InRange(PlayerPrefs.GetInt("FishCatched"), 3, 4);
			Assert.Contains("message: +" + PlayerPrefs.GetInt("FishCatched") + " " + Localization.GetText("Fish"), picked);
			Assert.NotNull(play.SlotWith("FishCatched"));
			Assert.Equal(0f, play.Get<UnityEngine.UI.Image>("FishTrap(Clone)/Canvas/Panel/Progress").fillAmount, 2);
		}
	}

	[Fact]
	public void HoistArrowsMoveThePlatformBetweenTheFloorAndTheAreaAbove()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Give(40, 1);
			play.Give(39, 1);
			play.Do("goto 1 1 0.6", "tap UI/ItemPanel/1", "look 0 -150", "wait 0.1", "tap UI/Buttons/HammerButton", "wait 1");
			// The area is built by aiming at the hoist's post; the hoist finds it at the next start.
			play.Do("look 0 150", "goto 2.9 1 1", "tap UI/ItemPanel/2", "wait 0.1", "tap UI/Buttons/HammerButton", "wait 1");
			Assert.Equal(new[] { "(2.0, 2.0, 2.0)" }, play.Places("HoistArea(Clone)"));
			play.Do("quit");
			play.Start();
			play.NewGame();
			play.Do("goto 2.6 1 2.6", "wait 0.1");
			Transform platform = play.Find("Hoist(Clone)/Platform").transform;
			Assert.False(play.Find("Hoist(Clone)/Canvas/Panel/Down").activeSelf);
			play.Do("tap Hoist(Clone)/Canvas/Panel/Up", "wait 2");
			Assert.Equal(2f, platform.position.y, 2);
			Assert.False(play.Find("Hoist(Clone)/Canvas/Panel/Up").activeSelf);
			play.Do("tap Hoist(Clone)/Canvas/Panel/Down", "wait 2");
			Assert.Equal(0f, platform.position.y, 2);
			Assert.True(play.Find("Hoist(Clone)/Canvas/Panel/Up").activeSelf);
		}
	}
}
