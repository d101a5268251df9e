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

	// Where the scene's root objects of that name stand.
	public string[] Places(string name)
	{
		return EngineLoop.SceneRoots.Where(g => g.name == name).Select(g => g.transform.position.ToString()).ToArray();
	}

	public void Dispose() { File.Delete(Prefs); }
}
