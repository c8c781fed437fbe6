/*
 * Uses reflection to treat any type with a public GetValues method as a string enum, invoking its
 * static GetValues and FromString methods to list the values or parse one.
 */
using System;
using System.Reflection;

public class StringEnum
{
    public static bool IsStringEnum(Type type)
    {
        var method = type.GetMethod("GetValues");
        return method != null;
    }

    public static string[] GetValues(Type type)
    {
        var method = type.GetMethod("GetValues");
        string[] values = (string[])method.Invoke(null, null);
        return values;
    }

    public static StringEnum FromString(Type type, string s)
    {
        var method = type.GetMethod("FromString");
        var value = method.Invoke(null, new object[]{ s });
        return (StringEnum)value;
    }
}
