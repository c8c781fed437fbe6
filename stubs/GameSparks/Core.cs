// Stand-in for the GameSparks SDK core (GS, GSData, typed requests and responses): requests go to the in-process GameSparks.StandIn.Server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using GameSparks.StandIn;
using UnityEngine.StandIn;

public static class GameSparksSettings
{
	public static bool DebugBuild;
}

namespace GameSparks.Core
{
	public static class GS
	{
		internal static Action<bool> handlers;
		static bool connecting;

		static GS() { Engine.Resetting += () => { Available = connecting = false; handlers = null; }; }

		public static bool Available { get; internal set; }

		// Like the SDK once it has connected: raised on a following frame after the game subscribes.
		public static event Action<bool> GameSparksAvailable
		{
			add
			{
				handlers += value;
				if (!connecting)
				{
					connecting = true;
					Engine.EachFrame(() => { Server.SetAvailable(true); return true; });
				}
			}
			remove { handlers -= value; }
		}
	}

	public class GSData
	{
		public GSData(IDictionary<string, object> data) { BaseData = data; }

		public IDictionary<string, object> BaseData { get; }
		public string JSON => JsonSerializer.Serialize(BaseData);
		public bool ContainsKey(string key) => BaseData.ContainsKey(key);
		public string GetString(string key) => BaseData.TryGetValue(key, out var v) ? v as string : null;
		public double? GetDouble(string key) => BaseData.TryGetValue(key, out var v) ? v switch { long l => (double?)l, double d => d, _ => null } : null;
		public GSData GetGSData(string key) => BaseData.TryGetValue(key, out var v) && v is IDictionary<string, object> d ? new GSData(d) : null;
	}

	public class GSRequestData : GSData
	{
		public GSRequestData(string json) : base((Json)Json.Parse(json)) { }
	}

	public class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse, new()
	{
		internal readonly Json data = new Json();

		public IDictionary<string, object> JSONData => data;

		protected TRequest Set(string key, object value)
		{
			data[key] = value;
			return (TRequest)this;
		}

		// The server answers on the next frame, in the order the requests were sent; both ways go through JSON, as on the wire.
		public void Send(Action<TResponse> callback)
		{
			Engine.EachFrame(() =>
			{
				var response = new TResponse { data = Json.Wire(Server.Answer(this, Json.Wire(data))) };
				callback?.Invoke(response);
				return true;
			});
		}
	}

	public class GSTypedResponse
	{
		internal IDictionary<string, object> data = new Json();

		public IDictionary<string, object> JSONData => data;
		public string JSONString => JsonSerializer.Serialize(data);
		public bool HasErrors => data.ContainsKey("error");
		public GSData Errors => Object("error");
		public GSData ScriptData => Object("scriptData");
		public override string ToString() => JSONString;

		protected object Value(string key) => data.TryGetValue(key, out var v) ? v : null;
		protected GSData Object(string key) => new GSData(Value(key) as IDictionary<string, object> ?? new Json());
	}

	// A JSON object as the stand-in holds it: plain values (string, long, double, bool, Json, List<object>), printed as JSON.
	class Json : Dictionary<string, object>
	{
		public Json() { }
		public Json(IDictionary<string, object> from) : base(from) { }

		public override string ToString() => JsonSerializer.Serialize<IDictionary<string, object>>(this);

		internal static Json Wire(Json json) => (Json)Parse(json.ToString());
		internal static object Parse(string text) => Plain(JsonSerializer.Deserialize<JsonElement>(text));

		static object Plain(JsonElement e) => e.ValueKind switch
		{
			JsonValueKind.Object => new Json(e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value))),
			JsonValueKind.Array => e.EnumerateArray().Select(Plain).ToList(),
			JsonValueKind.String => e.GetString(),
			JsonValueKind.Number => e.TryGetInt64(out var l) ? (object)l : e.GetDouble(),
			JsonValueKind.True => true,
			JsonValueKind.False => false,
			_ => null
		};
	}
}
