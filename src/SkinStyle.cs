/*
 * A named style maps to a SkadiData source. SkinStyleList assets hold these entries, which
 * SkinManager searches by name, ignoring case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinStyle
{
    public string name;
    public SkadiData source;
}

[Serializable]
public class SkinStyleList : ScriptableObject
{
    public List<SkinStyle> styleList;

    public SkinStyleList()
    {
        styleList = new List<SkinStyle>();
    }
}
