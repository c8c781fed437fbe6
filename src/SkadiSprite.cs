/*
 * Loads the assetBundle entry named name and hands action a Sprite from the load callback,
 * building one from a texture with the stored pivot and border when needed. A missing asset is
 * logged and action is skipped. An exception from the conversion or from action is logged, and the
 * loaded object is destroyed with DestroyImmediate.
 */
using System;
using UnityEngine;
using AssetBundles;

public class SkadiSprite : Skadi
{
    [ReadOnly]
    public Vector2 pivot;

    [ReadOnly]
    public Vector4 border;

    public void SetAssetAsync(Action<Sprite> action)
    {
        bool isBundleBuild = true;
        if (isBundleBuild) // local load, or bundle load?
        {
            AssetBundleManager.Instance.LoadAssetFromBundle(typeof(Sprite), assetBundle, name, (obj) =>
            {

                if (obj == null)
                {
                    Debug.LogError("#DLC#" + __FUNCTION_._ + " Asset: " + name + ", from bundle: " + assetBundle + " was not found, is it pakaged?");
                    return;
                }

                try
                {
                    action.Invoke(ConvertToSprite(obj, pivot, border));
                }
                catch(Exception e)
                {
                    Debug.LogError("error setting skadi sprite asset " + name + ", Check the call stack, could be gameobject was destroyed immediately after starting the load\n" + e);
                    UnityEngine.Object.DestroyImmediate(obj);
                }
            });
        }
    }

    /// <summary>
    /// A Texture2D becomes a new sprite over the whole texture, e.g. 256x128 gives
    /// Rect(0,0,256,128), at 100 pixels per unit with a tight mesh; an existing Sprite is returned
    /// unchanged with pivot and border ignored, and other types give null.
    /// </summary>
    public static Sprite ConvertToSprite(UnityEngine.Object obj, Vector2 pivot, Vector4 border)
    {
        Sprite sprite = null;
        if (obj is Texture2D)
        {
            Texture2D tex = obj as Texture2D;
            sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 100.0f, 0, SpriteMeshType.Tight, border);
        }
        else if (obj is Sprite)
        {
            sprite = obj as Sprite;
        }

        return sprite;
    }

}
