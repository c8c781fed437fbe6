/*
 * ScriptableObject recording an asset's name, path, guid and bundle; Unload asks
 * AssetBundleManager to unload that bundle, and LoadAsset returns null.
 */
using System;
using UnityEngine;
using AssetBundles;

public class Skadi : ScriptableObject
{
    [ReadOnly]
    public string name;

    [ReadOnly]
    public string fullPath;

    [ReadOnly]
    public string guid;

    [ReadOnly]
    public string assetBundle;

    public void Unload()
    {
        AssetBundleManager.UnloadAssetBundle(assetBundle, false);
    }

    public UnityEngine.Object LoadAsset()
    {
        return null; 
    }
}
