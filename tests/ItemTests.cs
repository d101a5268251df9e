/*
 * Plays the quick bar and the inventory through Play's host commands on a fresh save: choosing
 * tools, going into the sea, eating and drinking, filling the bottle, an item leaving at zero
 * stock, and dragging between slots. Results are read from the scene, from PlayerPrefs keyed by
 * item names, and from the text Do returns, where each shown message is a line starting with
 * "message: ".
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests
{
	[Fact]
	public void EachToolShowsItsButtonAndObjectAndNothingIsUsedInTheWater()
	{
		using (var play = new Play())
		{
			play.NewGame();
			// The taps below expect this: the hook is in slot 0, id 2 lands in slot 1 and shows
			// the axe, and id 11 lands in slot 2 and shows the spear.
			play.Give(2, 1);
			play.Give(11, 1);
			play.Do("tap UI/ItemPanel/1");
			Assert.True(play.Find("UI/Buttons/AxeButton").activeSelf && play.Find("Player/MainCamera/Hand/Axe").activeSelf);
			Assert.False(play.Find("UI/Buttons/HookButton").activeSelf);
			play.Do("tap UI/ItemPanel/2");
			Assert.True(play.Find("UI/Buttons/SpearButton").activeSelf);
			Assert.False(play.Find("UI/Buttons/AxeButton").activeSelf || play.Find("Player/MainCamera/Hand/Axe").activeSelf);
			play.Do("tap UI/ItemPanel/0");
			Assert.True(play.Find("UI/Buttons/HookButton").activeSelf);
			Assert.False(play.Find("UI/Buttons/SpearButton").activeSelf);

			// y = -0.5 is below the water level 0, so Water switches to swimming. The waits let
			// its Update run before and after the tap.
			string swim = play.Do("goto 1 -0.5 1", "wait 0.1", "tap UI/ItemPanel/1", "wait 0.1");
			Assert.Contains("message: " + Localization.GetText("CantUse"), swim);
			Assert.False(play.Find("UI/Buttons/HookButton").activeSelf || play.Find("UI/Buttons/AxeButton").activeSelf);
		}
	}

	[Fact]
	public void GoingIntoTheSeaStartsSwimmingAndTheSharkAndComingOutEndsThem()
	{
		using (var play = new Play())
		{
			play.NewGame();
			Water water = play.One<Water>();
			Animation hand = play.Get<Animation>("Player/MainCamera/Hand");
			play.Do("goto 1 -0.5 1", "wait 0.1");
			Assert.True(water.isWater);
			Assert.True(hand.IsPlaying("Swim"));
			Assert.True(play.One<SharkAI>().isAttackPlayer);
			play.Do("goto 1 1 1", "wait 0.1");
			Assert.False(water.isWater || play.One<SharkAI>().isAttackPlayer);
			Assert.True(hand.IsPlaying("Idle"));
		}
	}

	[Fact]
	public void FoodAndWaterChangeHungerAndThirstOrSayFull()
	{
		using (var play = new Play())
		{
			play.NewGame();
			PlayerStats stats = play.One<PlayerStats>();
			// The arrays run in parallel. Food id food[i] changes hunger by hunger[i] and thirst
			// by thirst[i] from a start of 10, so id 24 ends at hunger 25 and thirst 55.
			int[] food = { 24, 8, 28, 29, 30, 31, 26 };
			float[] hunger = { 15, 5, 25, 20, 40, 70, 0 };
			float[] thirst = { 45, 0, -5, 0, 0, 10, 60 };
			for (int i = 0; i < food.Length; i++)
			{
				play.Give(food[i], 2);
				stats.currentHungry = 10;
				stats.currentThirst = 10;
				string said = play.Do("tap UI/ItemPanel/1");
				// The precision 0 compares the values after rounding them to whole numbers.
				Assert.Equal(10 + hunger[i], stats.currentHungry, 0);
				Assert.Equal(10 + thirst[i], stats.currentThirst, 0);
				Assert.Equal(1, PlayerPrefs.GetInt(Build.ItemNames[food[i]]));
				Assert.Equal(food[i] == 8 || food[i] == 30, said.Contains(Localization.GetText("NeedCook")));
				PlayerPrefs.SetInt(Build.ItemNames[food[i]], 0);
				play.Do("tap UI/ItemPanel/1");
			}
			// One of the drinks leaves a WaterBob in slot 2, so item 26, given later, is tapped in
			// slot 3.
			Assert.Equal(1, PlayerPrefs.GetInt("WaterBob"));
			Assert.Equal("WaterBob(Clone)", play.Item("UI/ItemPanel/2"));
			play.Give(28, 2);
			stats.currentHungry = 95;
			// At 95, eating or drinking is refused with the Hungry or Thirst text.
			Assert.Contains("message: " + Localization.GetText("Hungry"), play.Do("tap UI/ItemPanel/1", "wait 0.1"));
			play.Give(26, 1);
			stats.currentThirst = 95;
			Assert.Contains("message: " + Localization.GetText("Thirst"), play.Do("tap UI/ItemPanel/3", "wait 0.1"));
		}
	}

	[Fact]
	public void BottleFillsAtTheSeaOrAsksToLookAtTheWater()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Give(10, 1);
			// A look up gives WaterLook. A look down at the sea fills the bottle: its one unit
			// becomes WaterSea, shown in slot 2.
			Assert.Contains("message: " + Localization.GetText("WaterLook"), play.Do("look 0 200", "tap UI/ItemPanel/1", "wait 0.1"));
			play.Do("look 0 -276", "tap UI/ItemPanel/1", "wait 0.1");
			Assert.Equal(1, PlayerPrefs.GetInt("WaterSea"));
			Assert.Equal(0, PlayerPrefs.GetInt("WaterBob"));
			Assert.Equal("WaterSea(Clone)", play.Item("UI/ItemPanel/2"));
		}
	}

	[Fact]
	public void LastCoconutEatenLeavesAndTheNextPickUpMakesOneItem()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Give(24, 1);
			play.One<PlayerStats>().currentThirst = 10;
			// Eating the only coconut brings its count to 0, so DragHandler.UpdateInfo destroys
			// the item and darkens slot 1.
			play.Do("tap UI/ItemPanel/1");
			Assert.Equal("", play.Item("UI/ItemPanel/1"));
			Assert.False(play.Get<Image>("UI/ItemPanel/1").enabled);
			// UpdateInfo cleared the Inventory entry, so the pick-up makes exactly one new id 24
			// item, in inventory slot 4.
			play.Do("spawn FloatItems/Coconut 1 1 1", "wait 0.2", "tap UI/Buttons/InventoryButton");
			Assert.Equal(2, PlayerPrefs.GetInt("Coconut"));
			Assert.Single(EngineLoop.SceneRoots.SelectMany(g => g.GetComponentsInChildren<DragHandler>()).Where(d => d.id == 24));
			Assert.Equal("2", play.Text("UI/Inventory/Slots/4/0/Count"));
		}
	}

	[Fact]
	public void ItemsDragOnlyOntoEmptySlotsAndGoBackOtherwise()
	{
		using (var play = new Play())
		{
			play.NewGame();
			// ItemPanel/0 holds the hook, so Slot.OnDrop refuses and OnEndDrag sends the wood
			// back.
			play.Do("tap UI/Buttons/InventoryButton", "drag UI/Inventory/Slots/0 UI/ItemPanel/0");
			Assert.Equal("Wood(Clone)", play.Item("UI/Inventory/Slots/0"));
			Assert.Equal("Hook(Clone)", play.Item("UI/ItemPanel/0"));
			play.Do("drag UI/Inventory/Slots/0 UI/ItemPanel/1");
			Assert.Equal("Wood(Clone)", play.Item("UI/ItemPanel/1"));
			Assert.False(play.Get<Image>("UI/Inventory/Slots/0").enabled);
			Assert.True(play.Get<Image>("UI/ItemPanel/1").enabled);
			// With the Slot disabled, OnBeginDrag never starts the drag, so the wood stays where
			// it is.
			play.Get<Slot>("UI/ItemPanel/1").enabled = false;
			play.Do("drag UI/ItemPanel/1 UI/Inventory/Slots/0");
			Assert.Equal("Wood(Clone)", play.Item("UI/ItemPanel/1"));
			Assert.Equal("", play.Item("UI/Inventory/Slots/0"));
		}
	}
}
