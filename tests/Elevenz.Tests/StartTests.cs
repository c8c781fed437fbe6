/*
 * Launches the game with Game.Start and checks its first screen. The first test restarts over the
 * same folder so saved progress carries over. The second test copies the data path so the "dark"
 * theme bundle can be moved away and then restored.
 */
using System.IO;
using UnityEngine.StandIn;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheFirstLaunchShowsTheTutorialAndLaterOnesTheHomeMenu()
	{
		// The returned folder is passed back at 247, so the restart reads the saved high score and
		// coins.
		var folder = Game.Start();
		Player.Wait(3);
		Assert.Contains("HowToPlay1", Player.Screen());
		PlayerDataManager.Instance.highScore = 120;
		PlayerDataManager.Instance.AddCurrency(35);
		PlayerDataManager.Instance.Save();
		Player.Frames(1);

		Game.Start("Boot", folder);
		Player.Wait(3);
		var screen = Player.Screen();
		Assert.DoesNotContain("HowToPlay1", screen);
		Assert.Contains("txt_HighScore: \"120\"", screen);
		Assert.Contains("txt_Coins: \"35\"", screen);
	}

	[Fact]
	public void AThemeBundleThatCannotBeReadIsTriedAgainUntilItLoads()
	{
		var assets = Engine.DataPath;
		Engine.DataPath = Game.NewFolder();
		try {
			foreach (var file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories)) {
				var to = Path.Combine(Engine.DataPath, Path.GetRelativePath(assets, file));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
			var dark = Path.Combine(Engine.DataPath, "StreamingAssets", "dark");
			// With the bundle directory renamed, the theme cannot be read, and the tutorial stays
			// hidden.
			Directory.Move(dark, dark + ".away");
			Game.Start();
			Player.Wait(3);
			Assert.DoesNotContain("HowToPlay1", Player.Screen());
			Directory.Move(dark + ".away", dark);
			Player.Wait(3);
			Assert.Contains("HowToPlay1", Player.Screen());
		} finally {
			// Restored in finally so other tests read the original assets even if an assert fails.
			Engine.DataPath = assets;
		}
	}
}
