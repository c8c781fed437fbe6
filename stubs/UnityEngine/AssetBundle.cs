// Stand-in for Unity's AssetBundle, its load requests and AssetBundleManifest: a bundle is a folder of JSON assets.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string folder;

		internal static AssetBundle Open(string path)
		{
			return Directory.Exists(path) ? new AssetBundle { folder = path, name = Path.GetFileName(path.TrimEnd('/')), isAsset = true } : null;
		}

		/// <summary>Done on a later frame; its assetBundle is null when there is no such folder.</summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			var request = new AssetBundleCreateRequest();
			return ContentLoader.Later(request, () => request.assetBundle = Open(path));
		}

		Object LoadAsset(string name, Type type)
		{
			var o = folder == null ? null : ContentLoader.Load(Path.Combine(folder, name));
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) o = go.GetComponent(type);
			return type.IsInstanceOfType(o) ? o : null;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var request = new AssetBundleRequest();
			return ContentLoader.Later(request, () => request.asset = LoadAsset(name, type));
		}

		/// <summary>Objects already loaded from the bundle stay alive either way.</summary>
		public void Unload(bool unloadAllLoadedObjects) { folder = null; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundleManifest : Object
	{
		string[] bundles;

		public string[] GetAllAssetBundles() { return (string[])bundles.Clone(); }
	}
}
