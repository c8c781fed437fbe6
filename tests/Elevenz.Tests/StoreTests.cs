using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class StoreTests
{
	/// <summary>Starts the game over a new folder, passes the tutorial and opens the store with these coins; the Sunset skin costs 200.</summary>
	static string OpenStore(int coins)
	{
		var folder = Game.Home();
		PlayerDataManager.Instance.AddCurrency(coins);
		Game.Open("btn_Store");
		return folder;
	}

	/// <summary>The screen lines of the store's row for skin i.</summary>
	static string Row(int i) { return Player.Screen().Split("SkinEntry(Clone)")[i + 1].Split("btn_Home")[0]; }

	[Fact]
	public void EnoughCoinsBuyTheThirdSkinWhichThenOpensTheHomeMenuInItsStyleAfterARestart()
	{
		var folder = OpenStore(250);
		Assert.Contains("txt_Coins: \"250\"", Player.Screen());
		Assert.Contains("txt_BuyUse: \"200\"", Row(2));
		Assert.Contains("coinIcon", Row(2));
		Assert.DoesNotContain("coinIcon", Row(0));

		Player.Click("Skins/2/btn_BuyUse");
		Player.Wait(1);
		Assert.Contains("txt_Coins: \"50\"", Player.Screen());
		Assert.Contains("txt_BuyUse: \"Use\"", Row(2));
		Assert.DoesNotContain("coinIcon", Row(2));

		Player.Click("Skins/2/btn_BuyUse");
		Player.Wait(3);
		Assert.Contains("img_Background: image bg_sunset", Player.Screen());

		Game.Home(folder);
		Assert.Contains("HomeMenu", Player.Screen());
		Assert.Contains("img_Background: image bg_sunset", Player.Screen());
		Assert.Equal(50, PlayerDataManager.Instance.currency);
		Assert.True(SkinManager.Instance.OwnsSkin("Sunset"));
	}

	[Fact]
	public void TooFewCoinsLeaveTheBuyButtonNotInteractableAndTheCoinsUnchanged()
	{
		OpenStore(150);
		Assert.Contains("btn_BuyUse: button (not interactable)", Row(2));
		Player.Click("Skins/2/btn_BuyUse");
		Player.Wait(1);
		Assert.Contains("txt_Coins: \"150\"", Player.Screen());
		Assert.Contains("txt_BuyUse: \"200\"", Row(2));
		Assert.False(SkinManager.Instance.OwnsSkin("Sunset"));

		// Using an owned skin rebuilds the rows in its style: they keep their state.
		Player.Click("Skins/1/btn_BuyUse");
		Player.Wait(3);
		Assert.Contains("img_Background: image bg_dark", Player.Screen());
		Assert.Contains("btn_BuyUse: button (not interactable)", Row(2));
		Assert.DoesNotContain("coinIcon", Row(0));

		// Two skins used in quick succession rebuild the rows once.
		Player.Click("Skins/0/btn_BuyUse");
		Player.Click("Skins/1/btn_BuyUse");
		Player.Wait(3);
		Assert.Equal(3, Player.Find("Skins").transform.childCount);
	}

	[Fact]
	public void TheHomeButtonAndEscapeLeaveTheStoreForTheHomeMenu()
	{
		OpenStore(0);
		var screen = Game.Open("btn_Home");
		Assert.Contains("HomeMenu", screen);
		Assert.DoesNotContain("StoreMenu", screen);
		Assert.Contains("StoreMenu", Game.Open("btn_Store"));
		Player.Key(KeyCode.Escape);
		Player.Wait(3);
		Assert.Contains("HomeMenu", Player.Screen());
		Assert.DoesNotContain("StoreMenu", Player.Screen());
	}
}
