using System;

/// <summary>
/// A keyed prefab descriptor of a DynamicDataSource.
/// </summary>
[Serializable]
public class PrefabDataSourceType
{
    public string key;
    public SkadiPrefab value;

    public string Key { get { return key; } set { key = value; } }

    public object Value { get { return value; } set { this.value = value as SkadiPrefab; } }
}
