using System;

/// <summary>
/// A keyed sprite descriptor of a DynamicDataSource.
/// </summary>
[Serializable]
public class SpriteDataSourceType
{
    public string key;
    public SkadiSprite value;

    public string Key { get { return key; } set { key = value; } }

    public object Value { get { return value; } set { this.value = value as SkadiSprite; } }
}
