/*
 * Loads a prefab asynchronously, instantiates it and parents it to a given transform or to the
 * first MainCanvas found. Then it calls the optional callback with the new object.
 */
using System;
using UnityEngine;

public static class UIUtils
{
    public static void CreateUI(SkadiPrefab prefab, Action<GameObject> uponCreation = null)
    {
        if (prefab)
        {
            prefab.SetAssetAsync((o) =>
            {
                GameObject menu = GameObject.Instantiate(o);
                ParentToCanvas(menu);
                if (uponCreation != null) {
                    uponCreation(menu);
                }
            });
        }
    }

    public static void ParentToCanvas(GameObject menu, Transform parentCanvas = null)
    {
        if (parentCanvas != null)
        {
            // Passing false keeps the object's local position, rotation and scale relative to its
            // new parent instead of its world placement.
            menu.transform.SetParent(parentCanvas, false);
        }
        else
        {
            menu.transform.SetParent(GetCanvasTransform(), false);
        }
    }

    static Transform GetCanvasTransform()
    {
        return GameObject.FindObjectOfType<MainCanvas>().transform;
    }

    public static void MoveToFront(GameObject menu)
    {
        // In a Canvas, later siblings are drawn over earlier ones, so the last sibling is drawn on
        // top.
        menu.transform.SetAsLastSibling();
    }
}
