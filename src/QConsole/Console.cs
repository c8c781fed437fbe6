namespace QConsole
{
    /// <summary>
    /// Messages from console commands, sent to the Unity log.
    /// </summary>
    public static class Console
    {
        public static void LogError(string message)
        {
            UnityEngine.Debug.LogError("#QConsole# " + message);
        }

        public static void LogInfo(string message)
        {
            UnityEngine.Debug.Log("#QConsole# " + message);
        }

        /// <summary>
        /// Accepts true/false in any case, and 1/0.
        /// </summary>
        public static bool StringToBool(string s, out bool result)
        {
            if (s == "1" || s == "0")
            {
                result = s == "1";
                return true;
            }
            return bool.TryParse(s, out result);
        }
    }
}
