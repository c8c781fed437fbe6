// Stand-in for FullSerializer's fsData: one JSON value (object, array, string, number, bool or null).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FullSerializer
{
	public class fsData
	{
		// A Dictionary<string, fsData>, List<fsData>, string, double, bool, or null.
		readonly object value;

		public fsData() { }

		public fsData(Dictionary<string, fsData> dict) { value = dict; }

		fsData(object value) { this.value = value; }

		public Dictionary<string, fsData> AsDictionary { get { return (Dictionary<string, fsData>)value; } }

		internal static fsData From(JsonNode node)
		{
			switch (node?.GetValueKind())
			{
				case null: case JsonValueKind.Null: return new fsData();
				case JsonValueKind.Object: return new fsData(node.AsObject().ToDictionary(p => p.Key, p => From(p.Value)));
				case JsonValueKind.Array: return new fsData(node.AsArray().Select(From).ToList());
				case JsonValueKind.String: return new fsData(node.GetValue<string>());
				// Every number becomes a double here, whereas FullSerializer keeps integers apart
				// as Int64.
				case JsonValueKind.Number: return new fsData(node.GetValue<double>());
				default: return new fsData(node.GetValue<bool>());
			}
		}

		internal JsonNode ToNode()
		{
			switch (value)
			{
				case Dictionary<string, fsData> d: return new JsonObject(d.Select(p => KeyValuePair.Create(p.Key, p.Value?.ToNode())));
				case List<fsData> l: return new JsonArray(l.Select(x => x?.ToNode()).ToArray());
				case string s: return JsonValue.Create(s);
				case double n: return JsonValue.Create(n);
				case bool b: return JsonValue.Create(b);
				default: return null;
			}
		}
	}
}
