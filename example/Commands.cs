// The host's input: one command a line, then what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WellaVik.BB;

namespace Example
{
	public static class Commands
	{
		/// <summary>
		/// Program prints this once at start. Any first word that is not listed here falls to the
		/// default case, which treats it as Type.Method.
		/// </summary>
		public const string Help = "commands: Type.Method [args] | click path | tap x y | type path text | key escape | wait seconds | install package | offline | online | quit";
		/// <summary>
		/// Maps each visible text's hierarchy path to its value as of the last Report. Report
		/// prints only differences from it, then replaces it.
		/// </summary>
		static Dictionary<string, string> shown = new Dictionary<string, string> ();
		/// <summary>
		/// The grid text from the last Report. It is empty when no grid was showing.
		/// </summary>
		static string shownGrid = "";

		/// <summary>Runs one command and half a second of frames after it.</summary>
		public static void Execute (string line)
		{
			// The line splits into at most three words, so "type path hello there" keeps "hello
			// there" whole as the text. The default case splits that tail again to get method
			// arguments.
			string[] words = line.Trim ().Split (' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			// A command given too few words throws IndexOutOfRangeException. Program's loop
			// catches it and prints it as an error.
			switch (words [0]) {
			case "click":
				Click (Host.Find (words [1]) ?? throw new ArgumentException ("no object at " + words [1]));
				break;
			case "tap":
				Host.Tap (Number (words [1]), Number (words [2]));
				break;
			case "type":
				// A type command with no text empties the field.
				Host.Find (words [1]).GetComponent<InputField> ().text = words.Length > 2 ? words [2] : "";
				break;
			case "key":
				Host.KeyEscape ();
				break;
			case "wait":
				// Returns early, so it runs exactly the requested seconds without the extra half
				// second at the end.
				Host.Run (Number (words [1]));
				return;
			case "install":
				AndroidNativeFunctions.installedPackages.Add (words [1]);
				break;
			case "offline":
			case "online":
				// Both words share one case. The flag becomes true only for "online".
				AndroidNativeFunctions.online = words [0] == "online";
				break;
			default:
				// Example: "GameManager.Foo 1 2 3" gives words [GameManager.Foo, "1", "2 3"], and
				// the arguments become ["1", "2", "3"].
				CallMethod (words [0], words.Skip (1).SelectMany (w => w.Split (' ')).ToArray ());
				break;
			}
			// Runs half a second of frames so that coroutines and invokes started by the command
			// can act before Report reads the screen.
			Host.Run (0.5f);
		}

		/// <summary>
		/// Invariant culture makes "0.5" parse the same under any machine locale.
		/// </summary>
		static float Number (string s) => float.Parse (s, CultureInfo.InvariantCulture);

		/// <summary>Presses a button as a touch would, fading it while held, or flips a toggle.</summary>
		static void Click (GameObject obj)
		{
			// Selects the object first, as a touch would. After the click, the selection is
			// checked again to decide whether to send the release.
			EventSystem.current.SetSelectedGameObject (obj);
			Toggle toggle = obj.GetComponent<Toggle> ();
			Button button = obj.GetComponent<Button> ();
			// A toggle flips even when hidden. A button must be visible by Visible's rule and
			// interactable, or only a notice is printed.
			if (toggle != null)
				toggle.isOn = !toggle.isOn;
			else if (!Visible (obj.transform) || !button.interactable)
				Console.WriteLine ("(" + obj.name + " can't be pressed now)");
			else {
				// The fade is used only when the button has a CanvasGroup and a ButtonEvents
				// instance exists.
				bool fades = obj.GetComponent<CanvasGroup> () != null && ButtonEvents._obj;
				if (fades)
					ButtonEvents._obj.OnPointerDown ();
				button.onClick.Invoke ();
				// The pointer-up is sent only if something is still selected after the click
				// handler ran.
				if (fades && EventSystem.current.currentSelectedGameObject)
					ButtonEvents._obj.OnPointerUp ();
			}
		}

		/// <summary>Calls a public method of the first component of that type in the scene.</summary>
		static void CallMethod (string name, string[] args)
		{
			string[] parts = name.Split ('.');
			// Matches the runtime type's short name without its namespace. If several components
			// match, the first one found wins.
			object target = Host.FindAll<MonoBehaviour> ().FirstOrDefault (c => c.GetType ().Name == parts [0])
				?? throw new ArgumentException ("no component " + parts [0]);
			// Only the name and the parameter count are compared. Among overloads with the same
			// count, the first one returned by GetMethods is used.
			MethodInfo method = target.GetType ().GetMethods ().FirstOrDefault (m => m.Name == parts [1] && m.GetParameters ().Length == args.Length)
				?? throw new ArgumentException ("no method " + name + " with " + args.Length + " arguments");
			// Each string is converted to its parameter's type, so "3" becomes int 3 and "true"
			// becomes bool true.
			object[] values = method.GetParameters ().Select ((p, i) => Convert.ChangeType (args [i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray ();
			// An exception thrown inside the method arrives wrapped in TargetInvocationException.
			// Program prints the inner message.
			method.Invoke (target, values);
		}

		/// <summary>
		/// Hidden means inactive in the hierarchy, or any transform up the parent chain has zero x
		/// scale. The scene hides several panels by scaling them to zero instead of deactivating
		/// them.
		/// </summary>
		static bool Visible (Component c)
		{
			if (!c.gameObject.activeInHierarchy)
				return false;
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.localScale.x == 0)
					return false;
			return true;
		}

		/// <summary>The current screen, the texts that changed, and the grid when it changed.</summary>
		public static void Report ()
		{
			// An empty currentScreen is shown as "(changing)".
			Console.WriteLine ("[screen: " + (Utility._obj.currentScreen == "" ? "(changing)" : Utility._obj.currentScreen) + "]");
			var now = new Dictionary<string, string> ();
			foreach (var text in Host.FindAll<Text> ().Where (Visible))
				now [Host.PathOf (text.transform)] = text.text;
			// Labels under Game/Grid are skipped, because the grid printout already shows brick
			// counts.
			foreach (var mesh in Host.FindAll<TextMesh> ().Where (m => Visible (m) && !Host.PathOf (m.transform).StartsWith ("Game/Grid")))
				now [Host.PathOf (mesh.transform)] = mesh.text;
			// Empty texts are removed, so a text that became empty is reported as hidden.
			foreach (string empty in now.Where (p => p.Value == "").Select (p => p.Key).ToList ())
				now.Remove (empty);
			// Prints paths that are new or whose value changed. Newlines become " | " so each text
			// stays on one output line.
			foreach (var pair in now.Where (p => !shown.TryGetValue (p.Key, out string old) || old != p.Value))
				Console.WriteLine ("  " + pair.Key + ": " + pair.Value.Replace ("\n", " | "));
			foreach (var gone in shown.Keys.Except (now.Keys))
				Console.WriteLine ("  " + gone + ": (hidden)");
			shown = now;
			string grid = Grid ();
			// The grid prints only when it is non-empty and different. shownGrid still takes an
			// empty value, so the grid prints again when it reappears.
			if (grid != shownGrid && grid != "")
				Console.Write (grid);
			shownGrid = grid;
		}

		/// <summary>Each grid row: a brick's hits left, a pickup's letter, or a dot.</summary>
		public static string Grid ()
		{
			GameManager gm = GameManager._obj;
			// There is no grid without a GameManager, without cells, or while the HUD is inactive.
			if (gm == null || gm.cells.Count == 0 || !Host.Find ("Canvas/HUD").activeSelf)
				return "";
			// One slot per cell position. A null slot prints as ".".
			var rows = new string[gm.rows, gm.columns];
			foreach (Transform t in gm.cells.Where (t => t != null)) {
				// The cell's script is read through dynamic, so rowIndex and colIndex resolve at
				// run time. A script without them throws RuntimeBinderException.
				dynamic script = t.GetComponent<MonoBehaviour> ();
				// Cells with a row index at or past gm.rows are left out.
				if (script.rowIndex < gm.rows)
					rows [script.rowIndex, script.colIndex] = t.GetComponent<Cell> () ? t.GetComponent<Cell> ().Count.ToString () : Letter (t.name);
			}
			string s = "  turn " + gm.nTurn + ", balls " + Player._obj.ballCount + ", player x " + Player._obj.transform.position.x.ToString ("0.00", CultureInfo.InvariantCulture) + "\n";
			for (int r = 0; r < gm.rows; r++)
				s += "  row " + r + ": " + string.Join (" ", Enumerable.Range (0, gm.columns).Select (c => (rows [r, c] ?? ".").PadLeft (3))) + "\n";
			return s;
		}

		static string Letter (string name)
		{
			// Names are matched with the "(Clone)" suffix that Unity adds to instantiated copies.
			string[] names = { "AddBall", "AddCoin", "AddDoubleBall", "AddDoubleBounce", "AddHorizontalLaser", "AddVerticalLaser", "AddRedirectionBall", "AddSkull" };
			string[] letters = { "+", "$", "2B", "2x", "H", "V", "R", "X" };
			// The two arrays are matched by index. An unknown name gives index -1 and an
			// IndexOutOfRangeException.
			return letters [Array.FindIndex (names, n => name == n + "(Clone)")];
		}
	}
}
