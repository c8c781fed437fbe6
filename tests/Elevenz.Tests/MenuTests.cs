/*
 * Drives the home menu, options, tutorial and AudioManager through Player, checking labels, loaded
 * scenes and log lines captured by Logs. Each fact starts from Game.Home over a fresh folder
 * unless it restarts over the same one to check saved settings.
 */
using System.Linq;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheHomeMenuShowsItsStatusPlaysMusicAndOpensEveryScene()
	{
		using var logs = new Logs();
		Game.Home();
		var screen = Player.Screen();
		// The newline right after "button" rules out the "(not interactable)" suffix.
		Assert.Contains("hlg_Buttons_Row02: button\n", screen);
		Assert.Contains("txt_AdReward: \"+15\"", screen);
		Assert.Equal("ambient_menu", AudioManager.Instance.bgMusic.clip.name);
		Assert.True(AudioManager.Instance.bgMusic.isPlaying);
		Assert.Contains(logs, l => l.StartsWith("banner shown"));

		// Server availability toggles the ad row's interactable state within one frame.
		Server.SetAvailable(false);
		Player.Frames(1);
		Assert.Contains("hlg_Buttons_Row02: button (not interactable)", Player.Screen());
		Server.SetAvailable(true);
		Player.Frames(1);
		Assert.Contains("hlg_Buttons_Row02: button\n", Player.Screen());

		var scenes = new[] { ("btn_Play", "GamescreenScene"), ("btn_Options", "OptionsScene"), ("btn_Store", "StoreScene"),
			("btn_BuyCoinDoubler", "CoinDoublerScene"), ("btn_Leaderboard", "LeaderboardScene"), ("btn_RemoveAds", "NoAdsScene") };
		// Each button must load its scene and unload HomeScene; the test loads home again and
		// waits 1.5 seconds before the next button.
		foreach (var (button, scene) in scenes) {
			Game.Open(button);
			Assert.True(SceneManager.GetSceneByName(scene).isLoaded, scene);
			Assert.False(SceneManager.GetSceneByName("HomeScene").isLoaded);
			SceneLoader.Instance.LoadScene("HomeScene");
			Player.Wait(1.5f);
		}

		PlayerDataManager.Instance.OwnsCoinDoubler = true;
		Player.Frames(1);
		Assert.Contains("txt_DoublerStatus: \"x2s\"", Player.Screen());
		// 125 seconds reads 2:05, or 2:04 if a second passes, so the pattern allows both.
		PlayerDataManager.Instance.StartTimedCoinDoubler(125);
		Player.Frames(1);
		screen = Player.Screen();
		Assert.Matches("txt_DoublerStatus: \"x2 2:0[45]\"", screen);
		Assert.DoesNotContain("btn_BuyCoinDoubler", screen);

		Player.Click("btn_RateUs");
		// The link opened is the rateUrl of the singleton config.
		Assert.Contains("OpenURL " + ClientServerConfig.singleton.rateUrl, logs);
		Player.Key(KeyCode.Escape);
		// Escape on the home menu asks the engine to quit.
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void OptionsMuteOutlivesARestartAndItsButtonsLeadOut()
	{
		using var logs = new Logs();
		var folder = Game.Home();
		Game.Open("btn_Options");
		Assert.Contains("btn_Sound: image sound_off", Game.Open("btn_Sound"));
		Assert.Equal(0f, AudioListener.volume);

		// Restarting over the same folder keeps the mute.
		Game.Home(folder);
		Assert.True(AudioManager.Instance.Muted);
		Assert.Contains("btn_Sound: image sound_off", Game.Open("btn_Options"));
		Assert.Contains("btn_Sound: image sound_on", Game.Open("btn_Sound"));
		Assert.False(AudioManager.Instance.Muted);
		Assert.Equal(1f, AudioListener.volume);

		Player.Click("btn_Facebook");
		Player.Click("btn_Twitter");
		Player.Click("btn_Restore");
		Assert.Contains("OpenURL https://www.facebook.com/examplegamepage/", logs);
		Assert.Contains("OpenURL https://twitter.com/ExampleGamePage", logs);
		// Restore isn't supported on the current Android platform and only logs that.
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", logs);

		Assert.Contains("txt_HighScore", Game.Open("btn_Home"));
		Game.Open("btn_Options");
		// Escape leaves Options for home after the 1.5 second wait.
		Player.Key(KeyCode.Escape);
		Player.Wait(1.5f);
		Assert.Contains("txt_HighScore", Player.Screen());
		Game.Open("btn_Options");
		Assert.Contains("HowToPlay1", Game.Open("btn_Help"));
	}

	[Fact]
	public void TheTutorialStepsForwardAndBackAndEndsAtHome()
	{
		using var logs = new Logs();
		Game.Home();
		Game.Open("btn_Options");
		Game.Open("btn_Help");
		var screen = Game.Open("btn_Screen");
		Assert.Contains("HowToPlay2", screen);
		Assert.DoesNotContain("HowToPlay1", screen);
		// Escape steps back one tutorial page, and from the first page returns home.
		Player.Key(KeyCode.Escape);
		Assert.Contains("HowToPlay1", Player.Screen());
		Player.Key(KeyCode.Escape);
		Player.Wait(1.5f);
		Assert.Contains("txt_HighScore", Player.Screen());

		Game.Open("btn_Options");
		Game.Open("btn_Help");
		// Clears the lines logged so far, so only this run of the tutorial is checked.
		logs.Clear();
		Game.Open("btn_Screen");
		Assert.Contains("HowToPlay3", Game.Open("btn_Screen"));
		Assert.DoesNotContain("Answers.LogCustom FTUEComplete", logs);
		Assert.Contains("txt_HighScore", Game.Open("btn_Screen"));
		// The completion event is logged once, only on leaving the last page.
		Assert.Single(logs, "Answers.LogCustom FTUEComplete");
	}

	[Fact]
	public void AudioPlaysEachIdOnThePoolLogsAMissingOneAndMuteKeepsTheListenerVolume()
	{
		using var logs = new Logs();
		Game.Home();
		var audio = AudioManager.Instance;
		// The pool is every AudioSource on the manager plus sfxAudioSource; its size must equal
		// numAudioSource_sfx.
		var pool = audio.GetComponents<AudioSource>().Append(audio.sfxAudioSource).ToList();
		Assert.Equal(audio.numAudioSource_sfx, pool.Count);
		var ids = audio.audioClipsDirectory.audioClips;
		foreach (var resource in ids) {
			audio.Play2DAudioOnSourcePool(resource.id);
			Assert.Contains(pool, s => s.clip == resource.clipList[0] && s.isPlaying);
		}
		// After every id has played, the pool holds the first clips of the last pool.Count ids, so
		// earlier plays were replaced.
		Assert.Equal(ids.TakeLast(pool.Count).Select(r => r.clipList[0]).OrderBy(c => c.name), pool.Select(s => s.clip).OrderBy(c => c.name));
		audio.Play2DAudioOnSourcePool("NO_SUCH_SOUND");
		Assert.Contains("Audio clip resource not found: NO_SUCH_SOUND", logs);
		audio.PlayAudioOnSource(null, "BUTTON_TAP"); // a unit without a source plays nothing
		// High priority is set before playing, and the source's priority must stay within 0 to
		// 127.
		ids[0].priority = AudioClipsDirectory.PRIORITY.HIGH;
		audio.PlayAudioOnSource(audio.sfxAudioSource, ids[0].id);
		Assert.InRange(audio.sfxAudioSource.priority, 0, 127); // Unity keeps the lower numbers when voices run out

		audio.PlayAmbientTrack("AMBIENT_GAME");
		Assert.Equal("ambient_game", audio.bgMusic.clip.name);
		Assert.True(audio.bgMusic.isPlaying && audio.bgMusic.loop);
		audio.PauseAmbientMusic();
		Assert.False(audio.bgMusic.isPlaying);
		audio.ResumeAmbientTrack();
		Assert.True(audio.bgMusic.isPlaying);
		audio.StopAmbientTrack();
		Assert.False(audio.bgMusic.isPlaying);

		AudioListener.volume = 0.4f;
		audio.MuteAudio(true);
		// Muting twice and then unmuting gives back 0.4, not 0: the second mute doesn't overwrite
		// the kept volume.
		audio.MuteAudio(true);
		Assert.Equal(0f, AudioListener.volume);
		audio.UnmuteAudio(true);
		Assert.Equal(0.4f, AudioListener.volume);
	}
}
