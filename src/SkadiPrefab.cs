/*
 * Loads the asset named name from the assetBundle bundle as a GameObject and passes it to action
 * in the load callback. A null result is logged and action is not called. An exception from the
 * conversion or from action is logged, and the loaded object is destroyed with DestroyImmediate.
 * isBundleBuild is always true, so the bundle path always runs.
 */
using System;
using UnityEngine;
using AssetBundles;

public class SkadiPrefab : Skadi
{
    public void SetAssetAsync(Action<GameObject> action)
    {
        bool isBundleBuild = true;
        if (isBundleBuild) // local load, or bundle load?
        {
            AssetBundleManager.Instance.LoadAssetFromBundle(typeof(GameObject), assetBundle, name, (obj) =>
            {

                if (obj == null)
                {
                    Debug.LogError("#DLC#" + __FUNCTION_._ + " Asset: " + name + ", from bundle: " + assetBundle + " was not found, is it pakaged?");
                    return;
                }

                try
                {
                    action.Invoke(ConvertToGO(obj));
                }
                catch(Exception e)
                {
                    Debug.LogError("error setting skadi prefab asset " + name + ", See call stack below, could be gameobject was destroyed immediately after starting the load\n" + e);
                    UnityEngine.Object.DestroyImmediate(obj);
                }
                
            });
        }
    }

    /// <summary>
    /// Anything that is not a GameObject yields null, which is then passed on to action.
    /// </summary>
    public static GameObject ConvertToGO(UnityEngine.Object obj)
    {
        GameObject go = null;
        if (obj is GameObject)
        {
            go = obj as GameObject;
        }

        return go;
    }
}
