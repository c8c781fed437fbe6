/*
 * Stores keyed values of five kinds as a ScriptableObject asset: strings, sprites, prefabs,
 * scriptable objects and colours. It also keeps a runtime table of named actions. GetData<T> and
 * GetDataSourceType<T> pick a per-kind lookup from T; the first returns the stored value and the
 * second the whole entry. Lookups scan their list in order and take the first match, ignoring case
 * everywhere except GetStringDataSourceType. Colour lookups fall back to the default palette, and
 * the SetData overloads overwrite the first matching entry's value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DynamicDataSource", menuName = "ScriptableObjects/DynamicUI/DynamicDataSource", order = 1)]
public class DynamicDataSource : ScriptableObject
{
    public List<StringDataSourceType> stringFields = new List<StringDataSourceType>();
    public List<SpriteDataSourceType> spriteFields = new List<SpriteDataSourceType>();
    public List<PrefabDataSourceType> prefabFields = new List<PrefabDataSourceType>();
    public List<ScriptableObjectDataSourceType> dataFields = new List<ScriptableObjectDataSourceType>();
    public SkinPalette defaultColourFields;
    public List<ColourDataSourceType> colourFields = new List<ColourDataSourceType>();

    /// <summary>
    /// Unity does not serialize Dictionary fields, so this table exists only at runtime and is
    /// filled through RegisterUIInteraction.
    /// </summary>
    Dictionary<string, Action> uiInteractions = new Dictionary<string, Action>();

    /// <summary>
    /// Returns null for a null, empty or unregistered id, because TryGetValue leaves act null on a
    /// miss.
    /// </summary>
    public Action GetActionToRun(string id)
    {
        Action act = null;
        if (!string.IsNullOrEmpty(id)) {
            uiInteractions.TryGetValue(id, out act);
        }
        return act;
    }

    /// <summary>
    /// If an id is already registered, the first action is kept and the new one is ignored, so
    /// replacing an action needs UnRegisterUIInteraction first. Null or empty ids are ignored.
    /// </summary>
    public void RegisterUIInteraction(string id, Action action)
    {
        Action old = null;
        if (!string.IsNullOrEmpty(id) && !uiInteractions.TryGetValue(id, out old)) {
            uiInteractions.Add(id, action);
        }
    }

    /// <summary>
    /// Removing an id that is absent, null or empty does nothing.
    /// </summary>
    public void UnRegisterUIInteraction(string id)
    {
        Action old = null;
        if (!string.IsNullOrEmpty(id) && uiInteractions.TryGetValue(id, out old)) {
            uiInteractions.Remove(id);
        }
    }

    /// <summary>
    /// The lookup is chosen by the exact type of T, so subclasses of ScriptableObject and other
    /// types return null. For Color, the result is a boxed Color from GetColourData and is never
    /// null.
    /// </summary>
    public object GetData<T>(string _fieldName)
    {
        Type dataType = typeof(T);
        if (dataType == typeof(string)) { // Strings
            return GetStringData(_fieldName);
        } else if (dataType == typeof(SkadiSprite)) { // Sprites
            return GetSpriteData(_fieldName);
        } else if (dataType == typeof(SkadiPrefab)) { // Prefabs
            return GetPrefabData(_fieldName);
        } else if(dataType == typeof(ScriptableObject)){ // Scriptable objects
            return GetScriptableObjectData(_fieldName);
        } else if (dataType == typeof(Color)) { // Colors
            return GetColourData(_fieldName);
        }
        return null;
    }

    /// <summary>
    /// Uses the same dispatch as GetData but returns the matching entry rather than its value, so
    /// callers can read entry flags such as Updatable or Localise.
    /// </summary>
    public object GetDataSourceType<T>(string _fieldName)
    {
        Type dataType = typeof(T);
        if (dataType == typeof(string))
        { // Strings
            return GetStringDataSourceType(_fieldName);
        }
        else if (dataType == typeof(SkadiSprite))
        { // Sprites
            return GetSpriteDataSourceType(_fieldName);
        }
        else if (dataType == typeof(SkadiPrefab))
        { // Prefabs
            return GetPrefabDataSourceType(_fieldName);
        }
        else if (dataType == typeof(ScriptableObject))
        { // Scriptable objects
            return GetScriptableObjectDataSourceType(_fieldName);
        }
        else if (dataType == typeof(Color))
        { // Colors
            return GetColourDataSourceType(_fieldName);
        }
        return null;
    }

    public object GetStringDataSourceType(string _fieldName)
    {
        for (int i = 0; i < stringFields.Count; ++i) {
            // This lookup compares keys with ==, so it is case-sensitive, unlike every other
            // lookup here. For example, "Title" does not find an entry keyed "title".
            if (stringFields[i].key == _fieldName) {
                return stringFields[i];
            }
        }
        return null;
    }

    public object GetSpriteDataSourceType(string _fieldName)
    {
        for (int i = 0; i < spriteFields.Count; ++i) {
            if (string.Equals(spriteFields[i].key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                return spriteFields[i];
            }
        }
        return null;
    }

    public object GetScriptableObjectDataSourceType(string _fieldName)
    {
        for (int i = 0; i < dataFields.Count; ++i) {
            if (string.Equals(dataFields[i].key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                return dataFields[i];
            }
        }
        return null;
    }

    public object GetPrefabDataSourceType(string _fieldName)
    {
        for (int i = 0; i < prefabFields.Count; ++i) {
            if (string.Equals(prefabFields[i].key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                return prefabFields[i];
            }
        }
        return null;
    }

    public object GetColourDataSourceType(string _fieldName)
    {
        for (int i = 0; i < colourFields.Count; ++i) {
            if (string.Equals(colourFields[i].key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                return colourFields[i];
            }
        }
        // The palette is searched only when no colour entry matches, so a local entry with the
        // same key overrides the palette's.
        if (defaultColourFields != null) {
            for (int i = 0; i < defaultColourFields.skinColors.Count; ++i) {
                if (string.Equals(defaultColourFields.skinColors[i].Key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                    return defaultColourFields.skinColors[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A found but empty value counts as missing: the method logs an error and returns
    /// "**NOT_FOUND". A null or empty field name returns "**NOT_FOUND" without logging, so the
    /// result is never null.
    /// </summary>
    public object GetStringData(string _fieldName)
    {
        if (!string.IsNullOrEmpty(_fieldName)) {
            string dataToReturn = null;
            for (int i = 0; i < stringFields.Count; ++i) {
                if (string.Equals(stringFields[i].key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                    dataToReturn = stringFields[i].value;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(dataToReturn)) {
                return dataToReturn;
            }
            Debug.LogError("Data Source " + name + " does not contain a value for the key: " + _fieldName);
        }
        return "**NOT_FOUND";
    }

    public void SetData(string key, string val)
    {
        for (int i = 0; i < stringFields.Count; ++i) {
            // Only entries flagged Updatable accept the write. If the first case-insensitive match
            // is not Updatable, the loop keeps looking at later entries; a missing key changes
            // nothing.
            if (stringFields[i].Updatable && string.Equals(stringFields[i].key, key, StringComparison.OrdinalIgnoreCase)) {
                stringFields[i].value = val;
                break;
            }
        }
    }

    /// <summary>
    /// Logs an error and returns null when no key matches or the match holds null. A null or empty
    /// name returns null without logging.
    /// </summary>
    public object GetSpriteData(string _fieldName)
    {
        if (!string.IsNullOrEmpty(_fieldName)) {
            object dataToReturn = null;
            for (int i = 0; i < spriteFields.Count; ++i) {
                if (string.Equals(spriteFields[i].Key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                    dataToReturn = spriteFields[i].Value;
                    break;
                }
            }
            if (dataToReturn != null) {
                return dataToReturn;
            }
            Debug.LogError("Data Source " + name + " does not contain a value for the key: " + _fieldName);
        }
        return null;
    }

    /// <summary>
    /// Unlike the string overload, this does not check Updatable, and a missing key changes
    /// nothing.
    /// </summary>
    public void SetData(string key, SkadiSprite val)
    {
        for (int i = 0; i < spriteFields.Count; ++i) {
            if (string.Equals(spriteFields[i].key, key, StringComparison.OrdinalIgnoreCase)) {
                spriteFields[i].value = val;
                break;
            }
        }
    }

    /// <summary>
    /// Follows the same miss rules as GetSpriteData: null after a logged error, or null without
    /// logging for an empty name.
    /// </summary>
    public object GetPrefabData(string _fieldName)
    {
        if (!string.IsNullOrEmpty(_fieldName)) {
            object dataToReturn = null;
            for (int i = 0; i < prefabFields.Count; ++i) {
                if (string.Equals(prefabFields[i].Key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                    dataToReturn = prefabFields[i].Value;
                    break;
                }
            }
            if (dataToReturn != null) {
                return dataToReturn;
            }
            Debug.LogError("Data Source " + name + " does not contain a value for the key: " + _fieldName);
        }
        return null;
    }

    public void SetData(string key, SkadiPrefab val)
    {
        for (int i = 0; i < prefabFields.Count; ++i) {
            if (string.Equals(prefabFields[i].key, key, StringComparison.OrdinalIgnoreCase)) {
                prefabFields[i].value = val;
                break;
            }
        }
    }

    public object GetScriptableObjectData(string _fieldName)
    {
        if (!string.IsNullOrEmpty(_fieldName)) {
            object dataToReturn = null;
            for (int i = 0; i < dataFields.Count; ++i) {
                if (string.Equals(dataFields[i].Key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                    dataToReturn = dataFields[i].Value;
                    break;
                }
            }
            if (dataToReturn != null) {
                return dataToReturn;
            }
            Debug.LogError("Data Source " + name + " does not contain a value for the key: " + _fieldName);
        }
        return null;
    }

    public void SetData(string key, ScriptableObject val)
    {
        for (int i = 0; i < dataFields.Count; ++i) {
            if (string.Equals(dataFields[i].key, key, StringComparison.OrdinalIgnoreCase)) {
                dataFields[i].value = val;
                break;
            }
        }
    }

    /// <summary>
    /// Searches colourFields first, then the default palette. For example, a key found only in the
    /// palette returns the palette colour. A key found in neither logs an error and returns
    /// Color.white, and a null or empty name returns white without logging.
    /// </summary>
    public Color GetColourData(string _fieldName)
    {
        if (!string.IsNullOrEmpty(_fieldName)) {
            object dataToReturn = null;
            for (int i = 0; i < colourFields.Count; ++i) {
                if (string.Equals(colourFields[i].Key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                    dataToReturn = colourFields[i].Value;
                    break;
                }
            }
            if (dataToReturn == null && defaultColourFields != null) {
                for (int i = 0; i < defaultColourFields.skinColors.Count; ++i) {
                    if (string.Equals(defaultColourFields.skinColors[i].Key, _fieldName, StringComparison.OrdinalIgnoreCase)) {
                        dataToReturn = defaultColourFields.skinColors[i].Value;
                        break;
                    }
                }
            }
            if (dataToReturn != null) {
                return (Color)dataToReturn;
            }
            Debug.LogError("Data Source " + name + " does not contain a value for the key: " + _fieldName);
        }
        return Color.white;
    }

    /// <summary>
    /// Only colourFields are written. A key that exists only in the default palette is neither
    /// changed nor added, so GetColourData keeps returning the palette value.
    /// </summary>
    public void SetData(string key, Color val)
    {
        for (int i = 0; i < colourFields.Count; ++i) {
            if (string.Equals(colourFields[i].key, key, StringComparison.OrdinalIgnoreCase)) {
                colourFields[i].value = val;
                break;
            }
        }
    }
}
