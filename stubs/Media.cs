// Stand-in for the Unity engine's animation, camera, line, sound and sprite components
// (UnityEngine.Animation, AnimationClip, AnimationState, Animator, Camera, LineRenderer,
// AudioSource, Sprite): clip timing by Unity's wrap-mode rules, no rendering and no sound. Not
// the engine itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Once;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public float time;
		public WrapMode wrapMode;
		internal bool playing;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void AddClip(AnimationClip c, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode };
			if (clip == null) clip = c;
		}

		public AnimationState this[string stateName] { get { AnimationState s; return states.TryGetValue(stateName, out s) ? s : null; } }
		public bool isPlaying { get { return states.Values.Any(s => s.playing); } }
		public bool IsPlaying(string stateName) { AnimationState s = this[stateName]; return s != null && s.playing; }

		public bool Play() { return clip != null && Play(clip.name); }
		// Stops the other clips; a clip that is already playing goes on from where it is.
		public bool Play(string stateName)
		{
			AnimationState s = this[stateName];
			if (s == null) { Debug.LogWarning("The animation state " + stateName + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState other in states.Values)
				if (other != s && other.playing) { other.playing = false; other.time = 0; }
			s.playing = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; } }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0; }
		/// <summary>
		/// Does nothing here, while Unity's Animation.Sample applies the current state's pose to
		/// the object.
		/// </summary>
		public void Sample() { }

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Values.Where(x => x.playing))
			{
				s.time += dt * s.speed;
				bool past = s.speed >= 0 ? s.time >= s.length : s.time <= 0;
				if (!past) continue;
				// PingPong wraps like Loop here and restarts from the start, while Unity plays a
				// PingPong clip backwards after each end.
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) s.time = Mathf.Repeat(s.time, s.length);
				else if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
				else { s.playing = false; s.time = 0; }
			}
		}

		internal override void OnCopied(Dictionary<Object, Object> map)
		{
			states = states.ToDictionary(p => p.Key, p => new AnimationState { name = p.Value.name, clip = p.Value.clip, speed = p.Value.speed, time = p.Value.time, wrapMode = p.Value.wrapMode, playing = p.Value.playing });
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public string playing { get; private set; }
		public void SetFloat(string parameter, float value) { floats[parameter] = value; }
		public void Play(string stateName) { playing = stateName; }
	}

	public class LineRenderer : Behaviour
	{
		Vector3[] points = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		internal override void OnCopied(Dictionary<Object, Object> map) { points = (Vector3[])points.Clone(); }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only sets the flag: no sound plays, and isPlaying stays true until Stop, while Unity's
		/// turns false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public static Camera main
		{
			get
			{
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}
}
