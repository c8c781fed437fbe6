using UnityEngine;

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>
        /// The name bundles are built under for the running platform ("Android"), which is also
        /// the name of the manifest bundle.
        /// </summary>
        public static string GetPlatformName()
        {
            return Application.platform.ToString();
        }
    }
}
