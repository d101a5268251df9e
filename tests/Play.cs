using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as host/ does, on prefs of its own, and plays it with the host's commands.
public class Play : IDisposable
{
	public readonly string Prefs = Path.GetTempFileName();
	StringWriter output = new StringWriter();
	public Session Session;

	public Play()
	{
		File.Delete(Prefs);
		PlayerPrefs.FilePath = Prefs;
		Start();
	}

	// A new start of the program on the same prefs file.
	public void Start()
	{
		MessageArray.message.Clear();
		PlayerPrefs.FilePath = Prefs;
		output = new StringWriter();
		Session = new Session(output);
	}

	public string Do(params string[] commands)
	{
		int from = output.ToString().Length;
		foreach (string c in commands) Session.Run(c);
		return output.ToString().Substring(from);
	}

	public string NewGame() { return Do("tap Menu/Load", "wait 0.2"); }

	public GameObject Find(string path) { return Session.Find(path); }
	public T Get<T>(string path) { return Find(path).GetComponent<T>(); }
	public string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }
	public T One<T>() { return EngineLoop.SceneRoots.SelectMany(g => g.GetComponentsInChildren<T>()).First(); }
	public string Item(string slot) { Transform s = Find(slot).transform; return s.childCount == 0 ? "" : s.GetChild(0).name; }

	// Where the scene's root objects of that name stand.
	public string[] Places(string name)
	{
		return EngineLoop.SceneRoots.Where(g => g.name == name).Select(g => g.transform.position.ToString()).ToArray();
	}

	// Stock given as the game gives it: the count first, a new item when none was held.
	public void Give(int id, int count)
	{
		PlayerPrefs.SetInt(Build.ItemNames[id], count);
		One<Inventory>().AddNewToItemsPanel(id, count);
		Do("wait 0.1");
	}

	public string Craft(string tab, int row) { return Do("tap UI/Buttons/CraftsButton", "tap UI/Crafts/" + tab + "/" + row + "/Craft", "tap UI/Crafts/Close"); }

	// Crafts the hammer and a piece, puts the piece in quick-bar slot 1 and selects it.
	public void HoldPiece(int upgradeRow)
	{
		if (!PlayerPrefs.HasKey("Hammer")) Craft("Tools", 1);
		Craft("Upgrades", upgradeRow);
		Do("tap UI/Buttons/InventoryButton", "drag " + SlotWith(Build.ItemNames[(int)Build.Pieces[upgradeRow][3]]) + " UI/ItemPanel/1", "tap UI/Inventory/Close", "tap UI/ItemPanel/1");
	}

	// The quick-bar or inventory slot that holds the item, as a path.
	public string SlotWith(string item)
	{
		foreach (string panel in new[] { "UI/ItemPanel", "UI/Inventory/Slots" })
			for (int i = 0; i < Find(panel).transform.childCount; i++)
				if (Item(panel + "/" + i) == item + "(Clone)") return panel + "/" + i;
		return null;
	}

	// Crafts and builds a station on the raft cell (2, 0, 2) and stands on it.
	public GameObject BuildStation(int upgradeRow, string name)
	{
		HoldPiece(upgradeRow);
		Do("look 0 -150", "wait 0.1", "tap UI/Buttons/HammerButton", "look 0 150", "goto 2 1 2", "wait 0.1");
		return Find(name + "(Clone)");
	}

	public void Dispose() { File.Delete(Prefs); }
}
