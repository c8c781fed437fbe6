/*
 * Exercises helper libraries directly, with no menus: localisation lookups, string and clock
 * utilities, component walks over a parent and child, merging a config with parsed JSON, and
 * file-backed world storage whose promise callbacks run before the asserts that read them.
 */
using System;
using System.IO;
using FullSerializer;
using UnityEngine;
using Xunit;

public class LibsTests
{
	[Fact]
	public void TermsGiveTheirEnglishTextAndUnknownKeysThemselves()
	{
		Game.Reset();
		// No term of the language source holds a {0}: the argument finds nothing to fill.
		Assert.Equal("You", StringUtil.GetLocalizedString("MNU_You", 3));
		Assert.Equal("Anonymous", LocalisationUtil.GetLocalizedString("MNU_Anonymous", 3));
		// An unknown key comes back unchanged.
		Assert.Equal("NO_SUCH_TERM", StringUtil.TryGetLocalizedString("NO_SUCH_TERM"));
		Assert.Equal("NO_SUCH_TERM", LocalisationUtil.TryGetLocalizedString("NO_SUCH_TERM"));
	}

	[Fact]
	public void TheUtilitiesIncrementANameTellTwelveHourTimeAndFindEachComponentOnce()
	{
		Game.Reset();
		// Only the first run of digits goes up: 7 becomes 8, the second 7 stays.
		Assert.True(StringUtil.IncrementNameWIP("shot7_7.png", out string next));
		Assert.Equal("shot8_7.png", next);
		// 300 seconds is 0:05 after midnight; 45000 seconds is 12.5 hours, so 12:30 pm.
		Assert.Equal("12:05:00 am", TimeUtil.SecondsToNiceClockString(300, false, true));
		Assert.Equal("12:30:00 pm", TimeUtil.SecondsToNiceClockString(45000, false, true));

		var parent = new GameObject("parent", typeof(AudioSource));
		new GameObject("child", typeof(AudioSource)).transform.SetParent(parent.transform);
		int played = 0;
		// Visits the parent's source and the child's: 2 in all.
		parent.ForEachComponent<AudioSource>(s => played++);
		Assert.Equal(2, played);
		Assert.Equal(2, parent.GetComponentsWhere<AudioSource>(s => true).Length);
	}

	[Fact]
	public void MergeOverwritesOnlyTheFieldsTheStatusDataNames()
	{
		var config = new ClientServerConfig { storeUrl = "store", rateUrl = "rate", offersEnabled = true };
		var merged = config;
		// The JSON names only maintenance and rateUrl; every other field keeps config's value, and
		// config itself stays unchanged.
		ClientServerConfigExtensions.Merge(config, fsJsonParser.Parse("{\"maintenance\":true,\"rateUrl\":\"new\"}"), ref merged);
		Assert.True(merged.maintenance && merged.offersEnabled && !merged.updateRequired);
		Assert.Equal("store new", merged.storeUrl + " " + merged.rateUrl);
		Assert.False(config.maintenance);
	}

	[Fact]
	public void AFileStorageSaveResolvesAndAMissingDocumentRejects()
	{
		Game.Reset();
		string dir = Path.Combine(Game.NewFolder(), "world");
		var storage = new FileGameWorldStorage(dir, false);
		bool saved = false;
		Exception missing = null;
		storage.PushDataToPath("level.json", "{\"level\":3}").Then(r => saved = r.value);
		storage.FetchDocumentAtPath("nothing", null).Catch(e => missing = e);
		Assert.True(saved);
		// Stored as level.txt rather than level.json, pretty-printed; line endings are normalised
		// before comparing.
		Assert.Equal("{\n    \"level\" : 3\n}", File.ReadAllText(Path.Combine(dir, "level.txt")).Trim().ReplaceLineEndings("\n"));
		// A missing path rejects with FileNotFoundException.
		Assert.IsType<FileNotFoundException>(missing);
	}
}
