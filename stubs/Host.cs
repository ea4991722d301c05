// Stand-in for the game engine's player loop and host state (UnityEngine): frames, time, input, screen, camera, log, application, saved preferences.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>The host loop: not engine API. The example and the tests drive the game through it.</summary>
	public static class Host
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<Object> toDestroy = new List<Object> ();
		public static bool quit;
		internal static int frame;

		public static void Reset ()
		{
			foreach (var go in GameObject.all.ToList ())
				go.DestroyNow ();
			behaviours.Clear ();
			coroutines.Clear ();
			toDestroy.Clear ();
			DG.Tweening.Tween.all.Clear ();
			Physics2D.touching.Clear ();
			Time.time = 0;
			Time.timeScale = 1;
			quit = false;
			PlayerPrefs.Reload ();
		}

		internal static void Guard (Action action)
		{
			try {
				action ();
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}

		static IEnumerable<MonoBehaviour> Live () => behaviours.ToList ().Where (b => b.IsLive);

		public static void Frame ()
		{
			frame++;
			foreach (var b in Live ())
				if (!b.started) {
					b.started = true;
					b.Call ("Start");
				}
			float dt = Time.fixedDeltaTime * Time.timeScale;
			if (dt > 0) {
				Time.time += dt;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (var b in Live ())
					b.Call ("FixedUpdate");
				Physics2D.Step (Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			foreach (var b in Live ())
				b.Call ("Update");
			// Every live behaviour that implements a pointer handler gets the event, whatever the
			// pointer position; Unity sends it only to the object the pointer is over.
			if (Input.down || Input.up)
				foreach (var b in Live ()) {
					if (Input.down && b is IPointerDownHandler d)
						Guard (() => d.OnPointerDown (new PointerEventData ()));
					if (Input.up && b is IPointerUpHandler u)
						Guard (() => u.OnPointerUp (new PointerEventData ()));
				}
			foreach (var b in behaviours.ToList ())
				for (int i = 0; i < b.invokes.Count; i++) {
					var inv = b.invokes [i];
					if (b.destroyed || inv.at > Time.time)
						continue;
					if (inv.rate < 0)
						b.invokes.RemoveAt (i--);
					else
						b.invokes [i] = (inv.method, inv.at + Math.Max (inv.rate, Time.fixedDeltaTime), inv.rate);
					b.Call (inv.method);
				}
			foreach (var co in coroutines.ToList ())
				if (!(co.waitFor is WaitForEndOfFrame) && co.resumeAt <= Time.time && (!(co.waitFor is WWW w) || w.isDone))
					Step (co);
			DG.Tweening.Tween.StepAll (dt);
			foreach (var co in coroutines.ToList ())
				if (co.waitFor is WaitForEndOfFrame)
					Step (co);
			foreach (var o in toDestroy.ToList ())
				o.DestroyNow ();
			toDestroy.Clear ();
			behaviours.RemoveAll (b => b.destroyed);
			Input.down = Input.up = Input.escape = false;
		}

		internal static void Step (Coroutine co)
		{
			coroutines.Remove (co);
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				return;
			bool more = false;
			Guard (() => more = co.routine.MoveNext ());
			if (!more)
				return;
			co.waitFor = co.routine.Current;
			co.resumeAt = co.waitFor is WaitForSeconds s ? Time.time + s.seconds : 0;
			coroutines.Add (co);
		}

		public static void Run (float seconds)
		{
			for (int i = 0; i < Math.Round (seconds / Time.fixedDeltaTime) && !quit; i++)
				Frame ();
		}

		/// <summary>A touch pressed and released at a screen point, over two frames.</summary>
		public static void Tap (float x, float y)
		{
			Input.mousePosition = new Vector3 (x, y, 0);
			Input.down = true;
			Frame ();
			Input.up = true;
			Frame ();
		}

		public static void KeyEscape ()
		{
			Input.escape = true;
			Frame ();
		}

		/// <summary>The active or inactive object at a path of names from a root object, as "Canvas/TitleCard/playBtn";
		/// a name that several children share takes its position among them, as "AppList/AppStripe(Clone)#2".</summary>
		public static GameObject Find (string path)
		{
			string[] names = path.Split ('/');
			Transform t = GameObject.all.FirstOrDefault (g => g.transform.parent == null && g.name == names [0])?.transform;
			for (int i = 1; i < names.Length && t != null; i++) {
				string[] name = names [i].Split ('#');
				t = name.Length == 1 ? t.Find (name [0]) : Named (t, name [0]).ElementAtOrDefault (int.Parse (name [1]) - 1);
			}
			return t?.gameObject;
		}

		public static string PathOf (Transform t)
		{
			if (t.parent == null)
				return t.name;
			var same = Named (t.parent, t.name).ToList ();
			return PathOf (t.parent) + "/" + t.name + (same.Count > 1 ? "#" + (same.IndexOf (t) + 1) : "");
		}

		static IEnumerable<Transform> Named (Transform parent, string name) =>
			Enumerable.Range (0, parent.childCount).Select (parent.GetChild).Where (c => c.name == name);

		public static IEnumerable<T> FindAll<T> () where T : class =>
			GameObject.all.ToList ().SelectMany (g => g.components).OfType<T> ();
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public class WaitForEndOfFrame
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		internal static bool down, up, escape;
		public static int touchCount;
		public static Vector3 mousePosition;

		/// <summary>
		/// Only button 0 is ever pressed here; Unity reports the other mouse buttons too.
		/// </summary>
		public static bool GetMouseButtonDown (int button) => button == 0 && down;

		public static bool GetMouseButtonUp (int button) => button == 0 && up;

		/// <summary>
		/// Only Escape is ever down here; Unity reports every key.
		/// </summary>
		public static bool GetKeyDown (KeyCode key) => key == KeyCode.Escape && escape;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed here; Unity reports the real window or device size.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>
		/// Inactive and disabled cameras can be returned here; Unity's main camera is the first
		/// enabled one with the tag.
		/// </summary>
		public static Camera main => Host.FindAll<Camera> ().FirstOrDefault (c => c.CompareTag ("MainCamera"));

		/// <summary>
		/// The camera's rotation and the point's z are ignored and z is always 0; Unity uses z as
		/// the depth in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, 0);
		}
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);

		public static void LogError (object message) => Console.WriteLine ("error: " + message);

		public static void LogException (Exception e) => Console.WriteLine ("error: " + e);
	}

	public static class Application
	{
		public static string persistentDataPath = Path.Combine (Path.GetTempPath (), "brick-game");
		public static string version = "1.0";

		/// <summary>
		/// The address is only logged; Unity opens it.
		/// </summary>
		public static void OpenURL (string url) => Debug.Log ("open url: " + url);

		public static void Quit ()
		{
			Debug.Log ("application quit");
			// Only a flag is set, which stops Run; Unity ends the player.
			Host.quit = true;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; } =
			Convert.ToHexString (SHA1.HashData (Encoding.UTF8.GetBytes (Environment.MachineName + Environment.UserName))).ToLowerInvariant ();
	}

	/// <summary>Saved preferences, kept in a file in Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int> ();
			public Dictionary<string, float> floats = new Dictionary<string, float> ();
			public Dictionary<string, string> strings = new Dictionary<string, string> ();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		static Store store;
		static string file;

		static Store S {
			get {
				string f = Path.Combine (Application.persistentDataPath, "playerprefs.json");
				if (store == null || file != f) {
					file = f;
					store = File.Exists (f) ? JsonSerializer.Deserialize<Store> (File.ReadAllText (f), options) : new Store ();
				}
				return store;
			}
		}

		internal static void Reload () => store = null;

		/// <summary>
		/// The file is rewritten on every set, where Unity writes to disk on PlayerPrefs.Save or on
		/// quit.
		/// </summary>
		static void Save (string key, Action<Store> set)
		{
			S.ints.Remove (key);
			S.floats.Remove (key);
			S.strings.Remove (key);
			set (store);
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllText (file, JsonSerializer.Serialize (store, options));
		}

		public static int GetInt (string key, int defaultValue = 0) => S.ints.TryGetValue (key, out int v) ? v : defaultValue;

		public static float GetFloat (string key, float defaultValue = 0) => S.floats.TryGetValue (key, out float v) ? v : defaultValue;

		public static string GetString (string key, string defaultValue = "") => S.strings.TryGetValue (key, out string v) ? v : defaultValue;

		public static void SetInt (string key, int value) => Save (key, s => s.ints [key] = value);

		public static void SetFloat (string key, float value) => Save (key, s => s.floats [key] = value);

		public static void SetString (string key, string value) => Save (key, s => s.strings [key] = value);

	}
}
