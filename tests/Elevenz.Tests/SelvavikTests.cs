using System;
using System.Linq;
using AssetBundles;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class SelvavikTests
{
	static T Skadi<T>(string name, string bundle) where T : Skadi
	{
		var skadi = ScriptableObject.CreateInstance<T>();
		skadi.name = name;
		skadi.assetBundle = bundle;
		return skadi;
	}

	/// <summary>A copy of the home menu's data source from bundle "default", as MenuHandler makes one.</summary>
	static DynamicDataSource HomeData(string score)
	{
		DynamicDataSource dds = null;
		Skadi<SkadiData>("Home", "default").SetAssetAsync<DynamicDataSource>(d => dds = UnityEngine.Object.Instantiate(d));
		Player.Frames(2);
		dds.SetData("Score", score);
		return dds;
	}

	/// <summary>A menu with a text, two images, a toggle, a prefab and a grid field under its provider; the grid's cells are home menus.</summary>
	static DataSourceDynamicProvider Menu(DynamicDataSource dds, GridLayoutData rows)
	{
		var menu = new GameObject("Menu");
		void Field(string name, string key, params Type[] types)
		{
			var go = new GameObject(name, types);
			go.transform.SetParent(menu.transform, false);
			go.GetComponent<SelvaVik_DataField>().sourceField = key;
		}
		Field("txt_Score", "Score", typeof(Text), typeof(TextDataField));
		Field("img_Icon", "Icon", typeof(Image), typeof(SkadiSpriteDataField));
		Field("img_Badge", "Badge", typeof(Image), typeof(SkadiSpriteDataField));
		Field("ctn_Panel", "Panel", typeof(Text), typeof(ToggleDataField));
		Field("ctn_Popup", "Popup", typeof(PrefabDataField));
		Field("grd_Rows", "Rows", typeof(GridLayoutGroup), typeof(GridDataField));
		dds.stringFields.Add(new StringDataSourceType { key = "Score", value = "7", Updatable = true });
		foreach (var key in new[] { "Icon", "Badge" })
			dds.spriteFields.Add(new SpriteDataSourceType { key = key, value = Skadi<SkadiSprite>("coin", "art") });
		dds.prefabFields.Add(new PrefabDataSourceType { key = "Popup", value = Skadi<SkadiPrefab>("FTUEMenu", "ui") });
		rows.prefab = Skadi<SkadiPrefab>("HomeMenu", "ui");
		dds.dataFields.Add(new ScriptableObjectDataSourceType { key = "Rows", value = rows });
		return menu.AddComponent<DataSourceDynamicProvider>();
	}

	[Fact]
	public void AProviderBindsItsFieldsAndRefreshesOneAfterSetData()
	{
		Game.Reset();
		var rows = ScriptableObject.CreateInstance<GridLayoutData>();
		rows.data.Add(new GridDataObject { dds = HomeData("12") });
		var dds = ScriptableObject.CreateInstance<DynamicDataSource>();
		var dsp = Menu(dds, rows);
		int screenClicks = 0;
		dds.RegisterUIInteraction("OnScreenClick", () => screenClicks++);

		dsp.SetSource(dds);
		Assert.False(dsp.IsReady());
		dsp.OnTrigger(dds, "Popup", null);
		Player.Frames(3);
		Assert.True(dsp.IsReady());
		var screen = Player.Screen();
		Assert.Contains("txt_Score: \"7\"", screen);
		Assert.Contains("img_Icon: image coin", screen);
		Assert.DoesNotContain("ctn_Panel", screen);
		Assert.Contains("txt_HighScore: \"12\"", screen);
		Player.Click("btn_Screen");
		Assert.Equal(1, screenClicks);

		dsp.OnTrigger(dds, "Panel");
		dds.SetData("Score", "42");
		dds.SetData("Icon", Skadi<SkadiSprite>("logo", "art"));
		dds.SetData("Badge", Skadi<SkadiSprite>("logo", "art"));
		dsp.OnRefresh("icon");
		Player.Frames(2);
		screen = Player.Screen();
		Assert.Contains("ctn_Panel", screen);
		Assert.Contains("txt_Score: \"42\"", screen);
		Assert.Contains("img_Icon: image logo", screen);
		Assert.Contains("img_Badge: image coin", screen);

		dsp.ReRegister();
		dsp.OnRefresh();
		Player.Frames(2);
		screen = Player.Screen();
		Assert.Contains("img_Badge: image logo", screen);
		Assert.Contains("txt_HighScore: \"12\"", screen);
		Assert.True(dsp.IsReady()); // the cells' fields stay with the cells' own providers
	}

	[Fact]
	public void AGridBuildsOneCellPerEntryAndCallsBackOnceABuild()
	{
		Game.Reset();
		var rows = ScriptableObject.CreateInstance<GridLayoutData>();
		var done = new int[3];
		for (int i = 0; i < done.Length; i++) {
			int index = i;
			rows.data.Add(new GridDataObject { dds = HomeData((i * 10).ToString()), ToDoWhenFinished = () => done[index]++ });
		}
		var dds = ScriptableObject.CreateInstance<DynamicDataSource>();
		var dsp = Menu(dds, rows);
		var loaded = 0;
		dsp.NotifyCallbackOnAsyncLoadCompleteForSourceField("Rows", (field, obj) => loaded++);

		dsp.SetSource(dds);
		Player.Frames(3);
		var grid = dsp.GetObjectWithSourceField("Rows").transform;
		Assert.Equal(3, grid.childCount);
		Assert.Equal(new[] { "0", "10", "20" }, rows.data.Select(d => d.obj.transform.Find("txt_HighScore").GetComponent<Text>().text));
		Assert.All(rows.data, d => Assert.Same(grid, d.obj.transform.parent));
		Assert.Equal(new[] { 1, 1, 1 }, done);
		Assert.Equal(1, loaded);

		dsp.OnRefresh("Rows");
		Player.Frames(3);
		Assert.Equal(3, grid.childCount);
		Assert.Equal(new[] { 2, 2, 2 }, done);
		Assert.Equal(2, loaded);
	}

	[Fact]
	public void SkadiDescriptorsLoadFromTheirBundleAndOnlyLogAMissingAsset()
	{
		using var logs = new MenuTests.Logs();
		Game.Reset();
		IapDefData data = null;
		GameObject prefab = null;
		Sprite sprite = null;
		int missing = 0;
		Skadi<SkadiData>("IapDefData", "game").SetAssetAsync<IapDefData>(d => data = d);
		Skadi<SkadiPrefab>("HomeMenu", "ui").SetAssetAsync(p => prefab = p);
		Skadi<SkadiSprite>("coin", "art").SetAssetAsync(s => sprite = s);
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
		AssetBundleManager.UnInitialize();
		var dlc = new GameObject("DLCManager", typeof(DLCManager)).GetComponent<DLCManager>();
		int first = 0;
		dlc.SetDownloadCompleteCallback(() => first++);
		dlc.Download(new DLCBundle(Utility.GetPlatformName(), true));
		dlc.Download(new DLCBundle(Utility.GetPlatformName(), true));
		Player.Wait(1);
		Assert.Equal(1, first);
		var names = AssetBundleManager.AssetBundleManifestObject.GetAllAssetBundles();
		Assert.Contains("ui", names);
		Assert.Equal(names.Append("Android").OrderBy(n => n), dlc.DLCBundles.Keys.OrderBy(n => n));
		Assert.False(dlc.isDownloading() || dlc.isCheckingCache());

		dlc.Download(new DLCBundle("art"));
		Player.Wait(1);
		Assert.Equal(1, first);
	}
}
