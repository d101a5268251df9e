// Stand-in for the Unity engine's player loop and run-time services (Time, coroutines,
// SceneManager, Application, Input, Cursor, Debug, Resources, PlayerPrefs). EngineLoop is the
// part a host drives: it registers scene builders and runs frames in Unity's order. Not the
// engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Each frame advances game time by a fixed 0.02 s times timeScale, however long really
		/// passed; Unity's deltaTime follows the real frame length.
		/// </summary>
		public const float FrameTime = 0.02f;
		public static TextWriter Output = Console.Out;
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		public static bool QuitDone { get; private set; }

		internal static bool makingPrefabs, buildingScene, quitRequested;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Action> nextFrame = new List<Action>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static int pendingScene = -1;
		static AsyncOperation pendingAsync;
		static float fixedTime;

		// Starts a fresh run: no scene, time at zero, nothing queued. Objects of an earlier run are
		// dropped without their messages, as a new process never had them.
		public static void Reset()
		{
			roots.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear();
			destroyQueue.Clear(); coroutines.Clear(); nextFrame.Clear();
			Physics.pairs.Clear();
			pendingScene = -1; pendingAsync = null; fixedTime = 0;
			quitRequested = QuitDone = false;
			Time.timeScale = 1; Time.time = 0; Time.frameCount = 0;
			Input.EndFrame();
		}

		// Objects made inside build are templates: outside any scene, never woken or updated.
		public static void MakePrefabs(Action build)
		{
			makingPrefabs = true;
			try { build(); } finally { makingPrefabs = false; }
		}

		public static IEnumerable<GameObject> SceneRoots { get { return roots.Where(g => !g.destroyed); } }

		internal static void Track(Component c)
		{
			if (c is Behaviour) behaviours.Add((Behaviour)c);
			if (c is Collider) colliders.Add((Collider)c);
			if (c is Rigidbody) bodies.Add((Rigidbody)c);
		}

		internal static object Send(Component target, string method, params object[] args)
		{
			string key = target.GetType().FullName + "." + method + args.Length;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				messages[key] = m;
			}
			if (m == null) return null;
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + " in " + target.GetType().Name + "." + method + ": " + e.InnerException.Message + " " + e.InnerException.StackTrace.Split('\n')[0].Trim());
				return null;
			}
		}

		static Behaviour[] Running()
		{
			return behaviours.Where(b => !b.destroyed && b.started && b.isActiveAndEnabled).ToArray();
		}

		static void SendAll(string method)
		{
			foreach (Behaviour b in Running()) if (!b.destroyed && b.isActiveAndEnabled) Send(b, method);
		}

		public static void Frame()
		{
			float dt = FrameTime * Time.timeScale;
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			foreach (Action a in nextFrame.ToArray()) { nextFrame.Remove(a); a(); }
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
			fixedTime += dt;
			// With this fixed frame time, exactly one FixedUpdate and physics step runs per frame
			// at timeScale 1. Unity runs as many as the real elapsed time calls for.
			while (fixedTime >= FrameTime * 0.999f)
			{
				fixedTime -= FrameTime;
				Time.deltaTime = FrameTime;
				SendAll("FixedUpdate");
				Physics.Step(FrameTime);
				Time.deltaTime = dt;
			}
			SendAll("Update");
			foreach (Coroutine c in coroutines.ToArray()) c.Step();
			coroutines.RemoveAll(c => c.done);
			foreach (Behaviour b in Running()) if (b is Animation) ((Animation)b).Advance(dt);
			SendAll("LateUpdate");
			FlushDestroys();
			Input.EndFrame();
			if (pendingAsync != null)
			{
				// Progress rises by a fixed 0.3 per frame up to 0.9, and on the frame after it
				// reaches 0.9 the scene loads and isDone is set. Unity's progress follows the
				// actual loading.
				if (pendingAsync.progress < 0.9f) pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.3f);
				else { AsyncOperation op = pendingAsync; pendingAsync = null; LoadScene(op.scene); op.progress = 1f; op.isDone = true; }
			}
			if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadScene(s); }
			if (quitRequested && !QuitDone) Quit();
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch)
				{
					if (o.destroyed) continue;
					if (o is GameObject) DestroyNow((GameObject)o, true);
					else if (o is Component) DestroyComponent((Component)o);
				}
			}
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(b => b.destroyed);
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour) { ((Behaviour)c).Sleep(); if (((Behaviour)c).awoken) Send(c, "OnDestroy"); }
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		static void DestroyNow(GameObject g, bool detach)
		{
			if (g.destroyed) return;
			var all = new List<GameObject>();
			Collect(g, all);
			foreach (GameObject x in all)
				foreach (Component c in x.components.ToArray())
					if (c is Behaviour) ((Behaviour)c).Sleep();
			foreach (GameObject x in all)
				foreach (Component c in x.components.ToArray())
					if (c is Behaviour && ((Behaviour)c).awoken) Send(c, "OnDestroy");
			foreach (GameObject x in all)
			{
				x.destroyed = true;
				foreach (Component c in x.components) c.destroyed = true;
			}
			if (detach)
			{
				Transform p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform);
				else roots.Remove(g);
			}
		}

		static void Collect(GameObject g, List<GameObject> all)
		{
			all.Add(g);
			foreach (Transform c in g.transform.children) Collect(c.gameObject, all);
		}

		// Every scene object is destroyed, with OnDisable and OnDestroy.
		static void Unload()
		{
			foreach (GameObject g in roots.ToArray()) DestroyNow(g, false);
			roots.Clear();
			FlushDestroys();
		}

		public static void LoadScene(int index)
		{
			Unload();
			coroutines.Clear();
			Physics.pairs.Clear();
			buildingScene = true;
			try { Scenes[index](); } finally { buildingScene = false; }
			foreach (GameObject g in roots.ToArray()) g.transform.RefreshActive();
		}

		internal static void RequestScene(int index) { pendingScene = index; }
		internal static AsyncOperation RequestSceneAsync(int index) { pendingAsync = new AsyncOperation { scene = index }; return pendingAsync; }

		// What Application.Quit does at the end of its frame: OnApplicationQuit, then every scene
		// object is destroyed, then the prefs are written.
		public static void Quit()
		{
			foreach (Behaviour b in behaviours.ToArray()) if (!b.destroyed && b.awoken) Send(b, "OnApplicationQuit");
			Unload();
			PlayerPrefs.Save();
			QuitDone = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine, frame = Time.frameCount };
			coroutines.Add(c);
			c.Advance();
			return c;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;

		internal void Advance()
		{
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
				wait = routine.Current;
				if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogError(e.GetType().Name + " in coroutine of " + owner.GetType().Name + ": " + e.Message);
			}
		}

		internal void Step()
		{
			if (done) return;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
			if (frame == Time.frameCount) return;
			bool ready = wait is WaitForSeconds ? Time.time >= until - 1e-5f
				: wait is AsyncOperation ? ((AsyncOperation)wait).isDone
				: wait is Coroutine ? ((Coroutine)wait).done : true;
			if (ready) Advance();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestScene(sceneBuildIndex); }
			public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineLoop.RequestSceneAsync(sceneBuildIndex); }
		}
	}

	public static class Application
	{
		public static void Quit() { EngineLoop.quitRequested = true; }
		/// <summary>
		/// Only logs the address, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }

		// Follows the machine's LANG, as a phone follows its own language setting.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
				string code = lang.Length >= 2 ? lang.Substring(0, 2) : "";
				switch (code)
				{
					case "en": return SystemLanguage.English;
					case "de": return SystemLanguage.German;
					case "be": return SystemLanguage.Belarusian;
					case "zh": return SystemLanguage.Chinese;
					case "fr": return SystemLanguage.French;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "uk": return SystemLanguage.Ukrainian;
					case "es": return SystemLanguage.Spanish;
					case "bg": return SystemLanguage.Bulgarian;
					case "tr": return SystemLanguage.Turkish;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	// Keys and mouse axes last for the one frame the host feeds them into.
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static void PressKey(KeyCode key) { down.Add(key); }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }
		internal static void EndFrame() { down.Clear(); axes.Clear(); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static float GetAxis(string axis) { float v; return axes.TryGetValue(axis, out v) ? v : 0f; }
	}

	public static class Cursor
	{
		/// <summary>
		/// These values are only stored; in Unity, setting them shows, hides or locks the system
		/// cursor.
		/// </summary>
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public static class Debug
	{
		public static void Log(object message) { EngineLoop.Output.WriteLine(message); }
		public static void LogWarning(object message) { EngineLoop.Output.WriteLine("Warning: " + message); }
		public static void LogError(object message) { EngineLoop.Output.WriteLine("Error: " + message); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
		public static void Register(string path, Object asset) { registry[path] = asset; }

		// What the host registered, else a text file under Resources/ beside the build.
		public static Object Load(string path)
		{
			Object found;
			if (registry.TryGetValue(path, out found)) return found;
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
			foreach (string ext in new[] { ".xml", ".txt" })
			{
				string file = Path.Combine(dir, path + ext);
				if (File.Exists(file)) return registry[path] = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
			}
			return null;
		}
	}

	// Kept in a text file: PLAYERPREFS_FILE names it, else playerprefs.txt in the working
	// directory. Read at first use, written by Save and when the application quits.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

		public static string FilePath { get { return file; } set { file = value; data = null; } }

		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3) continue;
						string key = Unescape(f[1]), v = Unescape(f[2]);
						if (f[0] == "i") data[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (f[0] == "f") data[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else data[key] = v;
					}
				return data;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

		static T Get<T>(string key, T fallback) { object v; return Data.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }

		public static void Save()
		{
			var lines = Data.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t"
				+ Escape(p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(file, lines, Encoding.UTF8);
		}
	}
}
