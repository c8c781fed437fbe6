// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the host's Engine.SceneBuilder.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal readonly SceneData data;

		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data == null ? null : data.name; } }

		/// <summary>
		/// Unity gives the scene asset's real path. Here the path is built under Assets/Scenes from
		/// the scene's name.
		/// </summary>
		public string path { get { return data == null ? string.Empty : "Assets/Scenes/" + data.name + ".unity"; } }

		/// <summary>No scene is in the build settings here.</summary>
		public int buildIndex { get { return -1; } }

		public bool isLoaded { get { return data != null && data.loaded; } }

		public bool IsValid() { return data != null; }

		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }

		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }

		public override bool Equals(object other) { return other is Scene s && s == this; }

		public override int GetHashCode() { return data == null ? 0 : data.handle; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return Engine.scenes.Count; } }

		public static Scene GetSceneAt(int index) { return new Scene(Engine.scenes[index]); }

		public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

		public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.FirstOrDefault(s => s.name == name)); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) {
				Debug.LogError("SceneManager.SetActiveScene failed; invalid scene");
				return false;
			}
			var old = Engine.activeScene;
			Engine.activeScene = scene.data;
			if (old != scene.data && activeSceneChanged != null) activeSceneChanged(new Scene(old), scene);
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueLoad(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.QueueLoad(sceneName, mode); }

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var scene = GetSceneByName(sceneName);
			if (!scene.isLoaded) {
				Debug.LogError("Scene to unload is invalid: " + sceneName);
				return null;
			}
			// Unity refuses to unload the last loaded scene. This stub queues the unload anyway,
			// and once it runs, GetActiveScene gives an invalid scene.
			return Engine.QueueUnload(scene.data);
		}

		internal static void RaiseLoaded(SceneData s, LoadSceneMode mode) { if (sceneLoaded != null) sceneLoaded(new Scene(s), mode); }

		internal static void RaiseUnloaded(SceneData s) { if (sceneUnloaded != null) sceneUnloaded(new Scene(s)); }

		internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
	}
}
