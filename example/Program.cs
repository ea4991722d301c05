// The host program: builds the scene, starts the game server stand-in, runs the game and reads commands from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static void Main (string[] args)
		{
			// The default data folder sits in the temp directory. --data replaces it.
			string data = Path.Combine (Path.GetTempPath (), "brick-game-example");
			string version = "1.0";
			// Each option takes the next argument as its value, which ++i skips. --screen takes
			// WxH: "1080x1920" sets width 1080 and height 1920.
			for (int i = 0; i < args.Length; i++) {
				if (args [i] == "--data")
					data = args [++i];
				else if (args [i] == "--app-version")
					version = args [++i];
				else if (args [i] == "--screen") {
					string[] size = args [++i].Split ('x');
					Screen.width = int.Parse (size [0]);
					Screen.height = int.Parse (size [1]);
				}
			}
			// --fresh is checked apart from the loop, so it may appear anywhere. It deletes saved
			// data before the scene is built.
			if (Array.IndexOf (args, "--fresh") >= 0 && Directory.Exists (data))
				Directory.Delete (data, true);
			Scene.Build (data, version);
			Console.WriteLine ("game server stand-in at " + Scene.Server.BaseAddress + "; saved data in " + data);
			var display = WellaVik.BB.ExternalParties._obj;
			Console.WriteLine ("screen " + Screen.width + " x " + Screen.height + (display.iPad ? ": iPad layout" : display._isInfinityDisplay ? ": tall-screen layout" : ""));
			Console.WriteLine (Commands.Help);
			// Lets the first frames run before the first report.
			Host.Run (0.5f);
			Commands.Report ();
			string line;
			// Ends at the end of input, on a "quit" line, or once Host.quit is set.
			while (!Host.quit && (line = Console.ReadLine ()) != null) {
				if (line.Trim () == "quit")
					break;
				Console.WriteLine ("> " + line);
				try {
					Commands.Execute (line);
				} catch (Exception e) {
					// The inner exception is preferred so that methods called by reflection show
					// their own message.
					Console.WriteLine ("error: " + (e.InnerException ?? e).Message);
				}
				Commands.Report ();
			}
			Scene.Server.Stop ();
		}
	}
}
