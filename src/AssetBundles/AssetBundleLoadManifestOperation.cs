using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Loads the AssetBundleManifest of the manifest bundle into AssetBundleManager, then lets go of
    /// the bundle (DLCManager opens that file by itself as well).
    /// </summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
    {
        public AssetBundleLoadManifestOperation(string bundleName)
            : base(bundleName, "AssetBundleManifest", typeof(AssetBundleManifest))
        {
        }

        public override bool MoveNext()
        {
            if (base.MoveNext()) {
                return true;
            }
            AssetBundleManager.AssetBundleManifestObject = GetAsset() as AssetBundleManifest;
            AssetBundleManager.UnloadAssetBundle(bundleName, false);
            return false;
        }
    }
}
