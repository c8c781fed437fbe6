using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class EngineTests
{
	[Fact]
	public void FirstLoadLoadsTheInitialiserAfterFiveFrames()
	{
		Game.Reset();
		var asked = new List<string>();
		// Records every scene name asked for; only Boot builds anything, an object with FirstLoad.
		Engine.SceneBuilder = name => {
			asked.Add(name);
			if (name == "Boot") new GameObject("Boot", typeof(FirstLoad));
		};
		SceneManager.LoadScene("Boot");
		Player.Frames(5);
		Assert.Equal(new[] { "Boot" }, asked);
		// The sixth frame brings the Initialiser load, and no FirstLoad outlives the switch.
		Player.Frames(1);
		Assert.Equal(new[] { "Boot", "Initialiser" }, asked);
		Assert.Null(Object.FindObjectOfType<FirstLoad>());
	}

	[Fact]
	public void SceneLoaderLoadsBehindTheFaderAndUnloadsOnTheNextLoad()
	{
		Game.Reset();
		// The Initialiser gets the fader, a loading message with its text, a logo and the loader.
		// HomeScene also makes a Keeper kept across loads, and any other scene gets one object
		// named after it.
		Engine.SceneBuilder = name => {
			if (name == "Initialiser") {
				new GameObject("Fader", typeof(Image), typeof(FadeSprite));
				new GameObject("TMP", typeof(TextMeshProUGUI)).transform.SetParent(new GameObject("loadingmessage").transform);
				new GameObject("Logo");
				new GameObject("SceneLoader", typeof(SceneLoader));
			} else if (name == "HomeScene") {
				new GameObject("HomeThing");
				Object.DontDestroyOnLoad(new GameObject("Keeper"));
			} else {
				new GameObject(name + "Thing");
			}
		};
		SceneManager.LoadScene("Initialiser");
		Player.Frames(1);
		var loader = Object.FindObjectOfType<SceneLoader>();
		var fader = GameObject.Find("Fader").GetComponent<Image>();

		loader.LoadScene("HomeScene");
		// Five frames in, the fader is partway opaque and HomeScene is not built yet.
		Player.Frames(5);
		Assert.Null(GameObject.Find("HomeThing"));
		Assert.InRange(fader.color.a, 0.1f, 0.9f);
		// After 0.6 s the fader is fully opaque and HomeScene is built and active. Two scenes are
		// loaded, so it was added beside the Initialiser rather than replacing it.
		Player.Wait(0.6f);
		Assert.NotNull(GameObject.Find("HomeThing"));
		Assert.Equal(1f, fader.color.a);
		Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
		Assert.Equal(2, SceneManager.sceneCount);

		// SceneIsReady fades back out, then hides the fader and removes the logo.
		loader.SceneIsReady();
		Player.Wait(0.6f);
		Assert.False(fader.gameObject.activeSelf);
		Assert.Null(GameObject.Find("Logo"));

		// The next load unloads HomeScene, while the Keeper and the loader survive; the count
		// stays at two.
		loader.LoadScene("StoreScene");
		Player.Wait(1f);
		Assert.Null(GameObject.Find("HomeThing"));
		Assert.NotNull(GameObject.Find("StoreSceneThing"));
		Assert.NotNull(GameObject.Find("Keeper"));
		Assert.True(loader);
		Assert.Equal("StoreScene", SceneManager.GetActiveScene().name);
		Assert.Equal(2, SceneManager.sceneCount);
	}

	[Fact]
	public void TextShrinkScalesItsParentTriggersOnceAndGoes()
	{
		Game.Reset();
		var cell = new GameObject("cell");
		var shrink = new GameObject("shrink").AddComponent<TextShrink>();
		// Tangents of −1 at both keys match the straight line from 1 down to 0, so the curve is
		// linear. A scale of 0.6 after twelve frames therefore means 0.4 of the curve has passed.
		shrink.scale = new AnimationCurve(new Keyframe(0f, 1f, -1f, -1f), new Keyframe(1f, 0f, -1f, -1f));
		shrink.transform.parent = cell.transform;
		int fired = 0;
		shrink.Init(() => fired++);

		Player.Frames(12);
		Assert.Equal(0.6f, cell.transform.localScale.x, 2);
		Assert.Equal(0, fired);
		Player.Frames(4);
		Assert.Equal(1, fired);
		Player.Frames(20);
		Assert.Equal(1, fired);
		// A destroyed object compares equal to null through Unity's overloaded ==, so this shows
		// TextShrink removed itself while the parent it scaled remains.
		Assert.True(shrink == null);
		Assert.True(cell);
	}

	[Fact]
	public void AudioFadeOutFadesAndStopsTheSource()
	{
		Game.Reset();
		var go = new GameObject("AudioManager");
		var source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip();
		source.volume = 0.8f;
		source.Play();
		var audio = go.AddComponent<AudioManager>();
		audio.sfxAudioSource = source;
		audio.numAudioSource_sfx = 1;
		// Both fields are set before this first frame lets AudioManager start with them.
		Player.Frames(1);

		audio.Stop2DAudioOnSourcePool(AudioManager.MixerGroupType.Sfx);
		// The fade has already lowered the volume on the call itself, but the source still plays.
		Assert.InRange(source.volume, 0.1f, 0.7f);
		Assert.True(source.isPlaying);
		Player.Frames(5);
		// Five frames later the source is stopped and its volume is back at the 0.8 it started
		// with.
		Assert.False(source.isPlaying);
		Assert.Equal(0.8f, source.volume);
	}

	[Fact]
	public void AnimCompleteThroughAnimEventCallbackDestroysTheParent()
	{
		Game.Reset();
		var wrapper = new GameObject("wrapper");
		var holder = new GameObject("holder", typeof(DestroyMeOnAnimCompleteEvent));
		holder.transform.SetParent(wrapper.transform);
		var anim = new GameObject("anim", typeof(AnimEventCallback));
		anim.transform.SetParent(holder.transform);
		var callback = anim.GetComponent<AnimEventCallback>();

		// Any event name other than animcomplete is ignored.
		callback.NewEvent("SomethingElse");
		Player.Frames(1);
		Assert.True(wrapper);
		callback.NewEvent("animcomplete");
		Player.Frames(1);
		// animcomplete removes the holder's parent, and with it everything under that parent.
		Assert.True(wrapper == null && holder == null && anim == null);
	}
}
