/*
 * Maps power-up types to sprites through a serialized list; GetSprite returns the first entry with
 * a matching type, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerUpSpriteLink
{
    public PowerUpType type;
    public SkadiSprite sprite;
}

public class PowerUpTable : ScriptableObject
{
    public List<PowerUpSpriteLink> Table;

    public SkadiSprite GetSprite(PowerUpType type)
    {
        for (int i = 0; i < Table.Count; i++)
        {
            if (Table[i].type == type)
                return Table[i].sprite;
        }

        return null; //error
    }
}
