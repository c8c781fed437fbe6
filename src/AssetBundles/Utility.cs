using UnityEngine;

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>
        /// The name bundles are built under for the running platform, which is also the name of
        /// the manifest bundle.
        /// </summary>
        public static string GetPlatformName()
        {
            switch (Application.platform) {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    return Application.platform.ToString();
            }
        }
    }
}
