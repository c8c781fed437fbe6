/*
 * Bundles a SkadiPrefab, a key and a list of entries, each pairing a GameObject, its
 * DynamicDataSource and a callback for when it finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridDataObject
{
    public GameObject obj;
    public DynamicDataSource dds;
    public System.Action ToDoWhenFinished;
}

public class GridLayoutData : ScriptableObject
{
    public SkadiPrefab prefab;
    public List<GridDataObject> data;

    public string key = string.Empty;

    public GridLayoutData()
    {
        data = new List<GridDataObject>();
    }
}
