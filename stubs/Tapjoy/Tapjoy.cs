// Stand-in for the Tapjoy plugin's runtime hooks (TapjoyUnity): holds what TapjoyUnityInit installs; there is no Tapjoy native side.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity
{
	public abstract class TapjoyRuntimeCallbacks
	{
		public virtual string GetFyberUserId() => null;
	}
}

namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		public static void Install() => Debug.Log("Tapjoy: Android binding installed");
	}

	// The scene hooks the plugin would forward to its native side; here they have nowhere to go.
	public static class UnityDependency
	{
		public static Func<int> sceneCount;
		public static Func<UnityCompat.SceneCompat> GetActiveScene;
		public static Func<int, UnityCompat.SceneCompat> GetSceneAt;
		public static Func<object, string> ToJson;

		public static void OnActiveSceneChanged(UnityCompat.SceneCompat oldScene, UnityCompat.SceneCompat newScene) { }
		public static void OnSceneLoaded(UnityCompat.SceneCompat scene, int mode) { }
		public static void OnSceneUnloaded(UnityCompat.SceneCompat scene) { }
	}
}

namespace TapjoyUnity.Internal.UnityCompat
{
	// What the scene hooks would hand to the native side; nothing reads it here.
	public class SceneCompat
	{
		public SceneCompat(Scene scene, bool isValid, int buildIndex, string name, string path) { }
	}
}
