/*
 * Holds a catalogue of named skins, each pointing to a list of named styles, and tracks which
 * skins are owned and which is active. SetSkin stores the active name and resolves its style list
 * once, so later GetSkinSkadiData lookups search only that cached list. Matching names against the
 * catalogue and its styles ignores case, but ownership checks compare names exactly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Skin
{
    public string name;
    public SkinStyleList skinStyleList;
}

[Serializable]
public class SkinList : ScriptableObject
{
    public List<Skin> skinList;

    public SkinList()
    {
        skinList = new List<Skin>();
    }
}

[Serializable]
public class OwnedSkinsList
{
    public List<string> skins;

    public OwnedSkinsList()
    {
        skins = new List<string>();
    }
}

public class SkinManager : SingletonBehaviour<SkinManager>
{
    public SkinList skinList;
    public OwnedSkinsList ownedSkins;
    public SkadiData skinListData;
    public SkinStyleList currentStyleList;

    public string currentSkin;

    /// <summary>
    /// Default and Dark are unlocked on every start if the catalogue has them. Default becomes
    /// active only when PlayerDataManager reports no skin data.
    /// </summary>
    void Awake()
    {
        UnlockSkinByName("Default");
        UnlockSkinByName("Dark");

        if (!PlayerDataManager.Instance.HasSkinData())
        {
            SetSkin("Default");
        }
    }

    public void SetSkin(string skinName)
    {
        // A name missing from the catalogue leaves currentStyleList null, so GetSkinSkadiData then
        // returns null for every style.
        currentSkin = skinName;
        currentStyleList = GetCurrentSkinStyleList();
    }

    public void SetSkinByIndex(int index)
    {
        Skin skin = GetSkinByIndex(index);
        SetSkin(skin.name);
    }

    public Skin GetSkinByIndex(int index)
    {
        // An index equal to or beyond Count returns null rather than an entry.
        if(index < skinList.skinList.Count)
        {
            return skinList.skinList[index];
        }

        return null;
    }

    public SkinStyleList GetCurrentSkinStyleList()
    {
        for (int i = 0; i < skinList.skinList.Count; i++)
        {
            if (string.Equals(skinList.skinList[i].name, currentSkin, StringComparison.OrdinalIgnoreCase))
            {
                return skinList.skinList[i].skinStyleList;
            }
        }

        return null;
    }

    public SkadiData GetSkinSkadiData(string name)
    {
        if (currentStyleList != null)
        {
            for (int i = 0; i < currentStyleList.styleList.Count; i++)
            {
                if (string.Equals(currentStyleList.styleList[i].name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return currentStyleList.styleList[i].source;
                }
            }
        }

        return null;
    }

    public SkadiData GetSkinSkadiDataByIndex(int index, string name)
    {
        // Reads the catalogue entry directly instead of the cached active list, so styles of a
        // skin other than the active one can be looked up.
        SkinStyleList styleList = skinList.skinList[index].skinStyleList;

        if (styleList != null)
        {
            for (int i = 0; i < styleList.styleList.Count; i++)
            {
                if (string.Equals(styleList.styleList[i].name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return styleList.styleList[i].source;
                }
            }
        }

        return null;
    }

    public void UnlockSkinByIndex(int index)
    {
        Skin skin = GetSkinByIndex(index);

        // Adding only when absent keeps each name at most once in the owned list.
        if (!ownedSkins.skins.Contains(skin.name))
        {
            ownedSkins.skins.Add(skin.name);
        }
    }

    /// <summary>
    /// The owned list receives the name as passed, not the catalogue spelling. Unlocking "dark"
    /// against a catalogue entry "Dark" stores "dark", and OwnsSkin("Dark") does not match it.
    /// </summary>
    void UnlockSkinByName(string name)
    {
        for (int i = 0; i < skinList.skinList.Count; i++)
        {
            if (string.Equals(skinList.skinList[i].name, name, StringComparison.OrdinalIgnoreCase))
            {
                if (!ownedSkins.skins.Contains(name))
                {
                    ownedSkins.skins.Add(name);
                    // Stops after the first addition. If the name is already owned, the loop keeps
                    // scanning without adding anything.
                    break;
                }
            }
        }
    }

    public bool OwnsSkin(string skinName)
    {
        if (ownedSkins.skins.Contains(skinName))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Turns the index into a name and uses the exact-case string check.
    /// </summary>
    public bool OwnsSkin(int index)
    {
        Skin skin = GetSkinByIndex(index);
        return OwnsSkin(skin.name);
    }
}
