/*
 * Runs the game through Play and checks crafting and building from start to finish. UI taps and
 * camera moves go in as command strings, and the assertions read the resulting scene objects, UI
 * texts and PlayerPrefs counts. Each test opens Play in a using block, so it is disposed even when
 * an assertion throws.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CraftBuildTests
{
	[Fact]
	public void CraftingListsRecipesSpendsMaterialsAndUnlocksWithTheHammer()
	{
		using (var play = new Play())
		{
			play.NewGame();
			string tools = play.Do("tap UI/Buttons/CraftsButton", "show UI/Crafts/Tools");
			// A new game starts with 5 Metal and 20 Wood, shown as have / need against the
			// hammer's 2 Metal and 5 Wood.
			Assert.Matches(@"Name ""Hammer""\s+Needs\s+Need\(Clone\) \[Metal\]\s+Count ""5 / 2""\s+Need\(Clone\) \[Wood\]\s+Count ""20 / 5""", tools);
			Assert.True(play.Find("UI/Crafts/Lock").activeSelf);
			play.Do("tap UI/Crafts/Tools/1/Craft");
			Assert.False(play.Find("UI/Crafts/Lock").activeSelf);
			Assert.Equal("Fishing rod", play.Text("UI/Crafts/Tools/2/Name"));
			// Crafting the hammer spent its costs: 20 - 5 = 15 Wood and 5 - 2 = 3 Metal.
			Assert.Equal(15, PlayerPrefs.GetInt("Wood"));
			Assert.Equal(3, PlayerPrefs.GetInt("Metal"));
			Assert.Equal("15 / 4", play.Text("UI/Crafts/Tools/0/Needs/2/Count"));

			// The axe fails at first and spends nothing. After component 0 is crafted, the axe
			// succeeds and Wood goes from 15 to 11, the 4 shown as its need.
			play.Do("tap UI/Crafts/Tools/0/Craft");
			Assert.False(PlayerPrefs.HasKey("Axe"));
			Assert.Equal(15, PlayerPrefs.GetInt("Wood"));
			play.Do("tap UI/Crafts/Components/0/Craft", "tap UI/Crafts/Tools/0/Craft");
			Assert.Equal(1, PlayerPrefs.GetInt("Axe"));
			Assert.Equal(11, PlayerPrefs.GetInt("Wood"));
			// A second axe is refused with the HaveOne message, and the count stays 1.
			Assert.Contains("message: " + Localization.GetText("HaveOne"), play.Do("tap UI/Crafts/Tools/0/Craft", "wait 0.1"));
			Assert.Equal(1, PlayerPrefs.GetInt("Axe"));
			play.Do("tap UI/Crafts/Close", "tap UI/Buttons/InventoryButton");
			Assert.Equal(new[] { "", "Axe(Clone)" }, new[] { play.Item("UI/Inventory/Slots/4"), play.Item("UI/Inventory/Slots/5") });
		}
	}

	[Fact]
	public void TwoWallsCloseACornerWithoutOverlapping()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Give(14, 2);
			play.Do("goto 1 1 2.6", "tap UI/ItemPanel/1", "look 0 -76", "wait 0.1", "tap UI/Buttons/HammerButton", "wait 1");
			play.Do("goto 2 1 2.6", "tap UI/ItemPanel/1", "tap UI/Buttons/RotateButton", "wait 0.1", "tap UI/Buttons/HammerButton", "wait 1");
			// The rotated second wall lands on its own cell, one unit over on x and one back on z
			// from the first, so the two meet at a corner instead of sharing a cell.
			Assert.Equal(new[] { "(1.0, 0.0, 6.0)", "(2.0, 0.0, 5.0)" }, play.Places("Wall(Clone)"));
		}
	}

	[Fact]
	public void PiecePreviewSnapsRotatesBuildsOnAFreeCellAndIsDeleted()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.HoldPiece(0);
			Assert.Equal("(2.0, 0.0, 2.0)", play.Do("look 0 -150", "wait 0.1") == null ? null : play.Places("FloorPreview(Clone)").Single());
			play.Do("tap UI/Buttons/HammerButton", "wait 0.1");
			// The preview cell gets built, bringing the Floor(Clone) count to 4, and 1 Floor piece
			// is left in PlayerPrefs.
			Assert.Equal(4, play.Places("Floor(Clone)").Length);
			Assert.Equal(1, PlayerPrefs.GetInt("Floor"));

			play.Do("look 0 74", "tap UI/Buttons/RotateButton", "wait 0.1");
			Transform preview = EngineLoop.SceneRoots.Single(g => g.name == "FloorPreview(Clone)").transform;
			Assert.Equal("(2.0, 0.0, 4.0)", preview.position.ToString());
			Assert.Equal(90f, preview.localEulerAngles.y, 1);
			play.Do("tap UI/Buttons/HammerButton", "wait 1");
			Assert.Contains("(2.0, 0.0, 4.0)", play.Places("Floor(Clone)"));
			Assert.Equal(0, PlayerPrefs.GetInt("Floor"));
			Assert.Equal("", play.Item("UI/ItemPanel/1"));
			Assert.Equal(5, play.One<SaveManager>().LoadData<Save>("MapBuilds").savedObjects.Count);

			// Deleting the floor at (2, 0, 4) drops the MapBuilds save from 5 objects to 4. After
			// quit and restart, NewGame shows those 4 floors again, so the save outlives the
			// session.
			play.Do("goto 2 1 3.2", "look 0 -100", "tap UI/Buttons/DeleteButton", "wait 0.1");
			Assert.DoesNotContain("(2.0, 0.0, 4.0)", play.Places("Floor(Clone)"));
			Assert.Equal(4, play.One<SaveManager>().LoadData<Save>("MapBuilds").savedObjects.Count);
			play.Do("quit");
			play.Start();
			play.NewGame();
			Assert.Equal(4, play.Places("Floor(Clone)").Length);
		}
	}
}
