/*
 * Looks up the sprite for a power-up name from an Inspector-filled list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerupToSprite
{
    public string powerUp;
    public Sprite sprite;
}

public class PowerupTable : MonoBehaviour {

	public List<PowerupToSprite> powerUpList;

    /// <summary>
    /// Returns the first entry whose name matches exactly, or null when none matches.
    /// </summary>
    public Sprite GetSpriteFromName(string powerUp)
    {
        for(int i =0; i < powerUpList.Count; i++)
        {
            if(powerUpList[i].powerUp == powerUp)
            {
                return powerUpList[i].sprite;
            }
        }
        return null;
    }
}
