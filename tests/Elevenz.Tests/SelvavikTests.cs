/*
 * Exercises asset descriptors created through the Skadi helper, menus whose
 * DataSourceDynamicProvider binds to copies of DynamicDataSource assets, grid fields, and
 * DLCManager bundle downloads. Time only moves when Player.Frames or Player.Wait is called, so
 * every asynchronous load must be followed by enough frames before its result is checked. Each
 * test starts with Game.Reset, and the Data and Menu helpers wait two frames themselves, so their
 * results are already loaded when they return.
 */
using System.Linq;
using AssetBundles;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class SelvavikTests
{
	/// <summary>
	/// Only builds the descriptor with a name and a bundle; nothing is loaded until SetAssetAsync
	/// is called on it.
	/// </summary>
	static T Skadi<T>(string name, string bundle) where T : Skadi
	{
		var skadi = ScriptableObject.CreateInstance<T>();
		skadi.name = name;
		skadi.assetBundle = bundle;
		return skadi;
	}

	/// <summary>A copy of a data source of bundle "default", as MenuHandler makes one.</summary>
	static DynamicDataSource Data(string name)
	{
		DynamicDataSource dds = null;
		Skadi<SkadiData>(name, "default").SetAssetAsync<DynamicDataSource>(d => dds = UnityEngine.Object.Instantiate(d));
		// If the load has not called back within these two frames, dds is still null when it is
		// returned.
		Player.Frames(2);
		return dds;
	}

	static DataSourceDynamicProvider Menu(string prefab)
	{
		GameObject menu = null;
		Skadi<SkadiPrefab>(prefab, "ui").SetAssetAsync(p => menu = UnityEngine.Object.Instantiate(p));
		Player.Frames(2);
		// The provider is read from the root of the instantiated prefab, so the menu prefab must
		// carry it there.
		return menu.GetComponent<DataSourceDynamicProvider>();
	}

	[Fact]
	public void TheGameOverMenuBindsItsTextToggleAndPrefabFields()
	{
		Game.Reset();
		var dds = Data("GameOver");
		// Score is set before SetSource, so the first bind already shows "120".
		dds.SetData("Score", "120");
		var dsp = Menu("GameOverMenu");
		dsp.SetSource(dds);
		var screen = Player.Screen();
		Assert.Contains("txt_Score: \"120\"", screen);
		Assert.DoesNotContain("New high score!", screen);

		// The trigger name is lowercase at 50 and mixed case at 54, yet both reach the same field.
		dsp.OnTrigger(dds, "HighScoreToggle", null);
		GameObject coins = null;
		dsp.OnTrigger(dds, "coinscorepfb", c => coins = c);
		// The prefab field is still loading, so the provider reports not ready until two more
		// frames have passed.
		Assert.False(dsp.IsReady());
		Player.Frames(2);
		Assert.True(dsp.IsReady());
		Assert.Same(dsp.GetObjectWithSourceField("CoinScorePFB").transform, coins.transform.parent);
		// Data changed after binding shows up after a single frame, without calling SetSource
		// again.
		dds.SetData("CoinsEarnedText", "+12");
		Player.Frames(1);
		screen = Player.Screen();
		Assert.Contains("New high score!", screen);
		Assert.Contains("txt_CoinsEarned: \"+12\"", screen);
	}

	[Fact]
	public void TheStoreGridBuildsOneCellPerEntryAndOnlyTheRefreshedFieldReloads()
	{
		Game.Reset();
		var dds = Data("Store");
		var grid = ScriptableObject.CreateInstance<GridLayoutData>();
		grid.prefab = Skadi<SkadiPrefab>("SkinEntry", "ui");
		var skins = new[] { "Default", "Dark", "Sunset" };
		var done = new int[skins.Length];
		for (int i = 0; i < skins.Length; i++) {
			// A copy is needed because the lambda would otherwise capture the shared i, which ends
			// at 3 and would index past the end of done.
			int index = i;
			var entry = Data("SkinEntry");
			entry.SetData("BuyUse", skins[i]);
			grid.data.Add(new GridDataObject { dds = entry, ToDoWhenFinished = () => done[index]++ });
		}
		dds.SetData("Skins", grid);
		var dsp = Menu("StoreMenu");
		int loaded = 0;
		// The callback counts loads of the whole field, not of each cell: three cells still give
		// loaded == 1.
		dsp.NotifyCallbackOnAsyncLoadCompleteForSourceField("Skins", (field, obj) => loaded++);

		dsp.SetSource(dds);
		Player.Frames(3);
		Assert.Contains("img_Background: image bg_default", Player.Screen());
		var cells = dsp.GetObjectWithSourceField("Skins").transform;
		Assert.Equal(3, cells.childCount);
		Assert.All(grid.data, d => Assert.Same(cells, d.obj.transform.parent));
		Assert.Equal(skins, grid.data.Select(d => d.obj.transform.Find("btn_BuyUse/txt_BuyUse").GetComponent<Text>().text));
		Assert.Equal(new[] { 1, 1, 1 }, done);
		Assert.Equal(1, loaded);

		dds.SetData("Background", Skadi<SkadiSprite>("logo", "art"));
		// Refreshing one named field leaves done at 1,1,1, so the grid cells were not rebuilt.
		dsp.OnRefresh("background");
		Player.Frames(2);
		Assert.Contains("img_Background: image logo", Player.Screen());
		Assert.Equal(new[] { 1, 1, 1 }, done);

		// With no name, every field reloads: the old cells are replaced and not added to (still
		// 3), each entry's callback runs again, and loaded becomes 2.
		dsp.OnRefresh();
		Player.Frames(3);
		Assert.Equal(3, cells.childCount);
		Assert.Equal(new[] { 2, 2, 2 }, done);
		Assert.Equal(2, loaded);

		// An empty grid, or none yet, has nothing to load: the field is ready at once.
		grid.data.Clear();
		dsp.OnRefresh();
		Player.Frames(2);
		Assert.Equal(0, cells.childCount);
		Assert.True(dsp.IsReady());
		// Even an empty grid counts as a completed load, which takes loaded to 3.
		Assert.Equal(3, loaded);
		dsp.SetSource(Data("Store"));
		Player.Frames(2);
		Assert.True(dsp.IsReady());
	}

	[Fact]
	public void SkadiDescriptorsLoadFromTheirBundleAndOnlyLogAMissingAsset()
	{
		using var logs = new Logs();
		Game.Reset();
		IapDefData data = null;
		GameObject prefab = null;
		Sprite sprite = null;
		int missing = 0;
		Skadi<SkadiData>("IapDefData", "game").SetAssetAsync<IapDefData>(d => data = d);
		Skadi<SkadiPrefab>("HomeMenu", "ui").SetAssetAsync(p => prefab = p);
		Skadi<SkadiSprite>("coin", "art").SetAssetAsync(s => sprite = s);
		// A missing asset or a missing bundle never calls back, so missing stays 0; the only sign
		// is the logged message.
		Skadi<SkadiPrefab>("NoSuchMenu", "ui").SetAssetAsync(p => missing++);
		Skadi<SkadiSprite>("coin", "nosuchbundle").SetAssetAsync(s => missing++);
		Player.Frames(3);
		Assert.Equal("noads", data.buyables[0].prefsKey);
		Assert.NotNull(prefab.GetComponent<DataSourceDynamicProvider>());
		Assert.Equal("coin", sprite.name);
		Assert.Equal(0, missing);
		Assert.Contains(logs, l => l.Contains("Asset: NoSuchMenu, from bundle: ui was not found"));
		Assert.Contains(logs, l => l.Contains("Asset: coin, from bundle: nosuchbundle was not found"));
	}

	[Fact]
	public void DLCManagerLoadsTheManifestsBundlesAndCallsBackOnceABatch()
	{
		Game.Reset();
		// Uninitializing clears the loaded manifest so the download starts fresh.
		AssetBundleManager.UnInitialize();
		var dlc = new GameObject("DLCManager", typeof(DLCManager)).GetComponent<DLCManager>();
		int first = 0;
		dlc.SetDownloadCompleteCallback(() => first++);
		dlc.Download(new DLCBundle(Utility.GetPlatformName(), true));
		// Two requests for the manifest bundle made before any wait still fire the callback once.
		dlc.Download(new DLCBundle(Utility.GetPlatformName(), true));
		Player.Wait(1);
		Assert.Equal(1, first);
		var names = AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles();
		Assert.Contains("ui", names);
		// Every bundle named in the manifest, plus the key "Android", is tracked after the batch.
		Assert.Equal(names.Append("Android").OrderBy(n => n), dlc.DLCBundles.Keys.OrderBy(n => n));
		Assert.False(dlc.isDownloading() || dlc.isCheckingCache());

		// A later single-bundle download leaves first at 1.
		dlc.Download(new DLCBundle("art"));
		Player.Wait(1);
		Assert.Equal(1, first);

		// A manifest not yet cached, set outside the queue, queues its bundles too.
		Game.Reset();
		AssetBundleManager.UnInitialize();
		dlc = new GameObject("DLCManager", typeof(DLCManager)).GetComponent<DLCManager>();
		dlc.SetDownloadCompleteCallback(() => first++);
		// The coroutine is started directly instead of going through Download; the new manager
		// shares the counter, so first goes from 1 to 2.
		dlc.StartCoroutine(dlc.SetManifestIfInCache(new DLCBundle(Utility.GetPlatformName(), true)));
		Player.Wait(1);
		Assert.Equal(2, first);
		Assert.Equal(names.Append("Android").OrderBy(n => n), dlc.DLCBundles.Keys.OrderBy(n => n));
	}
}
