// Stand-in for the game engine's object model (UnityEngine): objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator == (Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) => !(a == b);

		public static implicit operator bool (Object o) => o != null;

		public override bool Equals (object o) => ReferenceEquals (this, o);

		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>
		/// The rotation is ignored here; Unity applies it to the copy.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object> ();
			GameObject copy = source.CloneTree (null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			foreach (var pair in map)
				if (pair.Value is MonoBehaviour mb)
					mb.Remap (map);
			copy.Activate ();
			return (T)map [original];
		}

		public static void Destroy (Object obj)
		{
			if (obj != null)
				Host.toDestroy.Add (obj);
		}

		/// <summary>
		/// This does nothing in this stub, where Unity keeps the object through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad (Object obj)
		{
		}

		internal virtual void DestroyNow ()
		{
			destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject> ();
		internal readonly List<Component> components = new List<Component> ();
		bool _active = true;
		public string tag = "Untagged";
		public int layer;
		public RectTransform transform { get; private set; }

		public GameObject (string name)
		{
			this.name = name;
			// Every object gets a RectTransform here; Unity gives a plain Transform unless a UI
			// component needs one.
			transform = new RectTransform ();
			transform.go = this;
			components.Add (transform);
			all.Add (this);
		}

		public GameObject gameObject => this;

		public bool activeSelf => _active;

		public bool activeInHierarchy => !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T GetComponent<T> () where T : class
		{
			foreach (var c in components)
				if (c is T t && !c.destroyed)
					return t;
			return null;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var c = new T ();
			c.go = this;
			components.Add (c);
			// Only Awake runs here; on an active object Unity also calls OnEnable.
			if (c is MonoBehaviour mb && activeInHierarchy)
				mb.Wake ();
			return c;
		}

		public bool CompareTag (string t) => tag == t;

		public void SetActive (bool value)
		{
			if (_active == value)
				return;
			bool was = activeInHierarchy;
			_active = value;
			if (was && !activeInHierarchy)
				ForTree (mb => {
					if (mb.awoken)
						mb.Call ("OnDisable");
				});
			else if (!was && activeInHierarchy)
				Activate ();
		}

		internal void Activate ()
		{
			if (activeInHierarchy)
				ForTree (mb => {
					mb.Wake ();
					// OnEnable runs even on behaviours whose enabled is false; Unity calls it only
					// on enabled ones, as with OnDisable above.
					mb.Call ("OnEnable");
				});
		}

		void ForTree (Action<MonoBehaviour> action)
		{
			foreach (var c in components.ToList ())
				if (c is MonoBehaviour mb)
					action (mb);
			foreach (var child in transform.children.ToList ())
				if (child.gameObject.activeSelf)
					child.gameObject.ForTree (action);
		}

		public void SendMessage (string methodName)
		{
			bool found = false;
			foreach (var c in components.ToList ())
				if (c is MonoBehaviour mb && mb.Call (methodName))
					found = true;
			if (!found)
				Debug.LogError ("SendMessage " + methodName + " has no receiver on " + name);
		}

		internal GameObject CloneTree (Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (name) { tag = tag, layer = layer, _active = _active };
			map [this] = copy;
			map [transform] = copy.transform;
			copy.transform.CopyFrom (transform);
			if (parent != null)
				copy.transform.SetParent (parent);
			foreach (var c in components.Skip (1)) {
				Component cc = c.Clone ();
				cc.go = copy;
				copy.components.Add (cc);
				map [c] = cc;
			}
			foreach (var child in transform.children)
				child.gameObject.CloneTree (copy.transform, map);
			return copy;
		}

		internal override void DestroyNow ()
		{
			foreach (var child in transform.children.ToList ())
				child.gameObject.DestroyNow ();
			foreach (var c in components)
				c.destroyed = true;
			destroyed = true;
			all.Remove (this);
			if (transform.parent != null)
				transform.parent.children.Remove (transform);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;

		public RectTransform transform => go.transform;

		public string tag { get { return go.tag; } set { go.tag = value; } }

		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T> () where T : class => go.GetComponent<T> ();

		public bool CompareTag (string t) => go.tag == t;

		internal virtual Component Clone () => (Component)MemberwiseClone ();

		internal override void DestroyNow ()
		{
			destroyed = true;
			go.components.Remove (this);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Transform parent { get; private set; }

		public Vector3 position {
			// Parent scale and rotation are ignored; Unity applies both between local and world
			// position.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 lossyScale {
			get {
				Vector3 p = parent == null ? Vector3.one : parent.lossyScale;
				return new Vector3 (p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public int childCount => children.Count;

		public Transform GetChild (int index) => children [index];

		/// <summary>
		/// Only a direct child's exact name matches; Unity also takes paths such as "a/b".
		/// </summary>
		public Transform Find (string n) => children.FirstOrDefault (c => c.name == n);

		/// <summary>
		/// The local position is kept, so the world position can change; Unity's SetParent keeps
		/// the world position by default.
		/// </summary>
		public void SetParent (Transform p)
		{
			parent?.children.Remove (this);
			parent = p;
			p?.children.Add (this);
		}

		internal virtual void CopyFrom (Transform t)
		{
			localPosition = t.localPosition;
			localScale = t.localScale;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;

		internal override void CopyFrom (Transform t)
		{
			base.CopyFrom (t);
			anchoredPosition = ((RectTransform)t).anchoredPosition;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so changing it calls neither OnEnable nor OnDisable as Unity
		/// does.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
		internal float resumeAt;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<(string method, float at, float rate)> invokes = new List<(string, float, float)> ();

		internal bool IsLive => !destroyed && gameObject.activeInHierarchy && enabled;

		internal void Wake ()
		{
			if (awoken)
				return;
			awoken = true;
			Host.behaviours.Add (this);
			Call ("Awake");
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();

		internal bool Call (string method, params object[] args)
		{
			var key = (GetType (), method, args.Length);
			if (!methods.TryGetValue (key, out MethodInfo m)) {
				for (Type t = GetType (); t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
					m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (x => x.Name == method && x.GetParameters ().Length == args.Length);
				methods [key] = m;
			}
			if (m == null)
				return false;
			Host.Guard (() => {
				if (m.Invoke (this, args) is IEnumerator e)
					StartCoroutine (e);
			});
			return true;
		}

		// The engine copies serialized fields (public or marked SerializeField); the rest start anew.
		internal override Component Clone ()
		{
			var copy = (MonoBehaviour)Activator.CreateInstance (GetType ());
			for (Type t = GetType (); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined (typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom (f.FieldType) && !f.IsDefined (typeof(NonSerializedAttribute)))
						f.SetValue (copy, f.GetValue (this));
			copy.enabled = enabled;
			return copy;
		}

		internal void Remap (Dictionary<Object, Object> map)
		{
			for (Type t = GetType (); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.GetValue (this) is Object o && map.TryGetValue (o, out Object copy))
						f.SetValue (this, copy);
		}

		public void Invoke (string method, float time)
		{
			invokes.Add ((method, Time.time + time, -1));
		}

		public void InvokeRepeating (string method, float time, float rate)
		{
			invokes.Add ((method, Time.time + time, rate));
		}

		public void CancelInvoke (string method) => invokes.RemoveAll (i => i.method == method);

		public void CancelInvoke () => invokes.Clear ();

		public bool IsInvoking (string method) => invokes.Any (i => i.method == method);

		public Coroutine StartCoroutine (string method)
		{
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return StartCoroutine ((IEnumerator)m.Invoke (this, null));
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = this };
			Host.Step (co);
			return co;
		}

		public void StopAllCoroutines () => Host.coroutines.RemoveAll (c => c.owner == this);
	}
}
