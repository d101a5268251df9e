/*
 * Builds the two scenes from the templates made in Prefabs. Menu wires MainMenu, the language
 * flags, a leaderboard and localization. Game assembles the controller scripts, the player with
 * camera, hand and tools, the whole UI, and the world of water, shark, sky, item spawner and
 * bottom catcher. Each button gets its target method when it is created, fields that scripts keep
 * private are filled through Set, and many objects are stored in two scripts at once. Both
 * builders run inside EngineLoop.LoadScene, so everything made here belongs to the scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Scene 0 (menu) and scene 1 (game): the objects the scripts look up by tag and name, their
// inspector fields, and every button wired to the public method it stands for.
public static partial class Build
{
	/// <summary>
	/// One flag sprite per code, in this order, goes to MainMenu.flags index for index.
	/// </summary>
	public static readonly string[] Languages = { "EN", "DE", "CN", "PT", "FR", "UA", "RU", "SP", "TR" };

	public static void Menu()
	{
		GameObject menu = Obj("Menu");
		MainMenu m = menu.Add<MainMenu>();
		// The buttons are bound to the MainMenu made just above, so it must exist first.
		m.loadButton = Btn("Load", menu.transform, m.Load);
		m.buttonText = Label("Text", m.loadButton.transform);
		m.langButton = Btn("Language", menu.transform, m.ChangeLanguage);
		m.flags = Languages.Select(n => new Sprite(n)).ToArray();
		m.progressImageBg = Obj("Progress", menu.transform);
		m.progressImage = Img("Bar", m.progressImageBg.transform);
		m.progressValue = Label("Value", m.progressImageBg.transform);
		Btn("FixPos", menu.transform, m.FixPos);
		Btn("Community", menu.transform, m.GoCommunity);
		// The leaderboard is its own root object, and the button calls that instance's
		// LeaderboardShow.
		Btn("Scores", menu.transform, Obj("Leaderboard").Add<Leaderboard>().LeaderboardShow);
		Obj("Localization").Add<Localization>();
	}

	public static void Game()
	{
		// Inventory, Crafting and SaveManager share one object, the one tagged GameController.
		GameObject controller = Obj("GameController", tag: "GameController");
		Inventory inventory = controller.Add<Inventory>();
		Crafting crafting = controller.Add<Crafting>();
		SaveManager save = controller.Add<SaveManager>();

		// The player starts at (1, 1, 1) with a 1 by 2 by 1 trigger box and a kinematic body.
		GameObject player = Obj("Player", tag: "Player").At(1, 1, 1);
		player.Box(new Vector3(1, 2, 1), Vector3.zero, true);
		player.Body(true);
		AnimationManager animations = player.Add<AnimationManager>();
		Building building = player.Add<Building>();
		PlayerStats stats = player.Add<PlayerStats>();
		ItemAbserb absorb = player.Add<ItemAbserb>();
		// The camera sits 0.6 above the player's pivot. The hand is 0.3 right, 0.3 down and 0.4
		// forward of it, and every tool below is a child of the hand.
		GameObject cam = Obj("MainCamera", player.transform, "MainCamera").At(0, 0.6f, 0);
		cam.Add<Camera>();
		cam.Add<MouseLook>();
		Transform hand = Obj("Hand", cam.transform, "Hand").At(0.3f, -0.3f, 0.4f).transform;
		// clips and modes are parallel arrays: the i-th name gets the i-th wrap mode and length 1.
		// Both must keep twelve entries in the same order.
		string[] clips = { "Idle", "Hammer", "Swim", "Spear", "Fishing", "GetFish", "Fish", "TakeItem", "GetWater", "Torch", "HookDrop", "HookHide" };
		WrapMode[] modes = { WrapMode.Loop, WrapMode.Once, WrapMode.Loop, WrapMode.Once, WrapMode.Loop, WrapMode.Once, WrapMode.Once, WrapMode.Once, WrapMode.Once, WrapMode.ClampForever, WrapMode.Once, WrapMode.Loop };
		// SelectMany flattens each pair into the name, length, mode triple Clips expects, with 1f
		// as a float.
		hand.gameObject.Clips(clips.SelectMany((c, i) => new object[] { c, 1f, modes[i] }).ToArray());
		// sets keeps the order of clips, and the assignments below take it by index, from sets[0]
		// Idle to sets[11] HookHide.
		var sets = clips.Select(c => new AnimationManager.AnimationSet { animation = new AnimationClip { name = c } }).ToArray();
		animations.idleAnimation = sets[0]; animations.hammerAnimation = sets[1]; animations.swimmAnimation = sets[2];
		animations.spearAnimation = sets[3]; animations.fishingAnimation = sets[4]; animations.getfishAnimation = sets[5];
		animations.fishAnimation = sets[6]; animations.takeitemAnimation = sets[7]; animations.getwaterAnimation = sets[8];
		animations.torchAnimation = sets[9]; animations.hookdropAnimation = sets[10]; animations.hookhideAnimation = sets[11];

		GameObject hookObject = Obj("Hook", hand);
		Hook hook = hookObject.Add<Hook>();
		hookObject.Add<LineRenderer>();
		hook.hookPrefab = HookPrefab.transform;
		hook.hookDevil = DevilHookPrefab.transform;
		hook.pass = hand;
		GameObject rodObject = Obj("FishingRod", hand, active: false);
		FishingRod rod = rodObject.Add<FishingRod>();
		rodObject.Add<LineRenderer>();
		rod.floatPrefab = FishFloat.transform;
		rod.rodPoint = Obj("RodPoint", rodObject.transform).At(0, 0.5f, 1).transform;
		inventory.hookController = hook;
		inventory.fishRodObject = rodObject;
		inventory.hammerObject = Obj("Hammer", hand, active: false);
		inventory.axeObject = Obj("Axe", hand, active: false);
		inventory.spearObject = Obj("Spear", hand, active: false);
		inventory.spearBooObject = Obj("SpearBoo", hand, active: false);
		inventory.torchObject = Obj("Torch", hand, active: false);
		inventory.glassObject = Obj("Glass", hand, active: false);
		inventory.fishObject = Obj("FishInHand", hand, active: false);

		// ---------- UI ----------
		GameObject ui = Obj("UI", tag: "UI");
		GameMenu menu = ui.Add<GameMenu>();
		HookLevel hookLevel = ui.Add<HookLevel>();
		Transform uiT = ui.transform;
		// GameMenu and Inventory share one Buttons panel.
		GameObject buttons = menu.buttonsPanel = inventory.buttonsPanel = Obj("Buttons", uiT);
		Transform b = buttons.transform;
		// The hook button has no Button component; its presses go through HookHandler, so a hold
		// keeps pointer down for the held frames.
		inventory.hookButton = Obj("HookButton", b);
		inventory.hookButton.Add<Image>();
		inventory.hookButton.Add<HookHandler>();
		Img("Icon", inventory.hookButton.transform);
		// The tool buttons start inactive, while Delete, Pause, Inventory and Crafts show from the
		// start.
		inventory.hammerButton = Btn("HammerButton", b, building.Build, false);
		inventory.axeButton = Btn("AxeButton", b, inventory.AxeAttack, false);
		inventory.spearButton = Btn("SpearButton", b, inventory.SpearAttack, false);
		Img("Icon", inventory.spearButton.transform);
		building.rotateButton = Btn("RotateButton", b, building.ChangeRotation, false);
		Btn("DeleteButton", b, save.DeleteBlockButton);
		// Pause does two things in order: it pauses the game, then preloads the hook level's
		// video.
		Btn("PauseButton", b, () => { menu.PauseGame(); hookLevel.VideoPreload(); });
		Btn("InventoryButton", b, inventory.OpenInventory);
		Btn("CraftsButton", b, inventory.OpenCrafts);
		rod.fishButton = Btn("FishButton", b, rod.CatchFish, false);
		absorb.jumpButton = Btn("JumpButton", b);
		hook.powerImage = Img("Power", b);
		hook.powerImage.fillAmount = 0;

		Transform quickBar = Obj("ItemPanel", uiT).transform;
		for (int i = 0; i < 6; i++)
		{
			// Each pass makes its own copy, so the lambda captures slot rather than i. A for loop
			// shares one i, and every button would otherwise call ItemPanelSelect(6).
			int slot = i;
			Slot("Slot", quickBar).Add<Button>().onClick.AddListener(() => inventory.ItemPanelSelect(slot));
		}
		// itemPanel and slotsPanel are private fields of Inventory, so Set writes them by
		// reflection.
		Set(inventory, "itemPanel", quickBar);

		GameObject inventoryPanel = inventory.inventoryPanel = Obj("Inventory", uiT, active: false);
		menu.inventoryHeader = Label("Header", inventoryPanel.transform);
		Transform grid = Obj("Slots", inventoryPanel.transform).transform;
		// These are the twenty inventory slots; the six quick-bar slots sit separately under
		// ItemPanel.
		for (int i = 0; i < 20; i++) Slot("Slot", grid);
		Set(inventory, "slotsPanel", grid);
		Btn("Close", inventoryPanel.transform, inventory.CloseInventory);

		// Inventory and ItemAbserb both hold the Crafts panel, which starts hidden.
		GameObject crafts = inventory.craftsPanel = absorb.craftsPanel = Obj("Crafts", uiT, active: false);
		Transform c = crafts.transform;
		menu.craftsHeader = Label("Header", c);
		menu.detailsButton = Label("ComponentsTab", c);
		menu.toolsButton = Label("ToolsTab", c);
		menu.raftupButton = Label("UpgradesTab", c);
		crafting.componentsPanel = Obj("Components", c).transform;
		crafting.toolsPanel = Obj("Tools", c).transform;
		crafting.upgradesPanel = Obj("Upgrades", c).transform;
		crafting.lockPanel = Obj("Lock", c);
		Btn("Close", c, inventory.CloseCrafts);
		crafting.itemPanelPrefab = RecipePanel;
		crafting.resourcesPrefab = NeedPrefab;
		crafting.leavesSprite = new Sprite("Leaves"); crafting.ropesSprite = new Sprite("Ropes"); crafting.scrapSprite = new Sprite("Metal");
		crafting.woodSprite = new Sprite("Wood"); crafting.legSprite = new Sprite("BigWood"); crafting.palmSprite = new Sprite("PalmBob");
		// Each piece becomes a row shaped like a Recipes row: recipe name, UPGRADES, piece name as
		// prefs tag, item id, then PieceCosts[i]. For Floor that gives FOUNDATION, UPGRADES,
		// Floor, 13, 2, 0, 0, 4, 1, 0. The nine Recipes rows come first, for 30 crafts in all.
		var recipes = Recipes.Concat(Pieces.Select((p, i) => new object[] { p[4], Crafting.CraftType.UPGRADES, p[0], p[3] }.Concat(PieceCosts[i].Cast<object>()).ToArray()));
		// Columns 4 to 9 map to leaves, ropes, scrap, wood, leg and palm. The item sprite is named
		// after the prefs tag.
		crafting.crafts = recipes.Select(r => new Crafting.CraftItem
		{
			name = (string)r[0], itemType = (Crafting.CraftType)r[1], prefsTag = (string)r[2], inventoryID = (int)r[3], itemSprite = new Sprite((string)r[2]),
			leavesCount = (int)r[4], ropesCount = (int)r[5], scrapCount = (int)r[6], woodCount = (int)r[7], legCount = (int)r[8], palmCount = (int)r[9]
		}).ToList();

		GameObject pause = menu.pausePanel = Obj("Pause", uiT);
		Transform p = pause.transform;
		menu.continueButton = Label("Text", Btn("Continue", p, menu.ContinueGame).transform);
		menu.mainmenuButton = Label("Text", Btn("MainMenu", p, menu.MainMenuGo).transform);
		// This is a second Leaderboard root, separate from the menu's.
		menu.scoresButton = Label("Text", Btn("Scores", p, Obj("Leaderboard").Add<Leaderboard>().LeaderboardShow).transform);
		menu.sensetivity = Label("SensitivityText", p);
		stats.sensetiveSlider = Obj("Sensitivity", p).Add<Slider>();
		// The sensitivity slider runs from 0.05 to 2.
		stats.sensetiveSlider.minValue = 0.05f;
		stats.sensetiveSlider.maxValue = 2f;
		// The listeners drop the new value, so SensetiveChange and OnValueChanged are called with
		// no argument.
		stats.sensetiveSlider.onValueChanged.AddListener(v => stats.SensetiveChange());
		menu.hookAutoToggle = Obj("AutoHook", p).Add<Toggle>();
		menu.hookAutoToggle.onValueChanged.AddListener(v => menu.OnValueChanged());
		menu.autoHookText = Label("Text", menu.hookAutoToggle.transform);
		Transform hookPanel = Obj("HookUpgrade", p).transform;
		menu.hookHeader = Label("Header", hookPanel);
		hookLevel.levelText = Label("Level", hookPanel);
		hookLevel.infoText = Label("Info", hookPanel);
		hookLevel.videoButton = Btn("VideoButton", hookPanel, hookLevel.VideoUp);

		absorb.barrelPanel = Obj("Barrel", uiT);
		// No calls DropBarrel and Yes calls ShowVideoAd.
		Label("Text", Btn("No", absorb.barrelPanel.transform, absorb.DropBarrel).transform);
		Label("Text", Btn("Yes", absorb.barrelPanel.transform, absorb.ShowVideoAd).transform);

		Transform bars = Obj("Stats", uiT).transform;
		stats.healthImage = Img("Health", bars);
		stats.hungryImage = Img("Hungry", bars);
		stats.thirstImage = Img("Thirst", bars);
		stats.brainImage = Img("Brain", bars);
		stats.goPanel = Obj("GameOver", uiT);
		stats.goPanel.Add<Animator>();
		stats.liveOnCraft = Label("Lived", stats.goPanel.transform);
		menu.imageEffect = Obj("Effect", uiT);
		menu.imageEffect.Add<Image>();
		menu.imageEffect.Add<Animator>();
		// MessageArray gets the Message template, whose MessageBlock is the kind Frames looks for
		// and prints.
		Obj("Messages", uiT).Add<MessageArray>().messagePrefab = MessagePrefab;

		Transform blood = Obj("BloodSplat", tag: "BloodSplat").transform;
		// Four splat images, all disabled, sit under the root tagged BloodSplat.
		for (int i = 0; i < 4; i++) Img("Splat", blood).enabled = false;

		inventory.spearDefault = new Sprite("Spear");
		inventory.spearHalloween = new Sprite("SpearBoo");
		inventory.hookDefault = new Sprite("Hook");
		inventory.hookHalloween = new Sprite("DevilHook");
		// itemsPrefabs is the 45-entry Items array itself, indexed by item id.
		inventory.itemsPrefabs = Items;

		// This is a mask of layers 4 and 9, 16 + 512 = 528: the water and the placed pieces.
		building.layer = (1 << 4) | (1 << 9);
		// Element i pairs Pieces[i] with PieceObjects[i] and Previews[i], all filled in that same
		// order by Piece.
		building.buildingElements = Pieces.Select((x, i) => new buildingObjects { name = (string)x[0], sort = (ObjectSorts)x[1], prefab = PieceObjects[i], preview = Previews[i] }).ToList();

		// ---------- world ----------
		// The sea box tops out just under the floors, so a downward check finds a floor first.
		Obj("Water", tag: "Water", layer: 4).Add<Water>().gameObject.Box(new Vector3(2000, 100, 2000), new Vector3(0, -50.05f, 0));
		// The water box, 100 high and centred at -50.05, tops out at y -0.05. The shark built here
		// starts at y -0.25, below that line, and its sharkPrefab is the template from Prefabs.
		GameObject shark = MakeShark().At(15, -0.25f, 15);
		shark.GetComponent<SharkAI>().sharkPrefab = Shark;
		Obj("SkyManager", tag: "SkyManager").Add<SkyManager>();
		FloatItemSpawner spawner = Obj("FloatItemSpawner").Add<FloatItemSpawner>();
		spawner.items = FloatItems;
		// A 200 by 200 box with DestroyObjects sits at y -10, under the play area.
		Obj("Bottom").At(0, -10, 0).Add<DestroyObjects>().gameObject.Box(new Vector3(200, 1, 200), Vector3.zero);
	}
}
