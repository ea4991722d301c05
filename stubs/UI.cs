// Stand-in for the game engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): texts, images, buttons, toggles, input fields, layout, fading and the selected object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T> (T arg);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();

		public void AddListener (UnityAction call) => listeners.Add (call);

		public void Invoke ()
		{
			foreach (var l in listeners.ToArray ())
				l ();
		}
	}

	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> listeners = new List<UnityAction<T>> ();

		public void AddListener (UnityAction<T> call) => listeners.Add (call);

		public void Invoke (T arg)
		{
			foreach (var l in listeners.ToArray ())
				l (arg);
		}
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent ();

		/// <summary>
		/// A cloned button starts with no click listeners; Unity's Instantiate keeps listeners set
		/// in the editor.
		/// </summary>
		internal override Component Clone ()
		{
			var b = (Button)base.Clone ();
			b.onClick = new UnityEvent ();
			return b;
		}
	}

	public class Toggle : Behaviour
	{
		bool _isOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		/// <summary>Setting a new value calls the listeners, as the engine does.</summary>
		public bool isOn {
			get { return _isOn; }
			set {
				if (_isOn == value)
					return;
				_isOn = value;
				onValueChanged.Invoke (value);
			}
		}

		internal override Component Clone ()
		{
			var t = (Toggle)base.Clone ();
			t.onValueChanged = new UnityEvent<bool> ();
			return t;
		}
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 cellSize;
		public Vector2 spacing;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown (PointerEventData data);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp (PointerEventData data);
	}

	public class EventSystem
	{
		public static EventSystem current = new EventSystem ();
		public GameObject currentSelectedGameObject;

		public void SetSelectedGameObject (GameObject selected) => currentSelectedGameObject = selected;
	}
}
