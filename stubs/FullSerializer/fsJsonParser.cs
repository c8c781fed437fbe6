// Stand-in for FullSerializer's fsJsonParser: JSON text to fsData, parsed by System.Text.Json.
using System.Text.Json.Nodes;

namespace FullSerializer
{
	public static class fsJsonParser
	{
		public static fsData Parse(string json)
		{
			return fsData.From(JsonNode.Parse(json));
		}
	}
}
