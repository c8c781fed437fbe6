using System;
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Loads one asset of a bundle while a coroutine runs it. GetAsset is null until then, and stays
    /// null if the bundle or the asset is missing.
    /// </summary>
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        protected readonly string bundleName;
        private readonly IEnumerator steps;
        private UnityEngine.Object asset;

        public AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
        {
            this.bundleName = bundleName;
            steps = Load(assetName, type);
        }

        public object Current { get { return steps.Current; } }

        public virtual bool MoveNext()
        {
            return steps.MoveNext();
        }

        public void Reset()
        {
        }

        public UnityEngine.Object GetAsset()
        {
            return asset;
        }

        private IEnumerator Load(string assetName, Type type)
        {
            AssetBundleCreateRequest bundleRequest = AssetBundleManager.LoadAssetBundle(bundleName);
            yield return bundleRequest;
            if (bundleRequest.assetBundle != null) {
                AssetBundleRequest assetRequest = bundleRequest.assetBundle.LoadAssetAsync(assetName, type);
                yield return assetRequest;
                asset = assetRequest.asset;
            }
        }
    }
}
