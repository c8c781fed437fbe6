using System;
using System.IO;
using GameSparks.StandIn;
using RSG;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class BackendTests
{
	/// <summary>
	/// Gives the saving storage the postfix "p"; the loading storage is opened at the folder name
	/// plus "-p".
	/// </summary>
	class Postfix : FileGameWorldStorage.ISavePrepender { public string PostFix => "p"; }

	/// <summary>
	/// Resets engine and server, then gives the manager three frames to sign in before a test uses
	/// it.
	/// </summary>
	internal static BaaSManager SignedIn()
	{
		Game.Reset();
		Server.Reset();
		var baas = SingletonBehaviour<BaaSManager>.Instance;
		Player.Frames(3);
		return baas;
	}

	[Fact]
	public void AKeptFacebookConnectSignsInThroughFacebookAndTheAdsHearTheServerComeAndGo()
	{
		Game.Reset();
		Server.Reset();
		PlayerPrefs.SetString("fbconnected", "yes");
		var baas = SingletonBehaviour<BaaSManager>.Instance;
		var ads = SingletonBehaviour<AdManager>.Instance;
		Player.Frames(6);
		Assert.True(baas.connectedToFacebook);
		Assert.True(baas.Connected);
		Assert.Equal("Alex", baas.socialPlayerName);
		Assert.True(ads.VideoIsAvailable);
		// No frame passes between the switch and the check, so the ads learn of availability
		// changes at once.
		Server.SetAvailable(false);
		Assert.False(ads.VideoIsAvailable);
		bool failed = false;
		// With the server down, the fetch is rejected within one frame, and the Catch handler
		// records it.
		baas.FetchAccountDetails().Catch(e => failed = true);
		Player.Frames(1);
		Assert.True(failed);
		Server.SetAvailable(true);
		Assert.True(ads.VideoIsAvailable);
	}

	[Fact]
	public void AWorldDocumentPushedComesBackThroughBaaSManagerAndThroughDualStorage()
	{
		var baas = SignedIn();
		bool pushed = false;
		string world = null, snapshot = null, never = null;
		baas.PushDataToPath("world", "{\"level\":3}").Then(r => pushed = r.value);
		baas.PushSnapshotDataToPath("world", "{\"level\":1}");
		Player.Frames(1);
		baas.FetchDocumentAtPath("world", baas.UserId).Then(s => world = s);
		baas.FetchSnapshotData("world").Then(s => snapshot = s);
		baas.FetchDocumentAtPath("elsewhere", baas.UserId).Then(s => never = s);
		Player.Frames(1);
		Assert.True(pushed);
		// A path never pushed gives a null or empty string, which is why the joined text ends in a
		// bare space.
		Assert.Equal("{\"level\":3} {\"level\":1} ", world + " " + snapshot + " " + never);

		// Loads from a folder that is never saved to, saves (with the postfix) into that same folder.
		string dir = Path.Combine(Game.NewFolder(), "world");
		var dual = new DualWorldStorage(new FileGameWorldStorage(dir + "-p", true), new FileGameWorldStorage(dir, false, new Postfix()));
		dual.PushDataToPath("level.json", "{\"level\":4}");
		// No frames pass here, so the file storages answer at once. The fetch names the document
		// without .json, and the text comes back reformatted with spaces around the colon.
		dual.FetchDocumentAtPath("level", null).Then(s => world = s);
		Assert.Contains("\"level\" : 4", world);
	}

	[Fact]
	public void TheStatusCheckRetriesUntilMaintenanceIsOver()
	{
		SignedIn();
		string ok = null;
		// While maintenance is set, the callback stays unanswered and the config shows
		// maintenance. Once it is cleared, two frames are enough for a retry to get through.
		Server.Status["maintenance"] = true;
		try {
			ClientServerStatusCheck.GetClientServerStatus(s => ok = s);
			Player.Frames(5);
			Assert.Null(ok);
			Assert.True(ClientServerConfig.singleton.maintenance);
			Server.Status["maintenance"] = false;
			Player.Frames(2);
		} finally {
			ClientServerConfig.singleton.maintenance = false;
		}
		Assert.NotNull(ok);
	}

	[Fact]
	public void TheAuthenticationStepsRunInOrderAndFinish()
	{
		Game.Reset();
		Server.Reset();
		Server.Status["offersEnabled"] = false;
		var baas = SingletonBehaviour<BaaSManager>.Instance;
		// The first sign-in uses the overridden device id. The simulated network error keeps the
		// queue held at the init check, so offersEnabled keeps its default of true.
		baas.deviceIdOverride = "another phone";
		baas.simulateGameSparksNetworkError = true;
		baas.Old_AuthenticateViaDevice();
		try {
			Player.Wait(3);
			string other = baas.UserId;
			Assert.NotNull(other);
			Assert.True(ClientServerConfig.singleton.offersEnabled); // held at the init check

			// Clearing the error lets the queue go on to sign in by this device, and the server's
			// false for offersEnabled is then read.
			baas.simulateGameSparksNetworkError = false;
			Player.Wait(3);
			Assert.NotEqual(other, baas.UserId); // the step signs in by this device
			Assert.False(ClientServerConfig.singleton.offersEnabled);

			// A second queue runs only after every step of the first, the load action too, is done.
			Server.Status["offersEnabled"] = true;
			baas.Old_AuthenticateViaDevice();
			// Half a second is enough for the second queue's init check to read offersEnabled back
			// as true.
			Player.Wait(0.5f);
			Assert.True(ClientServerConfig.singleton.offersEnabled);
		} finally {
			ClientServerConfig.singleton.offersEnabled = true;
		}
	}
}
