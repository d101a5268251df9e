// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour): hierarchy, components, active state, Instantiate and
// deferred Destroy, with Unity's run-time rules. Not the engine itself; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;
		internal bool isPrefab;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives the bare name, while Unity's ToString appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { if (!IsNull(obj)) EngineLoop.destroyQueue.Add(obj); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Copy(original);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Copy(original, t => { t.localPosition = position; t.localRotation = rotation; });
		}

		// Copies the whole hierarchy with its components and their fields, points references inside
		// it at the copies, names the copy NAME(Clone) and wakes it as Unity does.
		static Object Copy(Object original, Action<Transform> place = null)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = GameObject.CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component && !(o is Transform)) Remap((Component)o, map);
			foreach (Object o in map.Values)
			{
				o.isPrefab = false;
				if (o is Component) EngineLoop.Track((Component)o);
			}
			if (place != null) place(copy.transform);
			copy.transform.SetParent(null, false);
			return map[original];
		}

		// A new instance with the fields Unity would serialize: public or [SerializeField] ones of the
		// game's classes, all of the engine's own; the rest keep their initial values.
		internal static Component CopyComponent(Component src)
		{
			Component copy = (Component)Activator.CreateInstance(src.GetType(), true);
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == typeof(Object).Assembly || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized))
						f.SetValue(copy, f.GetValue(src));
			return copy;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					Object m;
					if (v is Object) { if (map.TryGetValue((Object)v, out m)) f.SetValue(c, m); }
					else if (v is Events.UnityEventBase) f.SetValue(c, ((Events.UnityEventBase)v).Copy(map));
					else if (v is IList && v.GetType().IsGenericType || v is Array)
					{
						IList list = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
						for (int i = 0; i < list.Count; i++)
							if (list[i] is Object && map.TryGetValue((Object)list[i], out m)) list[i] = m;
						f.SetValue(c, list);
					}
				}
			c.OnCopied(map);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		public Transform transform { get; private set; }
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			isPrefab = EngineLoop.makingPrefabs;
			transform = new Transform();
			Attach(transform);
			if (!isPrefab) EngineLoop.roots.Add(this);
		}
		GameObject(bool bare) { }

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			transform.RefreshActive();
		}

		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (!isPrefab) EngineLoop.Track(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour && !isPrefab && !EngineLoop.buildingScene && activeInHierarchy) ((Behaviour)c).Wake();
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c; return default(T); }
		public T[] GetComponents<T>() { var list = new List<T>(); foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)(object)c); return list.ToArray(); }

		/// <summary>
		/// Includes components on inactive children, while Unity's parameterless overload leaves
		/// them out.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return list.ToArray();
		}

		static GameObject Search(Func<GameObject, bool> match)
		{
			foreach (GameObject root in EngineLoop.roots.ToArray())
			{
				GameObject g = Search(root, match);
				if (g != null) return g;
			}
			return null;
		}
		static GameObject Search(GameObject g, Func<GameObject, bool> match)
		{
			if (g.destroyed || !g.activeSelfValue) return null;
			if (match(g)) return g;
			foreach (Transform child in g.transform.children)
			{
				GameObject found = Search(child.gameObject, match);
				if (found != null) return found;
			}
			return null;
		}
		/// <summary>
		/// A name containing '/' is compared whole here, while Unity reads it as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Search(g => g.name == name); }
		/// <summary>
		/// Any tag string is accepted, and a tag that no object carries gives null, unlike Unity,
		/// which throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Search(g => g.tag == tag); }

		internal static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(true) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue, isPrefab = true };
			g.name = src.name;
			g.transform = new Transform();
			g.Attach(g.transform);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = CopyComponent(c);
				copy.ResetCopy();
				copy.isPrefab = true;
				map[c] = copy;
				g.Attach(copy);
			}
			foreach (Transform child in src.transform.children)
				if (!child.gameObject.destroyed)
					CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		internal virtual void ResetCopy() { }
		internal virtual void OnCopied(Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		internal bool awoken, started, wasActive;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				bool before = isActiveAndEnabled;
				enabledValue = value;
				if (awoken && before != isActiveAndEnabled) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && go.activeInHierarchy; } }
		internal override void ResetCopy() { base.ResetCopy(); awoken = started = wasActive = false; }

		internal void Wake()
		{
			if (!awoken) { awoken = true; EngineLoop.Send(this, "Awake"); }
			if (enabledValue && !wasActive) { wasActive = true; EngineLoop.Send(this, "OnEnable"); }
		}
		internal void Sleep()
		{
			if (wasActive) { wasActive = false; if (enabledValue) EngineLoop.Send(this, "OnDisable"); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Looks only at direct children by exact name, while Unity's Transform.Find also accepts a
		/// path separated by '/'.
		/// </summary>
		public Transform Find(string n) { foreach (Transform c in children) if (c.name == n) return c; return null; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentValue != null) parentValue.children.Remove(this);
			else EngineLoop.roots.Remove(go);
			parentValue = p;
			if (p != null) p.children.Add(this);
			else if (!go.isPrefab) EngineLoop.roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			RefreshActive();
		}

		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		// Wakes or puts to sleep every behaviour below whose active state changed.
		internal void RefreshActive()
		{
			if (go.isPrefab || EngineLoop.buildingScene || go.destroyed) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour && !c.destroyed)
				{
					if (active) ((Behaviour)c).Wake();
					else ((Behaviour)c).Sleep();
				}
			foreach (Transform child in children.ToArray()) child.RefreshActive();
		}
	}
}
