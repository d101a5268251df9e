// Stand-in for Unity's UI and event system (UnityEngine.UI Image, Text, Button, Toggle, Slider;
// UnityEngine.Events UnityEvent, UnityAction; UnityEngine.EventSystems pointer and drag handler
// interfaces, PointerEventData, EventTrigger, ExecuteEvents): the state and the callbacks, no
// drawing. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		protected List<Delegate> listeners = new List<Delegate>();

		// A copy whose listeners on copied objects call the copies instead.
		internal UnityEventBase Copy(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (Delegate d in listeners)
			{
				Object target = d.Target as Object, mapped;
				copy.listeners.Add(target != null && map.TryGetValue(target, out mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
			}
			return copy;
		}
		public void RemoveAllListeners() { listeners.Clear(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	using UnityEngine.Events;

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public GameObject pointerDrag;
		public Vector2 position;
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, BeginDrag, EndDrag }

	/// <summary>
	/// Implements no enter or exit handler, so PointerEnter and PointerExit entries never fire in
	/// this stub; Unity's EventTrigger handles those and more events.
	/// </summary>
	public class EventTrigger : Behaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Fire(EventTriggerType type, BaseEventData data) { foreach (Entry e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(data); }
		public void OnPointerDown(PointerEventData d) { Fire(EventTriggerType.PointerDown, d); }
		public void OnPointerUp(PointerEventData d) { Fire(EventTriggerType.PointerUp, d); }
		public void OnPointerClick(PointerEventData d) { Fire(EventTriggerType.PointerClick, d); }
		public void OnBeginDrag(PointerEventData d) { Fire(EventTriggerType.BeginDrag, d); }
		public void OnDrag(PointerEventData d) { Fire(EventTriggerType.Drag, d); }
		public void OnEndDrag(PointerEventData d) { Fire(EventTriggerType.EndDrag, d); }
		public void OnDrop(PointerEventData d) { Fire(EventTriggerType.Drop, d); }

		internal override void OnCopied(Dictionary<Object, Object> map)
		{
			triggers = triggers.Select(e => new Entry { eventID = e.eventID, callback = (TriggerEvent)e.callback.Copy(map) }).ToList();
		}
	}

	public static class ExecuteEvents
	{
		// Finds the first object from target up to its root with an enabled handler of type T and
		// calls every such handler on it; returns that object, or null.
		public static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
		{
			// Takes a plain Action<T> and no event data, unlike Unity's ExecuteHierarchy, which
			// takes the target, a BaseEventData and an EventFunction<T>.
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				T[] handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToArray();
				if (handlers.Length == 0) continue;
				foreach (T h in handlers) call(h);
				return t.gameObject;
			}
			return null;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Fires onClick for any click, with no interactable state and no check of the pointer
		/// button; Unity's Button clicks only for the left button while active and interactable.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
	}

	public class Toggle : Behaviour, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
		/// <summary>
		/// Flips on every click, with no interactable check or toggle group, unlike Unity's Toggle.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { isOn = !isOn; }
	}

	public class Slider : Behaviour
	{
		public class SliderEvent : UnityEvent<float> { }
		float current;
		public float minValue = 0f, maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value
		{
			get { return current; }
			set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == current) return; current = v; onValueChanged.Invoke(v); }
		}
	}
}
