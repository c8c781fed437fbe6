using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class AssetTests
{
	/// <summary>Restarts the game over folder with the skin and player data managers as the Initialiser holds them.</summary>
	static PlayerDataManager Run(string folder)
	{
		Game.Reset(folder);
		// Builds the Initialiser scene by hand: one object holding both managers, three skins and
		// an empty owned list. The order matters, since index 2 is Sunset, which the first test
		// unlocks by index.
		Engine.SceneBuilder = name => {
			var go = new GameObject("Managers", typeof(SkinManager), typeof(PlayerDataManager));
			var skins = go.GetComponent<SkinManager>();
			skins.skinList = ScriptableObject.CreateInstance<SkinList>();
			foreach (var skin in new[] { "Default", "Dark", "Sunset" })
				skins.skinList.skinList.Add(new Skin { name = skin });
			skins.ownedSkins = new OwnedSkinsList();
		};
		SceneManager.LoadScene("Initialiser");
		Player.Frames(1);
		return PlayerDataManager.Instance;
	}

	[Fact]
	public void PlayerDataOutlivesARestartAndAVersionChangeKeepsOnlyCoinsScoreAndSkins()
	{
		// Both runs use this one folder, so the second start reads what the first saved.
		var folder = Game.NewFolder();
		var data = Run(folder);
		data.AddCurrency(120);
		data.highScore = 4321;
		SkinManager.Instance.UnlockSkinByIndex(2);
		SkinManager.Instance.SetSkin("Sunset");
		data.HasPlayedOnce = true;
		data.Save();
		Player.Frames(1);

		data = Run(folder);
		Assert.Equal(120, data.currency);
		Assert.Equal(4321UL, data.highScore);
		Assert.Equal(new[] { "Dark", "Default", "Sunset" }, SkinManager.Instance.ownedSkins.skins.OrderBy(s => s));
		Assert.Equal("Sunset", SkinManager.Instance.currentSkin);
		Assert.True(data.HasPlayedOnce);

		// The finally puts the version back, because the engine is shared and later tests expect
		// 1.0.
		Engine.Version = "2.0";
		try {
			data = Run(folder);
			Assert.Equal(120, data.currency);
			Assert.Equal(4321UL, data.highScore);
			Assert.Contains("Sunset", SkinManager.Instance.ownedSkins.skins);
			Assert.Equal("Default", SkinManager.Instance.currentSkin);
			Assert.False(data.HasPlayedOnce);
		} finally {
			Engine.Version = "1.0";
		}
	}

	[Fact]
	public void TheBoardTuningDrawsNumbersAndPowerUpsFromItsCurves()
	{
		Game.Reset();
		var skadi = ScriptableObject.CreateInstance<SkadiData>();
		skadi.name = "GameBoardData";
		skadi.assetBundle = "game";
		GameBoardData data = null;
		// The asset arrives through a callback, so data stays null until the frames below let the
		// load finish.
		skadi.SetAssetAsync<GameBoardData>(d => data = d);
		Player.Frames(3);
		Assert.Equal(5, data.GetGridSizeX());

		// A fixed seed makes the 2000 draws repeatable; a fifth of 2000 is 400, and the range
		// allows 100 either way.
		Random.InitState(11);
		var numbers = Enumerable.Range(0, 2000).Select(_ => data.GetRandomNumberForGame()).ToList();
		Assert.Equal(new[] { -3, -2, -1, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, numbers.Distinct().OrderBy(n => n));
		Assert.InRange(numbers.Count(n => n < 0), 300, 500); // a fifth of the curve lies below zero
		// 900 draws over three kinds gives 300 each, so 250–350 allows 50 either way.
		var types = Enumerable.Range(0, 900).Select(_ => data.GetPowerUpType()).GroupBy(t => t).ToDictionary(g => g.Key, g => g.Count());
		Assert.All(new[] { PowerUpType.BOMB, PowerUpType.STAR, PowerUpType.CLOCK }, t => Assert.InRange(types[t], 250, 350));
	}

	[Fact]
	public void SkadiSpriteMakesASpriteFromATextureWithItsPivot()
	{
		var texture = new Texture2D(200, 100);
		// The pivot is given as a fraction of the size: 0.5 × 200 = 100 and 0.25 × 100 = 25
		// pixels.
		var sprite = SkadiSprite.ConvertToSprite(texture, new Vector2(0.5f, 0.25f), default(Vector4));
		Assert.Equal(new Rect(0, 0, 200, 100), sprite.rect);
		Assert.Equal(new Vector2(100f, 25f), sprite.pivot);
		Assert.Equal(100f, sprite.pixelsPerUnit);
	}
}
