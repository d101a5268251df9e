/*
 * Drives the game as a script. Session builds the templates and both scenes, loads the menu and
 * runs one frame. Each command line then becomes a pointer event, a drag, an input value or a
 * wait, and ends with at least one frame so its effect shows before the reply. Frames prints each
 * new MessageBlock once. Find, Target and Show share one path form, and Program feeds lines until
 * the game quits or input ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start: builds the prefabs and the two scenes, runs the player loop on the engine stand-in
// and turns typed commands into what a player does on the phone's screen.
public class Session
{
	readonly TextWriter output;
	/// <summary>
	/// Holds the message blocks already printed, so a block that stays on screen for many frames is
	/// reported once.
	/// </summary>
	readonly HashSet<MessageBlock> shown = new HashSet<MessageBlock>();

	/// <summary>
	/// Order matters here. Output is set first, so anything logged while building goes to this
	/// writer. Prefabs exist before the scenes that read them, and the single frame lets the menu's
	/// Start methods run.
	/// </summary>
	public Session(TextWriter output)
	{
		this.output = output;
		EngineLoop.Output = output;
		EngineLoop.Reset();
		GooglePlayGames.PlayGamesPlatform.Reset();
		Build.Prefabs();
		EngineLoop.Scenes[0] = Build.Menu;
		EngineLoop.Scenes[1] = Build.Game;
		EngineLoop.LoadScene(0);
		Frames(1);
	}

	public bool Done { get { return EngineLoop.QuitDone; } }

	// A PATH is names, or child indices where clones share a name, from the scene root.
	public GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		// Only scene roots are searched, so the templates made by Prefabs are never found.
		GameObject g = EngineLoop.SceneRoots.FirstOrDefault(r => r.name == parts[0]);
		foreach (string part in parts.Skip(1))
		{
			if (g == null) return null;
			Transform t = g.transform;
			// Among children that share a name, an active one wins. A part that matches no name is
			// tried as a child index, so UI/ItemPanel/2 is the third quick-bar slot even though
			// all six are named Slot.
			Transform next = Children(t).Where(c => c.name == part).OrderBy(c => c.gameObject.activeSelf ? 0 : 1).FirstOrDefault();
			int index;
			if (next == null && int.TryParse(part, out index) && index < t.childCount) next = t.GetChild(index);
			g = next == null ? null : next.gameObject;
		}
		return g;
	}

	static IEnumerable<Transform> Children(Transform t)
	{
		for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
	}

	public void Frames(int count)
	{
		// Stops early once the game has quit, so waiting past quit runs no more frames.
		for (int i = 0; i < count && !Done; i++)
		{
			EngineLoop.Frame();
			foreach (MessageBlock m in EngineLoop.SceneRoots.SelectMany(r => r.GetComponentsInChildren<MessageBlock>()))
				if (shown.Add(m)) output.WriteLine("message: " + m.message);
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one command line and says what it did or why not.
	public void Run(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#") || Done) return;
		try
		{
			switch (a[0])
			{
				// Seconds become whole frames of 0.02 s. wait 1 runs 50 frames, but wait 0.01
				// gives 0.5, which Math.Round takes to 0, so no frame runs.
				case "wait": Frames((int)Math.Round(F(a[1]) / EngineLoop.FrameTime)); output.WriteLine("waited " + a[1]); break;
				case "tap": Press(a[1], 0f); break;
				case "hold": Press(a[1], F(a[2])); break;
				case "drag": Drag(a[1], a[2]); break;
				case "slide": Target(a[1]).GetComponent<Slider>().value = F(a[2]); Say("slid " + a[1] + " to " + a[2]); break;
				case "look":
					// Input clears the axes at the end of the frame Say runs, so look turns the
					// view once by these amounts.
					Input.SetAxis("Mouse X", F(a[1]));
					Input.SetAxis("Mouse Y", F(a[2]));
					Say("looked " + a[1] + " " + a[2]);
					break;
				case "goto":
					GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(F(a[1]), F(a[2]), F(a[3]));
					Say("went to " + a[1] + " " + a[2] + " " + a[3]);
					break;
				// Key names parse regardless of case, and the key is down for one frame only.
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Say("pressed " + a[1]); break;
				case "spawn":
					// Any registered path works here, such as Prefabs/Floor or FloatItems/Wood.
					UnityEngine.Object res = Resources.Load(a[1]);
					if (res == null) throw new ArgumentException("no resource " + a[1]);
					UnityEngine.Object.Instantiate(res, new Vector3(F(a[2]), F(a[3]), F(a[4])), Quaternion.identity);
					Say("spawned " + a[1]);
					break;
				case "show": output.Write(Show(Target(a[1]).transform, "")); break;
				// Quit takes effect at the end of the next frame, which also writes the prefs.
				// Done is then true, so later lines are ignored.
				case "quit": Application.Quit(); Frames(1); output.WriteLine("quit: prefs saved"); break;
				default: output.WriteLine("unknown command: " + a[0]); break;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
		{
			// Bad paths, a missing word (a[n] out of range), unparsable numbers and null lookups
			// are all reported this way. Other exception types leave Run.
			output.WriteLine("cannot " + line.Trim() + ": " + e.Message);
		}
	}

	void Say(string what)
	{
		// The frame runs before the reply, so any message it prints comes out ahead of the reply
		// line.
		Frames(1);
		output.WriteLine(what);
	}

	GameObject Target(string path)
	{
		GameObject g = Find(path);
		if (g == null) throw new ArgumentException("nothing at " + path);
		// An object under an inactive parent counts as not shown, even if its own flag is on.
		if (!g.activeInHierarchy) throw new ArgumentException(path + " is not shown");
		return g;
	}

	void Press(string path, float seconds)
	{
		GameObject g = Target(path);
		var data = new PointerEventData();
		// The pointer-up event and any click go to the object that got pointer down. The click
		// follows only if that object is still active, so a button that hides itself on pointer up
		// gets no click.
		ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(g, h => h.OnPointerDown(data));
		Frames((int)Math.Round(seconds / EngineLoop.FrameTime));
		ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(g, h => h.OnPointerUp(data));
		if (g.activeInHierarchy) ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(g, h => h.OnPointerClick(data));
		Say((seconds > 0 ? "held " : "tapped ") + path);
	}

	void Drag(string from, string to)
	{
		GameObject item = Target(from), slot = Target(to);
		// A slot path can stand for the item in it: if the object has no begin-drag handler, its
		// first child is dragged instead.
		if (item.GetComponent<IBeginDragHandler>() == null && item.transform.childCount > 0) item = item.transform.GetChild(0).gameObject;
		// pointerDrag names the dragged item for the slot's drop handler. All four events run
		// before the single frame, with no movement between them.
		var data = new PointerEventData { pointerDrag = item };
		ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(item, h => h.OnBeginDrag(data));
		ExecuteEvents.ExecuteHierarchy<IDragHandler>(item, h => h.OnDrag(data));
		ExecuteEvents.ExecuteHierarchy<IDropHandler>(slot, h => h.OnDrop(data));
		ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(item, h => h.OnEndDrag(data));
		Say("dragged " + from + " to " + to);
	}

	// The screen under PATH: active objects with their texts, fill amounts and values.
	static string Show(Transform t, string indent)
	{
		var s = new StringBuilder(indent + t.name);
		Text text = t.GetComponent<Text>();
		Image image = t.GetComponent<Image>();
		if (text != null) s.Append(" \"" + text.text + "\"");
		if (image != null && image.sprite != null) s.Append(" [" + image.sprite.name + "]");
		if (image != null && image.fillAmount < 1) s.Append(" fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
		if (image != null && !image.enabled) s.Append(" (dark)");
		if (t.GetComponent<Toggle>() != null) s.Append(t.GetComponent<Toggle>().isOn ? " on" : " off");
		if (t.GetComponent<Collider>() != null) s.Append(" at " + t.position);
		if (t.GetComponent<Slider>() != null) s.Append(" value " + t.GetComponent<Slider>().value.ToString("0.00", CultureInfo.InvariantCulture));
		s.AppendLine();
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) s.Append(Show(t.GetChild(i), indent + "  "));
		return s.ToString();
	}
}

static class Program
{
	// Commands come from the file named on the command line, or from standard input.
	static void Main(string[] args)
	{
		// A file named as the first argument replaces standard input. Output is UTF-8 without a
		// byte order mark and is flushed after every write.
		TextReader input = args.Length > 0 ? new StreamReader(args[0], Encoding.UTF8) : Console.In;
		var session = new Session(new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true });
		string line;
		while (!session.Done && (line = input.ReadLine()) != null) session.Run(line);
		// If input ended without quit, quit runs here so the prefs are still saved.
		if (!session.Done) session.Run("quit");
	}
}
