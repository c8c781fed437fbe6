using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Hands out assets from the bundles in StreamingAssets. A bundle is opened the first time an
    /// asset of it is asked for and stays open until UnloadAssetBundle or the manager goes.
    /// </summary>
    public class AssetBundleManager : SingletonBehaviour<AssetBundleManager>
    {
        private Dictionary<string, AssetBundleCreateRequest> bundles = new Dictionary<string, AssetBundleCreateRequest>();

        /// <summary>
        /// With a local server DLCManager does not queue the bundles the manifest lists; they are
        /// opened here when first used.
        /// </summary>
        public static bool UseLocalServer { get; set; }

        /// <summary>
        /// Null until an Initialize operation has run, and again after UnInitialize.
        /// </summary>
        public static AssetBundleManifest AssetBundleManifestObject { get; internal set; }

        /// <summary>
        /// The local and the release server are both the StreamingAssets folder in this build, so
        /// this only reports which one is in use.
        /// </summary>
        public static void SetDevelopmentAssetBundleServer()
        {
            Debug.Log("#DLC# " + __FUNCTION_._ + (UseLocalServer ? " local" : " release") + " server, bundles from " + Application.streamingAssetsPath);
        }

        /// <summary>
        /// The operation loads the platform's manifest when a coroutine runs it.
        /// </summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            return new AssetBundleLoadManifestOperation(Utility.GetPlatformName());
        }

        public static void UnInitialize()
        {
            AssetBundleManifestObject = null;
        }

        /// <summary>
        /// Later calls share the first load, unless that failed or the bundle has been unloaded.
        /// </summary>
        internal static AssetBundleCreateRequest LoadAssetBundle(string bundleName)
        {
            AssetBundleCreateRequest request;
            if (!Instance.bundles.TryGetValue(bundleName, out request) || (request.isDone && request.assetBundle == null)) {
                request = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, bundleName));
                Instance.bundles[bundleName] = request;
            }
            return request;
        }

        /// <summary>
        /// With unloadAllLoadedObjects false, assets already taken from the bundle stay alive.
        /// </summary>
        public static void UnloadAssetBundle(string bundleName, bool unloadAllLoadedObjects)
        {
            AssetBundleCreateRequest request;
            if (Instance.bundles.TryGetValue(bundleName, out request)) {
                Instance.bundles.Remove(bundleName);
                if (request.assetBundle != null) {
                    request.assetBundle.Unload(unloadAllLoadedObjects);
                }
            }
        }

        /// <summary>
        /// Calls back once the loads are done, with the asset or with null if it can't be found.
        /// </summary>
        public void LoadAssetFromBundle(Type type, string bundleName, string assetName, Action<UnityEngine.Object> callback)
        {
            StartCoroutine(LoadAsset(new AssDef(type, new AssetBundleLoadAssetOperation(bundleName, assetName, type), callback)));
        }

        private IEnumerator LoadAsset(AssDef def)
        {
            yield return def.operation;
            def.action(def.operation.GetAsset());
        }
    }
}
