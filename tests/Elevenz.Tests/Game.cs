using System.IO;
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
}
