// Stand-in for Unity's UnityEngine.Resources: assets from Assets/Resources/<path>.json through the content loader.
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return ContentLoader.Load(Path.Combine(Engine.DataPath, "Resources", path)); }

		/// <summary>Loaded assets and live objects, active or not.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var live = Engine.AllSceneObjects().SelectMany(go => go.Components.Prepend<Object>(go));
			return ContentLoader.loaded.Concat(Engine.LiveScriptableObjects).Concat(live).OfType<T>().Where(o => o != null).Distinct().ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}
}
