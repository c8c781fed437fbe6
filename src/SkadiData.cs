using System;
using UnityEngine;
using AssetBundles;

public class SkadiData : Skadi
{
    /// <summary>
    /// Loads the named asset from its bundle and hands it to action cast to T; a missing asset is
    /// only logged and action is never called.
    /// </summary>
    public void SetAssetAsync<T>(Action<T> action)
    {
        bool isBundleBuild = true;
        if (isBundleBuild) // local load, or bundle load?
        {
            AssetBundleManager.Instance.LoadAssetFromBundle(typeof(T), assetBundle, name, (obj) =>
            {

                if (obj == null)
                {
                    Debug.LogError("#DLC#" + __FUNCTION_._ + " Asset: " + name + ", from bundle: " + assetBundle + " was not found, is it pakaged?");
                    return;
                }

                try
                {
                    action.Invoke(ConvertToScriptableObject<T>(obj));
                }
                catch(Exception e)
                {
                    Debug.LogError("error setting skadi data asset " + name + ", Check the call stack, could be gameobject was destroyed immediately after starting the load\n" + e);
                    // If the callback throws, the loaded object is destroyed so it is not left
                    // behind.
                    UnityEngine.Object.DestroyImmediate(obj);
                }
                
            });
        }
    }

    /// <summary>
    /// A cast, so T may be the object's own type or any type it derives from or implements.
    /// </summary>
    public static T ConvertToScriptableObject<T>(UnityEngine.Object obj)
    {
        return (T)(object)obj;
    }
}
