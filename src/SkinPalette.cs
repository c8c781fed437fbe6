/*
 * A ScriptableObject asset storing a serialized list of ColourDataSourceType entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SkinPalette : ScriptableObject
{
	public List<ColourDataSourceType> skinColors;
}
