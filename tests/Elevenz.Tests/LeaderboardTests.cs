using System.Linq;
using System.Text.RegularExpressions;
using Facebook.StandIn;
using GameSparks.Api.Requests;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LeaderboardTests
{
	// The rows on the screen, "rank name score" each; a row shows its placeholder picture.
	static string Rows()
	{
		var rows = Regex.Matches(Player.Screen(), "txt_Rank: \"(.*)\"\\s+img_PlayerSprite: image avatar\\s+txt_Name: \"(.*)\"\\s+txt_Score: \"(.*)\"");
		return string.Join(", ", rows.Select(m => m.Groups[1] + " " + m.Groups[2] + " " + m.Groups[3]));
	}

	static string Tabs()
	{
		var screen = Player.Screen();
		return (screen.Contains("btn_Global: button\n") ? "global " : "") + (screen.Contains("btn_Friends: button\n") ? "friends" : "");
	}

	// A fresh server and player at the home menu, where the leaderboard is opened.
	static string Home()
	{
		Server.Reset();
		return Game.Home();
	}

	static void Submit(int score)
	{
		new LogEventRequest().SetEventKey("SUBMITSCORE").SetEventAttribute("SCORE", score.ToString()).Send(null);
		Player.Frames(1);
	}

	[Fact]
	public void ThreePlayersAreListedRankedAndTheWelcomeShowsOnTheFirstVisitOnly()
	{
		var folder = Home();
		var baas = SingletonBehaviour<BaaSManager>.Instance;
		foreach (var (device, name, score) in new[] { ("phone a", "Kim", 300), ("phone b", null, 120), ("phone c", "Lee", 450) }) {
			baas.deviceIdOverride = device;
			baas.AuthenticateViaDevice();
			Player.Frames(1);
			if (name != null)
				new ChangeUserDetailsRequest().SetDisplayName(name).Send(null);
			Submit(score);
		}
		baas.deviceIdOverride = "";
		baas.AuthenticateViaDevice();
		Player.Frames(1);

		Game.Open("btn_Leaderboard");
		Assert.Equal("1 Lee 450, 2 Kim 300, 3 Anonymous 120", Rows());
		Assert.Contains("txt_SocialMessage: \"Connect to Facebook to see how your friends score.\"", Player.Screen());
		Assert.DoesNotContain("LoadingText", Player.Screen());
		Player.Click("btn_Close");
		Player.Frames(1);
		Assert.DoesNotContain("LeaderboardPopup", Player.Screen());
		// No row has a Facebook id, and the tabs answer all the same: Friends asks for the Facebook login; refused, it shows the failure.
		var user = FacebookUser.Device;
		FacebookUser.Device = null;
		using (var log = new Logs()) {
			Player.Click("btn_Friends");
			Player.Wait(1);
			FacebookUser.Device = user;
			Assert.Contains("Facebook Login Failed:login cancelled", log);
		}
		Assert.Contains("txt_Message: \"Connection failed\"", Player.Screen());
		Player.Key(KeyCode.Escape);
		Player.Wait(1);
		Assert.Contains("btn_Leaderboard", Player.Screen());

		Game.Home(folder);
		Game.Open("btn_Leaderboard");
		Assert.Equal("1 Lee 450, 2 Kim 300, 3 Anonymous 120", Rows());
		Assert.DoesNotContain("LeaderboardPopup", Player.Screen());
		Player.Click("btn_Home");
		Player.Wait(1);
		Assert.Contains("btn_Leaderboard", Player.Screen());
	}

	[Fact]
	public void AFacebookPlayerSubmitsTheHighScoreAndSwitchesBetweenTheGlobalAndFriendsBoards()
	{
		var device = FacebookUser.Device;
		try {
			// Two other Facebook players score; the second is no friend of the player.
			var folder = Home();
			var baas = SingletonBehaviour<BaaSManager>.Instance;
			FacebookUser.Device = new FacebookUser { id = "200", first_name = "Sam" };
			baas.AuthenticateViaFacebook();
			Player.Frames(5);
			Submit(300);
			FacebookUser.Device = new FacebookUser { id = "300", first_name = "Kai" };
			baas.FacebookLogin();
			Player.Frames(4);
			Submit(500);

			// The player has connected with Facebook before ("fbconnected" is kept) and has a high score.
			FacebookUser.Device = new FacebookUser { id = "100", first_name = "Max", friends = { "200" } };
			PlayerDataManager.Instance.highScore = 400;
			PlayerDataManager.Instance.Save();
			Player.Frames(1);
			Game.Home(folder);
			Assert.True(SingletonBehaviour<BaaSManager>.Instance.connectedToFacebook);
			using var log = new Logs();
			Game.Open("btn_Leaderboard");
			Assert.Equal("1 Kai 500, 2 Max 400, 3 Sam 300", Rows());
			Assert.Equal("friends", Tabs());
			// Each avatar request fails for want of a network; the rows keep their picture.
			Assert.Equal(3, log.Count(l => l.StartsWith("Getting from ID:https://graph.facebook.com/")));
			Assert.Equal(3, log.Count(l => l == "Cannot resolve destination host"));

			Player.Click("btn_Friends");
			Player.Wait(1);
			Assert.Equal("1 Max 400, 2 Sam 300", Rows());
			Assert.Equal("global ", Tabs());
			Player.Click("btn_Global");
			Player.Wait(1);
			Assert.Equal("1 Kai 500, 2 Max 400, 3 Sam 300", Rows());
			Assert.Equal("friends", Tabs());
			// With the boards loaded, the welcome's Facebook button goes to the friends board.
			Player.Click("btn_Facebook");
			Player.Wait(1);
			Assert.Equal("1 Max 400, 2 Sam 300", Rows());
		} finally {
			FacebookUser.Device = device;
		}
	}

	[Fact]
	public void AFreshInstallConnectsFacebookFromTheWelcomeAndARefusedLoginEndsInConnectionFailed()
	{
		var device = FacebookUser.Device;
		using var log = new Logs();
		try {
			// The game initialised Facebook as it started: the welcome's button signs in and posts the high score.
			var folder = Home();
			PlayerDataManager.Instance.highScore = 40;
			Game.Open("btn_Leaderboard");
			Assert.Equal("", Rows());
			Player.Click("btn_Facebook");
			Player.Wait(1);
			Assert.Contains("ZUCKED", log);
			Assert.Equal("1 Alex 40", Rows());
			Assert.DoesNotContain("LeaderboardPopup", Player.Screen());
			Game.Open("btn_Home");
			Game.Open("btn_Leaderboard");
			Assert.Equal("1 Alex 40", Rows());
			Player.Click("btn_Friends");
			Player.Wait(1);
			Assert.Equal("global ", Tabs());

			// The connect is kept: a later start signs in through Facebook. With the login now refused
			// the player is signed in nowhere: the board fails, is tried five times more, and the failure shows.
			FacebookUser.Device = null;
			log.Clear();
			Game.Home(folder);
			Assert.Contains("Connecting Facebook With GameSparks...", log);
			log.Clear();
			Game.Open("btn_Leaderboard");
			Assert.Equal(6, log.Count(l => l.StartsWith("Exception while connecting and loading leaderboard")));
			var screen = Player.Screen();
			Assert.Contains("LoadingText: \"Loading...\"", screen);
			Assert.Contains("txt_Message: \"Connection failed\"", screen);
		} finally {
			FacebookUser.Device = device;
		}
	}
}
