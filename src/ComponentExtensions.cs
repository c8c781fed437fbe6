/*
 * Copies the writable properties and all fields declared on a component's exact runtime type from
 * another component of that same type onto it. It returns the target, or null when the two types
 * differ.
 */
using UnityEngine;
using System.Reflection;

public static class ComponentExtensions
{
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        System.Type type = comp.GetType();

        if (type != other.GetType()) return null; // type mis-match

        // DeclaredOnly means members inherited from base classes are not copied.
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        PropertyInfo[] pinfos = type.GetProperties(flags);

        foreach (var pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    // A property whose getter or setter throws is skipped, and copying goes on
                    // with the next one.
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch
                {
                }
            }
        }

        FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
            finfo.SetValue(comp, finfo.GetValue(other));
        }

        return comp as T;
    }
}
