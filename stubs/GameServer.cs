// Stand-in for the game's backend server (not rebuilt): remote settings from settings.json, blank icons, and names, coins and scores kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

public class GameServer
{
	readonly HttpListener listener = new HttpListener ();
	readonly Dictionary<string, string> names = new Dictionary<string, string> ();
	readonly Dictionary<string, int> coins = new Dictionary<string, int> ();
	readonly Dictionary<(int mode, string uid), int> scores = new Dictionary<(int, string), int> ();
	public string BaseAddress { get; }
	public string SettingsAddress => BaseAddress + "settings";
	public string EntryAddress => BaseAddress + "entry";

	/// <summary>Starts on 127.0.0.1 at a free port.</summary>
	public GameServer ()
	{
		var probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();
		BaseAddress = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add (BaseAddress);
		listener.Start ();
		new Thread (Serve) { IsBackground = true }.Start ();
	}

	public void Stop () => listener.Close ();

	public string NameOf (string uid) => names.TryGetValue (uid, out string n) ? n : null;

	public int? CoinsOf (string uid) => coins.TryGetValue (uid, out int c) ? c : (int?)null;

	void Serve ()
	{
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = listener.GetContext ();
			} catch (Exception) {
				return;
			}
			int status = 200;
			byte[] body;
			string path = context.Request.Url.AbsolutePath;
			lock (this) {
				if (path == "/settings")
					body = Encoding.UTF8.GetBytes (File.ReadAllText (Path.Combine (AppContext.BaseDirectory, "settings.json")).Replace ("{base}", BaseAddress));
				else if (path.StartsWith ("/icon/"))
					body = new Texture2D (64, 64).EncodeToPNG ();
				else if (path == "/entry" && context.Request.HttpMethod == "POST") {
					string answer = Entry (JsonNode.Parse (new StreamReader (context.Request.InputStream).ReadToEnd ()).AsObject ());
					status = answer == null ? 404 : 200;
					body = Encoding.UTF8.GetBytes (answer ?? "{\"error\":\"no score stored\"}");
				} else {
					status = 404;
					body = Encoding.UTF8.GetBytes ("{}");
				}
			}
			context.Response.StatusCode = status;
			context.Response.ContentType = path.StartsWith ("/icon/") ? "image/png" : "application/json";
			context.Response.OutputStream.Write (body);
			context.Response.Close ();
		}
	}

	/// <summary>The POST body decides the answer: a name, coins or a score to store, the mode's list, or the mode's topper.</summary>
	string Entry (JsonObject request)
	{
		string uid = request ["uid"]?.ToString () ?? "";
		if (request ["pName"] != null)
			names [uid] = request ["pName"].ToString ();
		else if (request ["pCoins"] != null)
			coins [uid] = int.Parse (request ["pCoins"].ToString ());
		else if (request ["mode"] != null) {
			int mode = int.Parse (request ["mode"].ToString ());
			if (request ["highscore"] != null) {
				int score = int.Parse (request ["highscore"].ToString ());
				scores [(mode, uid)] = Math.Max (score, scores.GetValueOrDefault ((mode, uid)));
				return "{\"status\":\"ok\"}";
			}
			var ranked = scores.Where (s => s.Key.mode == mode).OrderByDescending (s => s.Value)
				.Select (s => new JsonObject { ["name"] = NameOf (s.Key.uid) ?? "PLAYER", ["highscore"] = s.Value.ToString (), ["uid"] = s.Key.uid }).ToArray ();
			if (request ["list"] != null)
				return new JsonObject { ["list"] = new JsonArray (ranked) }.ToJsonString ();
			return ranked.Length == 0 ? null : new JsonObject { ["topper"] = new JsonArray (ranked [0]) }.ToJsonString ();
		}
		return "{\"status\":\"ok\"}";
	}
}
