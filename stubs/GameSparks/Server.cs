// Stand-in for the game's GameSparks backend, in process: players, its cloud-code events by key, leaderboard "SCORE".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.StandIn;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine.StandIn;

namespace GameSparks.StandIn
{
	// Its state outlives Engine.Reset (a game restart ends only the session); Reset() empties it.
	public static class Server
	{
		class Player
		{
			public string Id, DeviceId, DisplayName, Language, Segment;
			public FacebookUser Facebook;
			public long? Best;
			public long BestAt;
			public readonly Json World = new Json(), Snapshots = new Json();
			public readonly Dictionary<string, string> Push = new Dictionary<string, string>();
			public readonly List<object> Mail = new List<object>();
		}

		static readonly List<Player> players = new List<Player>();
		static Player me;
		static long count;

		// STATUS_CHECK's "data": the ClientServerConfig fields the server changes, e.g. Status["maintenance"] = true.
		public static readonly Dictionary<string, object> Status = new Dictionary<string, object>();

		static Server() { Engine.Resetting += () => me = null; }

		public static void Reset()
		{
			players.Clear();
			Status.Clear();
			me = null;
			count = 0;
		}

		// The connection going up or down, told to GS.GameSparksAvailable's handlers.
		public static void SetAvailable(bool available)
		{
			GS.Available = available;
			GS.handlers?.Invoke(available);
		}

		// Puts a message in a player's mailbox (GETMSGS) and returns its id.
		public static string Post(string userId, string text)
		{
			var id = "msg" + ++count;
			players.Find(p => p.Id == userId).Mail.Add(new Json { ["id"] = id, ["text"] = text, ["read"] = false });
			return id;
		}

		// A request the server cannot carry out (a missing or malformed attribute) is answered with an error.
		internal static Json Answer(object request, Json q)
		{
			// Offline, the timeout error comes back on the next frame, whereas the SDK holds a
			// request until its own timeout runs out before it answers.
			if (!GS.Available)
				return Error("error", "timeout");
			try
			{
				return request switch
				{
					DeviceAuthenticationRequest _ => Device((string)q["deviceId"]),
					FacebookConnectRequest _ => Connect(q),
					_ when me == null => Error("authentication", "NOTAUTHORIZED"),
					ChangeUserDetailsRequest _ => Details(q),
					PushRegistrationRequest _ => Register(q["deviceOS"] + ":" + q["pushId"]),
					AccountDetailsRequest _ => new Json { ["userId"] = me.Id, ["displayName"] = me.DisplayName, ["language"] = me.Language,
						["segments"] = new Json { ["LANG"] = me.Segment }, ["externalIds"] = Ids(me) },
					AroundMeLeaderboardRequest _ => Board(q, true),
					LeaderboardDataRequest _ => Board(q, false),
					_ => Event(q)
				};
			}
			catch (Exception e)
			{
				return Error("script", e.Message);
			}
		}

		static Json Error(string key, string value) => new Json { ["error"] = new Json { [key] = value } };
		static Json Script(string key, object value) => new Json { ["scriptData"] = new Json { [key] = value } };
		static bool Flag(Json q, string key) => q.TryGetValue(key, out var v) && (bool)v;
		static bool Friends(Player a, Player b) => a.Facebook != null && b.Facebook != null && a.Facebook.friends.Contains(b.Facebook.id);
		static Json Ids(Player p) => p.Facebook == null ? new Json() : new Json { ["FB"] = p.Facebook.id };

		static Json SignIn(Player p)
		{
			me = p;
			return new Json { ["userId"] = p.Id, ["displayName"] = p.DisplayName };
		}

		static Player Join(Player p)
		{
			p.Id = (players.Count + 1).ToString("x24");
			players.Add(p);
			return p;
		}

		static Json Device(string deviceId)
		{
			if (string.IsNullOrEmpty(deviceId))
				return Error("deviceId", "REQUIRED");
			return SignIn(players.Find(p => p.DeviceId == deviceId) ?? Join(new Player { DeviceId = deviceId }));
		}

		// The player linked to the token's Facebook account; else the current one gets linked, or a new one is made.
		static Json Connect(Json q)
		{
			var fb = FacebookUser.OfToken(q.GetValueOrDefault("accessToken") as string);
			if (fb == null)
				return Error("accessToken", "NOTAUTHENTICATED");
			var p = players.Find(x => x.Facebook?.id == fb.id);
			if (p != null && me != null && p != me && !Flag(q, "switchIfPossible"))
				return Error("accessToken", "ACCOUNT_ALREADY_LINKED");
			p ??= me != null && me.Facebook == null && !Flag(q, "doNotLinkToCurrentPlayer") ? me : Join(new Player());
			p.Facebook = fb;
			p.DisplayName ??= fb.name;
			return SignIn(p);
		}

		static Json Details(Json q)
		{
			if (q.TryGetValue("displayName", out var name))
				me.DisplayName = (string)name;
			if (q.TryGetValue("language", out var language))
				me.Language = (string)language;
			return new Json();
		}

		static Json Register(string push)
		{
			var id = me.Push.FirstOrDefault(r => r.Value == push).Key ?? "reg" + ++count;
			me.Push[id] = push;
			return new Json { ["registrationId"] = id };
		}

		// Ranked by best score (earlier first on a tie); social: the Facebook friends of the player, and the player.
		static Json Board(Json q, bool around)
		{
			if ((string)q["leaderboardShortCode"] != "SCORE")
				return Error("leaderboardShortCode", "INVALID");
			var social = Flag(q, "social");
			if (social && me.Facebook == null)
				return Error("currentUser", "NOTSOCIAL");
			var ranked = players.Where(p => p.Best != null && (!social || p == me || Friends(me, p) || Friends(p, me)))
				.OrderByDescending(p => p.Best).ThenBy(p => p.BestAt).ToList();
			int n = (int)(long)q["entryCount"], from = 0, at = ranked.IndexOf(me);
			if (around)
			{
				if (at < 0)
					return Error("leaderboardShortCode", "NO_ENTRY");
				from = Math.Max(0, at - n);
				n = at - from + n + 1;
			}
			return new Json { ["leaderboardShortCode"] = "SCORE", ["data"] = ranked.Select((p, i) => (object)new Json { ["rank"] = i + 1L,
				["userId"] = p.Id, ["userName"] = p.DisplayName, ["externalIds"] = Ids(p), ["SCORE"] = p.Best.Value }).Skip(from).Take(n).ToList() };
		}

		static Json Query(Json store, string path) =>
			Script("data", store.TryGetValue(path, out var v) ? new List<object> { new Json { [path] = v } } : new List<object>());

		static Json Event(Json q)
		{
			string Text(string key) => q.GetValueOrDefault(key) as string;
			switch (Text("eventKey"))
			{
				case "SUBMITSCORE":
					var score = (long)double.Parse(Text("SCORE"), CultureInfo.InvariantCulture);
					if (me.Best == null || score > me.Best)
					{
						me.Best = score;
						me.BestAt = ++count;
						// The listener runs at once, inside the answer and so before the
						// SUBMITSCORE request's own callback; the platform delivers such a message
						// separately over its connection, with no such order.
						NewHighScoreMessage.Raise("SCORE");
					}
					return new Json();
				case "TIME":
					return Script("time", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
				case "STATUS_CHECK":
					return Script("data", new Json(Status));
				case "WORLD_DATA_UPDATE":
					me.World[Text("PATH")] = q["VAL"];
					return new Json();
				case "SNAPSHOT_UPDATE":
					me.Snapshots[Text("PATH")] = q["VAL"];
					return new Json();
				case "WDUPDATE_MULTI":
					foreach (Json entry in (List<object>)Json.Parse(Text("DATA")))
						me.World[(string)entry["path"]] = Json.Parse((string)entry["saveData"]);
					return new Json();
				case "WORLD_DATA_QUERY":
					var owner = string.IsNullOrEmpty(Text("USERID")) ? me : players.Find(p => p.Id == Text("USERID"));
					return owner == null ? Error("USERID", "INVALID") : Query(owner.World, Text("PATH"));
				case "SNAPSHOT_QUERY":
					return Query(me.Snapshots, Text("PATH"));
				case "GETMSGS":
					return Script("mailbox", new Json { ["messages"] = me.Mail });
				case "MSG_MARKASREAD":
					var message = me.Mail.Cast<Json>().FirstOrDefault(m => (string)m["id"] == Text("MSGID"));
					if (message == null)
						return Error("MSGID", "INVALID");
					message["read"] = true;
					return new Json();
				case "SETLANGSEGMENT":
					me.Segment = Text("LANG");
					return new Json();
				case "GETDLCURL":
					return Script("Url", "INVALIDURL"); // there is no bundle server
				default:
					return Error("eventKey", "INVALID");
			}
		}
	}
}
