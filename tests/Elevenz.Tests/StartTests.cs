using UnityEngine.StandIn;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheFirstLaunchShowsTheTutorialAndLaterOnesTheHomeMenu()
	{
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
}
