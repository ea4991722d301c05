using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using WellaVik.BB;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Each test starts the example's scene on fresh saved data, with the device online and nothing installed.</summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string data = Path.Combine (Path.GetTempPath (), "brick-test-" + Guid.NewGuid ().ToString ("N"));
		readonly StringWriter output = new StringWriter ();
		readonly TextWriter console = Console.Out;

		protected GameTest ()
		{
			Console.SetOut (output);
			AndroidNativeFunctions.online = true;
			AndroidNativeFunctions.installedPackages.Clear ();
			UnityEngine.Advertisements.Advertisement.hasVideo = true;
			Billing.AnswerPaidForTest (false);
			Screen.width = 1080;
			Screen.height = 1920;
			Scene.Server?.Stop ();
			Scene.Server = new GameServer ();
			Start ();
		}

		protected void Start (string version = "1.0")
		{
			Scene.Build (data, version);
			UnityEngine.Random.InitState (7);
			Host.Run (0.5f);
		}

		public void Dispose ()
		{
			Console.SetOut (console);
			Host.Reset ();
			if (Directory.Exists (data))
				Directory.Delete (data, true);
		}

		/// <summary>What the game printed since the last call.</summary>
		protected string Printed ()
		{
			string s = output.ToString ();
			output.GetStringBuilder ().Clear ();
			return s;
		}

		protected static void Run (params string[] commands)
		{
			foreach (string c in commands)
				Commands.Execute (c);
		}

		protected static string CurrentScreen => Utility._obj.currentScreen;

		protected static GameObject At (string path) => Host.Find (path);

		protected static string TextAt (string path) => At (path).GetComponent<Text> ().text;

		/// <summary>Terms accepted and a name given: the intro, with the winners screen closed.</summary>
		protected void ToIntro ()
		{
			Run ("UIManager.AcceptTNC", "type Canvas/EnterName/nameInput Mira", "click Canvas/EnterName/submitBtn", "wait 3");
			if (CurrentScreen == "WinnerScreen")
				Run ("UIManager.HideWinnerList");
			Printed ();
		}

		protected void Play (int mode)
		{
			ToIntro ();
			Run ("UIManager.OnPlayButton", "UIManager.OnModeClicked " + mode);
		}

		protected static GameManager Gm => GameManager._obj;

		/// <summary>An empty board with only the given objects: bricks as (row, col, count), pickups by prefab name.</summary>
		protected static void Board (params (int row, int col, object what)[] items)
		{
			foreach (Transform t in Gm.cells)
				UnityEngine.Object.Destroy (t.gameObject);
			Gm.cells.Clear ();
			foreach (var (row, col, what) in items) {
				if (what is int count)
					Gm.Spawn (Gm.brickPrefabs [0], row, col).GetComponent<Cell> ().Count = count;
				else
					Gm.Spawn (Gm.PickupPrefab ((string)what), row, col);
			}
			Host.Frame ();
		}

		protected static Cell Brick (int row, int col) =>
			Gm.cells.Select (t => t.GetComponent<Cell> ()).FirstOrDefault (c => c && c.rowIndex == row && c.colIndex == col);

		/// <summary>Shoots straight up from the player (the middle column) and waits for the turn to end.</summary>
		protected static void ShootUp (float seconds = 10)
		{
			float x = (Player._obj.transform.position.x - Camera.main.transform.position.x) / (2 * 5 * Camera.main.aspect) * UnityEngine.Screen.width + UnityEngine.Screen.width / 2;
			Run ("tap " + x + " 1800", "wait " + seconds);
		}
	}
}
