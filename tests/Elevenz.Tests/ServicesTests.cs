/*
 * Checks BaaSManager device sign-in and LeaderboardMenu score submission and retrieval against a
 * reset server, advancing frames after each request.
 */
using System.Collections.Generic;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Formats an entry as "rank name score", e.g. "1 You 75".
	/// </summary>
	static string Row(EntryInfo e) { return e.rank + " " + e.name + " " + e.score; }

	[Fact]
	public void BaaSManagerSignsInByDeviceOnceTheServerIsAvailable()
	{
		Game.Reset();
		Server.Reset();
		var baas = SingletonBehaviour<BaaSManager>.Instance;
		Assert.False(baas.Connected);
		// No sign-in call is made: the manager connects by itself within three frames.
		Player.Frames(3);
		Assert.True(baas.Connected);
		string me = baas.UserId;
		Assert.NotEmpty(me);

		baas.deviceIdOverride = "another phone";
		baas.AuthenticateViaDevice();
		Player.Frames(1);
		Assert.NotEqual(me, baas.UserId);

		// An empty override goes back to the default device, which gives back the first user id.
		baas.deviceIdOverride = string.Empty;
		baas.AuthenticateViaDevice();
		Player.Frames(1);
		Assert.Equal(me, baas.UserId);
	}

	[Fact]
	public void SubmittedScoresComeBackRankedAndTheSocialBoardWithoutFacebookIsThePlayersOwn()
	{
		var baas = BackendTests.SignedIn();
		var menu = new GameObject("Leaderboard", typeof(LeaderboardMenu)).GetComponent<LeaderboardMenu>();
		var data = SingletonBehaviour<PlayerDataManager>.Instance;
		// Each device signs in as a separate user and submits its own high score.
		foreach (var (device, score) in new[] { ("phone a", 40UL), ("phone b", 75UL) }) {
			baas.deviceIdOverride = device;
			baas.AuthenticateViaDevice();
			Player.Frames(1);
			data.highScore = score;
			menu.SendScore();
			Player.Frames(1);
		}

		var global = new List<EntryInfo>();
		var friends = new List<EntryInfo>();
		menu.GetLeaderBoard(global, false, 25);
		menu.GetLeaderBoard(friends, true, 25);
		Player.Frames(1);
		// The global board is ordered by score, highest first, and shows both players as
		// "Anonymous".
		Assert.Equal(new[] { "1 Anonymous 75", "2 Anonymous 40" }, global.ConvertAll(Row));
		// Without Facebook, the social board holds only the current player, "You", with phone b's
		// 75.
		Assert.Equal(new[] { "1 You 75" }, friends.ConvertAll(Row));
	}
}
