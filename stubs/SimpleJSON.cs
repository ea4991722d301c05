// Replacement for the JSON library (SimpleJSON): nodes over System.Text.Json, which parses and writes the text.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode : IEnumerable<JSONNode>
	{
		internal JsonNode node;

		internal JSONNode (JsonNode node)
		{
			this.node = node;
		}

		public JSONNode this [string key] => new JSONNode ((node as JsonObject)?[key]);

		public JSONNode this [int index] {
			get {
				var a = node as JsonArray;
				return new JSONNode (a != null && index >= 0 && index < a.Count ? a [index] : null);
			}
		}

		/// <summary>The text of a value: a string as it is, anything else as JSON; "" where there is none.</summary>
		public string Value => node == null ? "" : node is JsonValue v && v.TryGetValue (out string s) ? s : node.ToJsonString ();

		public int AsInt => (int)AsFloat;

		public float AsFloat => float.TryParse (Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;

		public IEnumerable<string> Keys => node is JsonObject o ? ((IDictionary<string, JsonNode>)o).Keys : new string[0];

		public IEnumerator<JSONNode> GetEnumerator ()
		{
			if (node is JsonArray a)
				foreach (var item in a)
					yield return new JSONNode (item);
		}

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		public override string ToString () => node == null ? "null" : node.ToJsonString ();

		public static implicit operator JSONNode (string s) => new JSONNode (JsonValue.Create (s));

		public static implicit operator JSONNode (int i) => new JSONNode (JsonValue.Create (i));

		public static implicit operator JSONNode (float f) => new JSONNode (JsonValue.Create (f));

		public static implicit operator JSONNode (bool b) => new JSONNode (JsonValue.Create (b));
	}

	public class JSONObject : JSONNode
	{
		public JSONObject () : base (new JsonObject ())
		{
		}

		/// <summary>
		/// A deep copy is stored, so later changes to the added node do not show here, unlike
		/// SimpleJSON, which keeps the node itself.
		/// </summary>
		public void Add (string key, JSONNode value) => ((JsonObject)node) [key] = value.node?.DeepClone ();
	}

	public static class JSON
	{
		public static JSONNode Parse (string text) => new JSONNode (JsonNode.Parse (text));
	}
}
