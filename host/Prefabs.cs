/*
 * Builds the game's template objects once, before any scene exists. It makes one inventory icon
 * per ItemNames entry, the floating pickups, the hook and float bodies, the message and recipe UI
 * parts, a placeable piece plus a trigger-only preview for each Pieces row, and the shark. The
 * small makers (Obj, At, Box, Body, Clips, Img, Btn) chain on GameObject, so each template reads
 * as one expression. Prefabs wraps all of it in EngineLoop.MakePrefabs, so nothing made here is
 * woken or updated. The scene builders read the static arrays filled here, so Prefabs must run
 * first.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host's part of the editor: blank placeholder objects (names, tags, layers, colliders, clips,
// UI elements) made from the game's own classes, and the prefabs registered in Resources.
public static partial class Build
{
	/// <summary>
	/// The index is the item id: Items[id] is named ItemNames[id], and the 45 names fill the 45
	/// slots of Items. The ids in Pieces, Recipes and ItemTags must point at the matching name
	/// here, so 13 is Floor and 44 is DevilHook.
	/// </summary>
	public static readonly string[] ItemNames = {
		"Hook", "Ropes", "Axe", "Wood", "BigWood", "Leaves", "PalmBob", "Metal", "Potato", "Hammer",
		"WaterBob", "Spear", "FishRog", "Floor", "Wall", "Roof", "WallDoor", "Pillar", "Cooking", "WallWindow",
		"Bridge", "Ladder", "Fence", "Trap", "Coconut", "WaterSea", "WaterClear", "FishCatched", "Fish", "PotatoCooked",
		"SharkMeat", "SharkCooked", "Torch", "WaterFilter", "PalmStand", "Defense", "SharkBell", "Totem", "FishTrap", "HoistArea",
		"Hoist", "Pumpkin", "SpearBoo", "Cauldron", "DevilHook" };
	/// <summary>
	/// Each entry is a tag, a colon and an item id, and only these four items get a tag. Prefabs
	/// finds the tag by suffix: id 8 matches ":8" and becomes PotatoOb, and the colon keeps id 28
	/// from matching. The stations' Locked icons carry the same tags.
	/// </summary>
	static readonly string[] ItemTags = { "PotatoOb:8", "WaterOb:25", "FishOb:27", "SharkOb:30" };

	// Piece name, ObjectSorts, tag, item id, recipe name.
	public static readonly object[][] Pieces = {
		new object[] { "Floor", ObjectSorts.foundation, "Foundation", 13, "FOUNDATION" },
		new object[] { "Wall", ObjectSorts.wall, null, 14, "WALL" },
		new object[] { "Roof", ObjectSorts.foundation, "Roof", 15, "SECOND-FLOOR" },
		new object[] { "Pillar", ObjectSorts.column, null, 17, "PILLAR" },
		new object[] { "WallWindow", ObjectSorts.wall, null, 19, "WALL WITH WINDOW" },
		new object[] { "Ladder", ObjectSorts.ladder, null, 21, "LADDER" },
		new object[] { "Bridge", ObjectSorts.foundation, null, 20, "BRIDGE" },
		new object[] { "WallDoor", ObjectSorts.wall, null, 16, "WALL WITH DOOR" },
		new object[] { "Trap", ObjectSorts.foundation, "Trap", 23, "TRAP" },
		new object[] { "Fence", ObjectSorts.wall, null, 22, "FENCE" },
		new object[] { "Cooking", ObjectSorts.foundation, "Cooking", 18, "COOKING" },
		new object[] { "WaterFilter", ObjectSorts.foundation, "WaterFilter", 33, "WATER FILTER" },
		new object[] { "PalmStand", ObjectSorts.foundation, "PalmStand", 34, "PALM" },
		new object[] { "Defense", ObjectSorts.foundation, "Defense", 35, "RAFT DEFENSE" },
		new object[] { "SharkBell", ObjectSorts.foundation, null, 36, "SHARK BELL" },
		new object[] { "Totem", ObjectSorts.foundation, null, 37, "TOTEM" },
		new object[] { "FishTrap", ObjectSorts.foundation, "FishTrap", 38, "FISH TRAP" },
		new object[] { "HoistArea", ObjectSorts.foundation, "HoistTrigger", 39, "HOIST AREA" },
		new object[] { "Hoist", ObjectSorts.foundation, "Hoist", 40, "HOIST" },
		new object[] { "Pumpkin", ObjectSorts.foundation, null, 41, "PUMPKIN" },
		new object[] { "Cauldron", ObjectSorts.foundation, null, 43, "CAULDRON" } };

	// Name, type, prefs tag, item id, then leaves, ropes, metal, wood, big wood, palm.
	public static readonly object[][] Recipes = {
		new object[] { "ROPE", Crafting.CraftType.COMPONENTS, "Ropes", 1, 3, 0, 0, 0, 0, 0 },
		new object[] { "CUP", Crafting.CraftType.COMPONENTS, "WaterBob", 10, 2, 0, 0, 3, 0, 0 },
		new object[] { "AXE", Crafting.CraftType.TOOLS, "Axe", 2, 0, 1, 2, 4, 0, 0 },
		new object[] { "HAMMER", Crafting.CraftType.TOOLS, "Hammer", 9, 0, 0, 2, 5, 0, 0 },
		new object[] { "SPEAR", Crafting.CraftType.TOOLS, "Spear", 11, 0, 1, 2, 6, 0, 0 },
		new object[] { "FISH-ROD", Crafting.CraftType.TOOLS, "FishRog", 12, 0, 2, 0, 4, 0, 0 },
		new object[] { "TORCH", Crafting.CraftType.TOOLS, "Torch", 32, 2, 0, 0, 2, 0, 0 },
		new object[] { "SPEARBOO", Crafting.CraftType.TOOLS, "SpearBoo", 42, 0, 2, 4, 8, 0, 1 },
		new object[] { "DEVILHOOK", Crafting.CraftType.TOOLS, "DevilHook", 44, 0, 3, 6, 0, 0, 2 } };
	/// <summary>
	/// Has one row per Pieces row, in the same order, with leaves, ropes, metal, wood, big wood and
	/// palm as in Recipes. Game turns them into upgrade recipes, so the Floor row {2,0,0,4,1,0}
	/// costs 2 leaves, 4 wood and 1 big wood. A new piece needs a row here too, or PieceCosts[i]
	/// runs past the end.
	/// </summary>
	static readonly int[][] PieceCosts = {
		new[] { 2, 0, 0, 4, 1, 0 }, new[] { 0, 0, 0, 4, 0, 0 }, new[] { 0, 0, 0, 6, 1, 0 }, new[] { 0, 0, 0, 0, 1, 0 },
		new[] { 0, 1, 0, 4, 0, 0 }, new[] { 0, 1, 0, 3, 0, 0 }, new[] { 0, 0, 0, 3, 1, 0 }, new[] { 0, 0, 0, 5, 0, 0 },
		new[] { 0, 0, 2, 3, 1, 0 }, new[] { 0, 0, 0, 2, 0, 0 }, new[] { 4, 0, 2, 4, 0, 0 }, new[] { 4, 0, 2, 2, 0, 0 },
		new[] { 2, 0, 0, 2, 0, 1 }, new[] { 0, 0, 3, 4, 0, 0 }, new[] { 0, 1, 3, 0, 0, 0 }, new[] { 0, 0, 0, 6, 2, 0 },
		new[] { 0, 2, 0, 4, 0, 0 }, new[] { 0, 0, 0, 4, 1, 0 }, new[] { 0, 2, 2, 6, 0, 0 }, new[] { 6, 0, 0, 0, 0, 1 },
		new[] { 0, 0, 4, 2, 0, 0 } };

	/// <summary>
	/// Sized to match: 45 for ItemNames and 21 for Pieces. Piece(index) writes PieceObjects and
	/// Previews at the same index, and Game pairs them again in building.buildingElements.
	/// </summary>
	public static GameObject[] Items = new GameObject[45], PieceObjects = new GameObject[21], Previews = new GameObject[21];
	public static GameObject[] FloatItems;
	/// <summary>
	/// Filled by Prefabs and read by the scene builders, so they stay null until Prefabs has run.
	/// </summary>
	public static GameObject HookPrefab, DevilHookPrefab, FishFloat, Shark, MessagePrefab, RecipePanel, NeedPrefab;

	// ---------- small makers ----------

	public static GameObject Obj(string name, Transform parent = null, string tag = null, int layer = 0, bool active = true)
	{
		var g = new GameObject(name);
		if (tag != null) g.tag = tag;
		g.layer = layer;
		// worldPositionStays false keeps the local values, so a new child starts at its parent's
		// origin until At moves it.
		if (parent != null) g.transform.SetParent(parent, false);
		// Activation comes last, after name, tag, layer and parent are set.
		g.SetActive(active);
		return g;
	}
	/// <summary>
	/// Returns the object itself, so a position fits inside a chain such as Obj(...).At(0, 0.6f,
	/// 0).
	/// </summary>
	public static GameObject At(this GameObject g, float x, float y, float z) { g.transform.localPosition = new Vector3(x, y, z); return g; }
	public static T Add<T>(this GameObject g) where T : Component { return g.AddComponent<T>(); }
	public static Image Img(string name, Transform parent, bool active = true) { return Obj(name, parent, active: active).Add<Image>(); }
	public static Text Label(string name, Transform parent, string text = "") { Text t = Obj(name, parent).Add<Text>(); t.text = text; return t; }
	public static GameObject Btn(string name, Transform parent, UnityAction click = null, bool active = true)
	{
		GameObject g = Obj(name, parent, active: active);
		g.Add<Image>();
		Button b = g.Add<Button>();
		// A null click leaves the button with no listener, as with JumpButton, which the scene
		// keeps only by reference.
		if (click != null) b.onClick.AddListener(click);
		return g;
	}
	public static BoxCollider Box(this GameObject g, Vector3 size, Vector3 center, bool trigger = false)
	{
		BoxCollider b = g.Add<BoxCollider>();
		b.size = size;
		b.center = center;
		b.isTrigger = trigger;
		return b;
	}
	public static Rigidbody Body(this GameObject g, bool kinematic, float mass = 1f)
	{
		Rigidbody rb = g.Add<Rigidbody>();
		rb.isKinematic = kinematic;
		rb.mass = mass;
		return rb;
	}
	public static Animation Clips(this GameObject g, params object[] nameLengthMode)
	{
		Animation a = g.Add<Animation>();
		// Takes flat triples of name, length and wrap mode, and each clip is stored under its own
		// name. Each length must be a float such as 1f, because the unboxing cast to float throws
		// on a boxed int. An argument count that is not a multiple of three runs past the end.
		for (int i = 0; i < nameLengthMode.Length; i += 3)
			a.AddClip(new AnimationClip { name = (string)nameLengthMode[i], length = (float)nameLengthMode[i + 1], wrapMode = (WrapMode)nameLengthMode[i + 2] }, (string)nameLengthMode[i]);
		return a;
	}
	// For the inspector fields a script keeps private.
	public static void Set(object target, string field, object value)
	{
		// Looks up the field on the runtime type, public or not. If no field has that name,
		// GetField returns null and SetValue then throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
	static GameObject Slot(string name, Transform parent)
	{
		// The slot's Image is disabled from the start, so Show lists an empty slot as (dark).
		GameObject s = Img(name, parent).gameObject;
		s.GetComponent<Image>().enabled = false;
		s.Add<Slot>();
		return s;
	}

	// ---------- prefabs ----------

	public static void Prefabs()
	{
		// Order matters here: Items are made first because the station makers take Items[26] to
		// Items[31] as their outputs.
		EngineLoop.MakePrefabs(() =>
		{
			for (int id = 0; id < Items.Length; id++)
			{
				// FirstOrDefault gives null for ids with no ItemTags entry, and Obj then leaves
				// the tag unset.
				GameObject item = Items[id] = Obj(ItemNames[id], tag: ItemTags.Where(t => t.EndsWith(":" + id)).Select(t => t.Split(':')[0]).FirstOrDefault());
				item.Add<Image>().sprite = new Sprite(ItemNames[id]);
				// The DragHandler keeps the id, which is the same index into Items and ItemNames.
				item.Add<DragHandler>().id = id;
				Label("Count", item.transform);
			}
			// Makes five pickups, each tagged with its own name, with a 1-unit box, a moving body
			// of mass 1 and Float speed 0.3. Each is registered as FloatItems/<name>, so
			// Resources.Load finds it by path.
			FloatItems = new[] { "Wood", "BigWood", "Leaves", "Box", "Coconut" }.Select(n => Floating(n, n, 1f, 0.3f, false)).ToArray();
			foreach (GameObject f in FloatItems) Resources.Register("FloatItems/" + f.name, f);
			// The hook bodies are untagged, 0.3 across, with speed 0 and itHook set. They are not
			// registered but kept in fields for Game's Hook; FishFloat also gets mass 3.
			HookPrefab = Floating("Hook", null, 0.3f, 0f, true);
			DevilHookPrefab = Floating("HookDevil", null, 0.3f, 0f, true);
			FishFloat = Floating("FishFloat", null, 0.2f, 0f, false, 3f);
			MessagePrefab = Obj("Message");
			// Add<MessageBlock> runs before Add<Text>, and the Text on the same object goes into
			// _text; lifetime is then set to 3.
			MessagePrefab.Add<MessageBlock>()._text = MessagePrefab.Add<Text>();
			MessagePrefab.GetComponent<MessageBlock>().lifetime = 3f;
			// RecipePanel's children are, in order, Icon, Name, Needs and Craft (with an
			// EventTrigger). Game hands it and NeedPrefab to Crafting as its item and resource
			// templates.
			RecipePanel = Obj("Recipe");
			Img("Icon", RecipePanel.transform);
			Label("Name", RecipePanel.transform);
			Obj("Needs", RecipePanel.transform);
			Obj("Craft", RecipePanel.transform).Add<EventTrigger>();
			NeedPrefab = Img("Need", null).gameObject;
			Label("Count", NeedPrefab.transform).gameObject.Add<ResourceUpdate>();
			for (int i = 0; i < Pieces.Length; i++) Piece(i);
			Shark = MakeShark();
			// The template's sharkPrefab points at the template itself, the same reference Game
			// gives the scene shark.
			Shark.GetComponent<SharkAI>().sharkPrefab = Shark;
		});
	}

	static GameObject Floating(string name, string tag, float size, float speed, bool hook, float mass = 1f)
	{
		GameObject g = Obj(name, tag: tag);
		g.Box(Vector3.one * size, Vector3.zero);
		g.Body(false, mass);
		Float f = g.Add<Float>();
		f.speed = speed;
		f.itHook = hook;
		return g;
	}

	/// <summary>
	/// Makes an unparented icon with the given tag and a sprite of the same name. The stations keep
	/// these in their ...Slot fields; for example, the cooking station's FishCatched icon carries
	/// FishOb, the tag ItemTags gives id 27.
	/// </summary>
	static GameObject Locked(string name, string tag)
	{
		GameObject g = Obj(name, tag: tag);
		g.Add<Image>().sprite = new Sprite(name);
		return g;
	}

	// A station's panel sits at child 1, child 0, where ItemAbserb shows it.
	static Transform StationPanel(GameObject station)
	{
		// Model must be the first child and Canvas the second, because the station makers take
		// GetChild(0) as the model. So no child may be added before this call. The Panel starts
		// inactive.
		Obj("Model", station.transform);
		return Obj("Panel", Obj("Canvas", station.transform).transform, active: false).transform;
	}

	static void Piece(int index)
	{
		string name = (string)Pieces[index][0];
		ObjectSorts sort = (ObjectSorts)Pieces[index][1];
		// Rows from index 10 (Cooking) onward are stations, except HoistArea, which keeps the flat
		// slab box of a floor.
		bool station = index >= 10 && name != "HoistArea";
		// Pivots at the base; pieces side by side on the 2-unit grid touch without overlapping.
		Vector3 size = sort == ObjectSorts.wall ? new Vector3(0.2f, 1.8f, 1.8f) : sort == ObjectSorts.column ? new Vector3(0.2f, 1.8f, 0.2f)
			: sort == ObjectSorts.ladder ? new Vector3(1, 2, 0.2f) : station ? new Vector3(2, 0.9f, 2) : new Vector3(2, 0.2f, 2);
		// Stations stand a little above the floor, where the floor's upward check finds them.
		Vector3 center = new Vector3(0, sort == ObjectSorts.foundation && !station ? -0.1f : station ? 0.55f : size.y / 2, 0);
		// The Hoist is narrowed to a post and moved 0.9 along x, y and z, to a corner of the
		// 2-unit cell instead of its middle.
		if (name == "Hoist") { size = new Vector3(0.2f, 1.8f, 0.2f); center = new Vector3(0.9f, 0.9f, 0.9f); }
		// Spikes reach under the water line, where the shark swims.
		if (name == "Defense") { size = new Vector3(2, 1, 2); center = Vector3.zero; }

		// Pieces sit on layer 9, one of the two layers in Game's building.layer. The tag column is
		// null in most rows, which leaves those pieces untagged.
		GameObject g = PieceObjects[index] = Obj(name, tag: (string)Pieces[index][2], layer: 9);
		// With these values a Floor box spans y -0.2 to 0, a wall 0 to 1.8, a station 0.1 to 1.0
		// and the Defense block -0.5 to 0.5.
		g.Box(size, center);
		// The body is kinematic, so physics does not move a placed piece.
		g.Body(true);
		// Floor and Trap get FoundationHP here, while FishTrap gets its own in TrapStation.
		if (name == "Floor" || name == "Trap") g.Add<FoundationHP>();
		if (name == "Cooking") CookingStation(g);
		if (name == "WaterFilter") FilterStation(g);
		if (name == "FishTrap") TrapStation(g);
		if (name == "Hoist") HoistStation(g);
		// The Animation returned by Clips becomes the Defense's animationComponent.
		if (name == "Defense") g.Add<Defense>().animationComponent = g.Clips("Spikes", 1f, WrapMode.Loop);
		if (name == "SharkBell") { g.Clips("Bell", 1f, WrapMode.Loop); g.Add<AudioSource>(); g.Add<SharkBell>(); }
		// Only the placed piece is registered, as Prefabs/<name>; previews are reached only
		// through the Previews array.
		Resources.Register("Prefabs/" + name, g);

		// The preview is a trigger copy of the piece's box, with the same size and centre, on
		// layer 2 (Unity's Ignore Raycast layer).
		GameObject preview = Previews[index] = Obj(name + "Preview", layer: 2);
		preview.Box(size, center, true);
		preview.Body(true);
		preview.Add<PreviewObject>();
	}

	static void CookingStation(GameObject g)
	{
		Transform panel = StationPanel(g);
		Cooking c = g.Add<Cooking>();
		Transform model = g.transform.GetChild(0);
		// The fire and food models start hidden under Model. The outputs are Items[28] Fish,
		// Items[29] PotatoCooked and Items[31] SharkCooked, and the progress fill starts at 0.
		c.fireFx = Obj("Fire", model, active: false);
		c.fish = Obj("Fish", model, active: false);
		c.potato = Obj("Potato", model, active: false);
		c.shark = Obj("Shark", model, active: false);
		c.cookSlot = Slot("CookSlot", panel).transform;
		c.progressUi = Img("Progress", panel);
		c.progressUi.fillAmount = 0;
		c.fishSlot = Locked("FishCatched", "FishOb");
		c.potatoSlot = Locked("Potato", "PotatoOb");
		c.sharkSlot = Locked("SharkMeat", "SharkOb");
		c.cookedFish = Items[28];
		c.cookedPotato = Items[29];
		c.cookedShark = Items[31];
	}

	static void FilterStation(GameObject g)
	{
		Transform panel = StationPanel(g);
		WaterFilter f = g.Add<WaterFilter>();
		f.filterSlot = Slot("FilterSlot", panel).transform;
		f.progressUi = Img("Progress", panel);
		// waterSlot is the WaterSea icon tagged WaterOb, and clearWater is Items[26], WaterClear.
		f.waterSlot = Locked("WaterSea", "WaterOb");
		f.clearWater = Items[26];
	}

	static void TrapStation(GameObject g)
	{
		Transform panel = StationPanel(g);
		// FoundationHP is added before FishTrap, so GetComponent can pass it on as
		// foundationHealth.
		g.Add<FoundationHP>();
		FishTrap t = g.Add<FishTrap>();
		t.foundationHealth = g.GetComponent<FoundationHP>();
		t.fish = Obj("Fish", g.transform.GetChild(0), active: false);
		t.progressUi = Img("Progress", panel);
		t.nameTrap = Label("Name", panel);
		// The Pick button calls this trap's PickFish, and its Text child is kept as getButton.
		t.buttonObject = Btn("Pick", panel, t.PickFish);
		t.getButton = Label("Text", t.buttonObject.transform);
	}

	static void HoistStation(GameObject g)
	{
		Transform panel = StationPanel(g);
		// Platform is added after StationPanel, so it becomes child 2. Its trigger box, 1.8 by 0.2
		// by 1.8 at y 0.1, fits inside the 2-unit cell.
		GameObject platform = Obj("Platform", g.transform).At(0, 0.1f, 0);
		platform.Box(new Vector3(1.8f, 0.2f, 1.8f), Vector3.zero, true);
		platform.Add<HoistTrigger>();
		g.Clips("HoistMove", 1f, WrapMode.Once);
		Hoist h = g.Add<Hoist>();
		h.platform = platform.Body(true);
		h.raycast = Obj("Raycast", platform.transform).transform;
		h.upButton = Btn("Up", panel, h.arrowUp);
		h.downButton = Btn("Down", panel, h.arrowDown);
	}

	public static GameObject MakeShark()
	{
		// Game calls this again for the scene shark, so the result is a template inside Prefabs
		// and a scene object inside a scene build.
		GameObject s = Obj("Shark", tag: "Shark", layer: 12);
		s.Box(new Vector3(1, 0.6f, 2.5f), Vector3.zero, true);
		s.Body(true);
		s.Clips("Idle", 2f, WrapMode.Loop, "Attack", 1f, WrapMode.Once, "SharkDie", 2f, WrapMode.ClampForever);
		// The head sits 1.5 forward with its own trigger and SharkHeadTrigger. The outer box is a
		// trigger as well, so Body is the only solid collider; all three are on layer 12.
		Obj("Head", s.transform, layer: 12).At(0, 0, 1.5f).Box(Vector3.one * 0.8f, Vector3.zero, true).gameObject.Add<SharkHeadTrigger>();
		Obj("Body", s.transform, layer: 12).Box(new Vector3(0.8f, 0.5f, 2f), Vector3.zero);
		s.Add<SharkAI>();
		return s;
	}
}
