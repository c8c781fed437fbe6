using System;
using UnityEngine;

/// <summary>
/// A keyed colour of a DynamicDataSource or a SkinPalette. Value must be given a Color.
/// </summary>
[Serializable]
public class ColourDataSourceType
{
    public string key;
    public Color value;

    public string Key { get { return key; } set { key = value; } }

    public object Value { get { return value; } set { this.value = (Color)value; } }
}
