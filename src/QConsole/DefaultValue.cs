using System;

namespace QConsole
{
    /// <summary>
    /// The value a debug menu starts a command's parameter at.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class DefaultValue : Attribute
    {
        public object Default;

        public DefaultValue(object value)
        {
            Default = value;
        }
    }
}
