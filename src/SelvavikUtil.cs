using UnityEngine;

public static class SelvavikUtil
{
    /// <summary>
    /// Folds a 32 bit hash into 0..65535, keeping bits from both halves.
    /// </summary>
    public static int ShrinkHash(int hash)
    {
        return (hash ^ (hash >> 16)) & 0xFFFF;
    }

    /// <summary>
    /// The same on every run for this device, unlike string.GetHashCode.
    /// </summary>
    public static int DeviceHash()
    {
        int hash = 0;
        foreach (char c in SystemInfo.deviceUniqueIdentifier) {
            hash = hash * 31 + c;
        }
        return ShrinkHash(hash);
    }
}
