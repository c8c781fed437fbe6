// Stand-in for the GameSparks SDK's responses and messages (GameSparks.Api.Responses, .Messages): typed views of the stand-in server's JSON answers.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine.StandIn;

namespace GameSparks.Api.Responses
{
	public class LogEventResponse : GSTypedResponse { }

	public class ChangeUserDetailsResponse : GSTypedResponse { }

	public class AuthenticationResponse : GSTypedResponse
	{
		public string UserId => Value("userId") as string;
		public string DisplayName => Value("displayName") as string;
	}

	public class PushRegistrationResponse : GSTypedResponse
	{
		public string RegistrationId => Value("registrationId") as string;
	}

	public class AccountDetailsResponse : GSTypedResponse
	{
		// The stand-in server knows no player's whereabouts, so every field is empty.
		public _Location Location { get; } = new _Location();

		public class _Location
		{
			public double? Latitide { get; }
			public double? Longditute { get; }
			public string City { get; }
			public string Country { get; }
		}
	}

	public class LeaderboardDataResponse : GSTypedResponse
	{
		public IEnumerable<_LeaderboardData> Data => (Value("data") as List<object> ?? new List<object>()).Select(e => new _LeaderboardData { data = (IDictionary<string, object>)e });

		public class _LeaderboardData : GSTypedResponse
		{
			public long? Rank => (long?)Value("rank");
			public string UserName => Value("userName") as string;
			public string UserId => Value("userId") as string;
			public GSData ExternalIds => Object("externalIds");
		}
	}

	public class AroundMeLeaderboardResponse : LeaderboardDataResponse { }
}

namespace GameSparks.Api.Messages
{
	/// <summary>
	/// This is an empty class here: the SDK's ScriptMessage carries the message's data and has a
	/// static Listener, and this stub neither has nor raises either.
	/// </summary>
	public class ScriptMessage { }

	public class NewHighScoreMessage
	{
		public static Action<NewHighScoreMessage> Listener;

		static NewHighScoreMessage() { Engine.Resetting += () => Listener = null; }

		public string LeaderboardName { get; private set; }

		internal static void Raise(string leaderboard) => Listener?.Invoke(new NewHighScoreMessage { LeaderboardName = leaderboard });
	}
}
