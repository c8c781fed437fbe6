/*
 * Stores integer values under lower-cased string keys, so lookups ignore case. Two-part names are
 * joined with a dot, and unset keys read as zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class VarTable : ScopedSingleton<VarTable>, IScopedSingleton
{

    private Dictionary<string, int> intData = new Dictionary<string, int>();

    public void OnDestroy()
    {
        Destroy();
    }

    public void SetInt(string name, string subname, int count)
    {
        string key = GetKey(name, subname); 
        intData[key] = count;
    }

    /// <summary>
    /// Both overloads share one key space: GetInt("Coins", "Gold") and GetInt("coins.gold") read
    /// the same "coins.gold" entry.
    /// </summary>
    public int GetInt(string name, string subname)
    {
        string key = GetKey(name, subname);
        return GetInt(key);
    }

    public int GetInt(string name)
    {
        string key = GetKey(name);
        if (intData.ContainsKey(key))
        {
            return intData[key];
        }

        return 0;
    }

    private string GetKey(string name)
    {
        return name.ToLower();
    }

    private string GetKey(string name, string subname)
    {
        return (name + "." + subname).ToLower();
    }
}
