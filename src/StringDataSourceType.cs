using System;
using UnityEngine;

/// <summary>
/// A keyed string of a DynamicDataSource. Only an Updatable entry takes new text at run time, and a
/// Localise entry holds a localisation term rather than the text itself.
/// </summary>
[Serializable]
public class StringDataSourceType
{
    public string key;
    public string value;
    [SerializeField]
    private bool updatable;
    [SerializeField]
    private bool localise;

    public string Key { get { return key; } set { key = value; } }

    public object Value { get { return value; } set { this.value = value as string; } }

    public bool Updatable { get { return updatable; } set { updatable = value; } }

    public bool Localise { get { return localise; } }
}
