/*
 * Looks up the sprite for a square's number value from an Inspector-filled list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NumToSprite
{
    public int num;
    public Sprite sprite;
}

public class NumTable : MonoBehaviour
{
    public List<NumToSprite> numToSpriteList;
    
    /// <summary>
    /// Returns the first entry with a matching num, or null when none matches.
    /// </summary>
    public Sprite GetSpriteFromNum(int num)
    {
        for(int i =0; i < numToSpriteList.Count; i++)
        {
            if(numToSpriteList[i].num == num)
            {
                return numToSpriteList[i].sprite;
            }
        }
        return null;
    }

}
