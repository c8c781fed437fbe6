using System;
using UnityEngine;

/// <summary>
/// A keyed asset of a DynamicDataSource: a SkadiData descriptor, grid data, or any other asset.
/// </summary>
[Serializable]
public class ScriptableObjectDataSourceType
{
    public string key;
    public ScriptableObject value;

    public string Key { get { return key; } set { key = value; } }

    public object Value { get { return value; } set { this.value = value as ScriptableObject; } }
}
