using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>Starts the game as the host does, each time over a fresh data folder unless one is given.</summary>
static class Game
{
	public static string NewFolder() { return Directory.CreateTempSubdirectory("elevenz").FullName; }

	public static void Reset(string folder = null)
	{
		Engine.PersistentDataPath = folder ?? NewFolder();
		Engine.Reset();
	}

	public static string Start(string scene = "Boot", string folder = null)
	{
		folder = folder ?? NewFolder();
		Program.Start(scene, folder);
		return folder;
	}

	/// <summary>Starts the game and goes on to the home menu, through the tutorial on a first launch.</summary>
	public static string Home(string folder = null)
	{
		folder = Start("Boot", folder);
		Player.Wait(3);
		if (Player.Screen().Contains("HowToPlay1"))
			for (int i = 0; i < 3; i++) Player.Click("btn_Screen");
		Player.Wait(2);
		return folder;
	}

	/// <summary>Clicks the button and gives the screen once the next menu is up.</summary>
	public static string Open(string button)
	{
		Player.Click(button);
		Player.Wait(2);
		return Player.Screen();
	}
}

/// <summary>The log lines written while it is open.</summary>
sealed class Logs : List<string>, IDisposable
{
	public Logs() { Application.logMessageReceived += Add; }
	void Add(string text, string trace, LogType type) { Add(text); }
	public void Dispose() { Application.logMessageReceived -= Add; }
}
