using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using I2.Loc;
using QConsole;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ExtrasTests
{
	/// <summary>
	/// Parsed without regard to case: "FAST" becomes Fast.
	/// </summary>
	public enum Speed { Slow, Fast }

	/// <summary>
	/// A StringEnum command argument: GetValues lists the accepted words, and FromString turns
	/// "blue" into a Colour named blue.
	/// </summary>
	public class Colour : StringEnum
	{
		public string name;
		public static string[] GetValues() { return new[] { "red", "blue" }; }
		public static StringEnum FromString(string s) { return new Colour { name = s }; }
	}

	/// <summary>
	/// Set to null before each run, so a null afterwards shows the target never ran.
	/// </summary>
	static object[] ran;

	static void Everything(int i, bool b, float f, string s, Speed e, Colour c) { ran = new object[] { i, b, f, s, e, c.name }; }

	/// <summary>
	/// DefaultValue(7) is where the count starts in the menu, and CommandRange(2, 4) becomes the
	/// scale slider's range.
	/// </summary>
	static void Tune([DefaultValue(7)] int count, [CommandRange(2, 4)] float scale, bool loud, Speed speed) { ran = new object[] { count, scale, loud, speed }; }

	static void Greet(string name, string title) { ran = new object[] { name, title }; }

	[Fact]
	public void ThePrototypeScoresAChainOfElevenABombTakesItsBlockAndEachPowerUpSpawns()
	{
		Game.Start("Prototype");
		Player.Frames(2);
		var space = Object.FindObjectOfType<PlayingSpace>();
		// Squares are named 1 + x × gridSize + y, so with a grid of 5 the square (2, 3) is
		// PlayingField/14.
		SquareProto At(int x, int y) { return space.GetSquareAtPos(x, y); }
		string Path(int x, int y) { return "PlayingField/" + (1 + x * space.gridSize + y); }

		// Five and six make a chain of eleven, which scores 4.
		At(0, 0).numValue = 5;
		At(1, 0).numValue = 6;
		Player.Drag(Path(0, 0), Path(1, 0));
		Assert.Contains("score: \"4\"", Player.Screen());

		// The bomb square holds 0, so 5 + 0 + 6 still makes eleven.
		At(2, 1).numValue = 5;
		At(2, 2).numValue = 0;
		At(2, 2).powerUp = "bomb";
		At(2, 3).numValue = 6;
		Player.Drag(Path(2, 1), Path(2, 2), Path(2, 3));
		Player.Frames(1);
		var screen = Player.Screen();
		Assert.Contains("score: \"166\"", screen); // 4 + the bomb's 3x3 block: 9 squared, times 1 power-up times 2
		Assert.Contains("timer: \"71\"", screen); // 60, less a third of a second, plus a second for each of the 11 squares

		// A chain of five always spawns a power-up; with the default chances each kind comes up.
		var spawned = new HashSet<string>();
		UnityEngine.Random.InitState(5);
		for (int n = 0; n < 12; n++) {
			// The top row is set to 1, 2, 3, 4, 1, which adds to eleven across five squares.
			// Power-ups are cleared first, so each round shows only what that chain spawned, and
			// the fixed seed makes the twelve rounds repeatable.
			for (int x = 0; x < 5; x++) { At(x, 4).numValue = x == 4 ? 1 : x + 1; At(x, 4).powerUp = null; }
			Player.Drag(Path(0, 4), Path(1, 4), Path(2, 4), Path(3, 4), Path(4, 4));
			foreach (var square in space.GetComponentsInChildren<SquareProto>())
				if (square.powerUp != null) { spawned.Add(square.powerUp); square.powerUp = null; }
		}
		Assert.Equal(new[] { "bomb", "double", "star" }, spawned.OrderBy(p => p));

		// The reset button takes the score back to zero.
		Player.Click("ResetButton");
		Assert.Contains("score: \"0\"", Player.Screen());
	}

	[Fact]
	public void TheTestPanelSignsInByDeviceAndShowsTheLeaderboard()
	{
		// A fresh server means the panel signs in and posts with no earlier scores.
		GameSparks.StandIn.Server.Reset();
		Game.Start("GameSparksTest");
		Player.Frames(2);
		Assert.Contains("txt_ConnectionInfo: \"GS Connected\"", Player.Screen());
		Player.Click("btn_FacebookConnect");
		Player.Frames(3);
		Player.Click("btn_SendScore");
		Player.Frames(3);
		// An emptied score field posts nothing, and the send still refreshes the board.
		Object.FindObjectOfType<YiffyFartNutz>().scoreInput.text = "";
		// Logs gathers the log lines written while it is open. Here there are exactly two: the
		// board found, and its one entry, the 100 sent earlier.
		using (var log = new Logs()) {
			Player.Click("btn_SendScore");
			Player.Frames(2);
			Assert.Equal(new[] { "Found Leaderboard Data...", "Rank:1 Name:Alex Moss \n Score:100" }, log);
		}
		// After the prefs are wiped, a fresh start signs in by device, and the board still shows
		// the score kept on the server.
		Player.Click("btn_WipePrefs");
		Player.Click("btn_TestStart");
		Player.Frames(3);
		var screen = Player.Screen();
		Assert.Contains("txt_ConnectionInfo: \"GS device auth\"", screen);
		Assert.Contains("txt_LeaderBoard: \"Rank:1 Name:Alex Moss \n Score:100\n\"", screen);

		// The panel opened anew: a new best is told to the new panel only.
		SceneManager.LoadScene("GameSparksTest");
		Player.Frames(2);
		Player.Click("btn_FacebookConnect");
		Player.Frames(4);
		Object.FindObjectOfType<YiffyFartNutz>().scoreInput.text = "150";
		using (var log = new Logs()) {
			Player.Click("btn_SendScore");
			Player.Frames(2);
			// 150 beats the 100 already posted, and exactly one line announces it.
			Assert.Single(log, l => l.StartsWith("NEW HIGH SCORE"));
		}
	}

	[Fact]
	public void ACommandParsesItsArgumentsAndRefusesAWrongCountOrABadValue()
	{
		var method = typeof(ExtrasTests).GetMethod("Everything", BindingFlags.Static | BindingFlags.NonPublic);
		ran = null;
		// Leading, trailing and doubled spaces are skipped. "1" becomes true, "FAST" becomes
		// Speed.Fast and "blue" goes through Colour.FromString.
		Command.Execute(null, method, " 3  1 2 word FAST blue ", ' ');
		Assert.Equal(new object[] { 3, true, 2f, "word", Speed.Fast, "blue" }, ran);

		// Two values for six parameters throw rather than run.
		Assert.Throws<ArgumentException>(() => Command.Execute(null, method, "3 1", ' '));

		ran = null;
		// errors is read after the using block ends, so the Logs still holds what it gathered once
		// disposed. Each bad value logs its own error, in order, and the method is not run.
		var errors = new Logs();
		using (errors)
			Assert.Null(Command.Execute(null, method, "three maybe 2 word Slow red", ' '));
		Assert.Null(ran);
		Assert.Equal(new[] { "#QConsole# The entered value is not a valid int value", "#QConsole# The entered value is not a valid bool value" }, errors);
	}

	[Fact]
	public void TheParameterMenuRunsItsCommandWithAnEditedIntOrAStringWithSpaces()
	{
		Game.Reset();
		DebugParameterMenu Menu(string command) {
			// Instantiates the parameter menu prefab and builds its modifiers for the named static
			// method of this class.
			var made = ((GameObject)Object.Instantiate(Resources.Load("QConsole/DebugParameterMenu"))).GetComponent<DebugParameterMenu>();
			made.CreateModifiers(new Command(command, typeof(ExtrasTests).GetMethod(command, BindingFlags.Static | BindingFlags.NonPublic)));
			return made;
		}
		var menu = Menu("Tune");
		Assert.Equal(2f, menu.GetComponentInChildren<Slider>().minValue);
		// The right button raises the count from its default 7 to 8.
		Player.Click("IntModifier(Clone)/btn_rightButton");
		Assert.Contains("txt_parameter: \"8\"", Player.Screen());

		ran = null;
		// The left button of the two-button row runs the command and hides the menu. Parameters
		// left unedited arrive as 1 for scale, false and the first Speed.
		Player.Click("ctn_twoButton/btn_leftButton");
		Assert.Equal(new object[] { 8, 1f, false, Speed.Slow }, ran);
		Assert.False(menu.gameObject.activeSelf);

		// The whole text, space included, reaches the first parameter.
		Menu("Greet").GetComponentInChildren<InputField>().text = "Anne Marie";
		Player.Click("ctn_twoButton/btn_leftButton");
		Assert.Equal(new object[] { "Anne Marie", null }, ran); // the title left unedited
	}

	[Fact]
	public void TheTesterScenesOpenTheirMenus()
	{
		// Each entry gives a scene to start, the menu expected directly under that scene's clone,
		// and text that shows the menu has opened.
		foreach (var (scene, menu, shows) in new[] {
			("Elevenz", "GamescreenMenu", "Gameboard_Number(Clone)"),
			("CoinDoublerMenuTester", "CoinDoublerMenu", "CDBuy(Clone)"),
			("FTUEMenuTester", "FTUEMenu", "FTUEMenu\n    HowToPlay1"),
			("GameOverTester", "GameOverMenu", "btn_Restart"),
			("LeaderboardMenuTester", "LeaderboardMenu", "LeaderboardPopup(Clone)"),
			("NoAdsMenuTester", "NoAdsMenu", "NoAdsBuy(Clone)"),
			("OptionsMenuTester", "OptionsMenu", "btn_Sound: image sound_on"),
			("PauseMenuTester", "PauseMenu", "txt_Paused"),
			("StoreMenuTester", "StoreMenu", "txt_Name: \"Sunset\""),
		}) {
			Game.Start(scene);
			Player.Wait(2);
			var shown = Player.Screen();
			// Screen indents each level by two more spaces, so this requires the menu to be a
			// direct child of the scene's clone.
			Assert.Contains(scene + "(Clone)\n  " + menu + "\n", shown);
			Assert.Contains(shows, shown);
		}

		Game.Start("SceneLoadTester");
		Player.Wait(2);
		Assert.Contains("HomeMenu(Clone)", Player.Screen());
		// Setting testScenes makes the tester open the FTUE menu as well, with the home menu still
		// shown.
		Object.FindObjectOfType<sceneLoadTester>().testScenes = true;
		Player.Wait(2);
		var screen = Player.Screen();
		Assert.Contains("HomeMenu(Clone)", screen);
		Assert.Contains("FTUEMenu(Clone)", screen);
	}

	[Fact]
	public void SetLanguageChangesTheLocalisedTexts()
	{
		// Switching language sets the process-wide culture, so it is saved here and put back in
		// the finally.
		var culture = CultureInfo.CurrentCulture;
		try {
			Game.Start("Languages");
			Player.Frames(2);
			Assert.Contains("txt_Welcome: \"Welcome, Alex!\"", Player.Screen());
			Player.Click("btn_French");
			var screen = Player.Screen();
			Assert.Contains("txt_Social: \"Connectez-vous à Facebook pour voir les scores de vos amis.\"", screen);
			Assert.Contains("txt_Welcome: \"Bienvenue, Alex !\"", screen);
			Assert.Contains("dd_Player\n    txt: \"Vous\"", screen);
			Assert.Equal("fr", CultureInfo.CurrentCulture.Name);

			// A language the source lacks is refused.
			var set = Object.FindObjectOfType<SetLanguage>();
			// Klingon is not a language of the source, so CurrentLanguage stays French.
			set._Language = "Klingon";
			set.ApplyLanguage();
			Assert.Equal("French", LocalizationManager.CurrentLanguage);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}
}
