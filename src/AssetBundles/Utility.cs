/*
 * Maps the running platform to a platform name string for asset bundles, for example iOS for an
 * iPhone player.
 */
using UnityEngine;


namespace AssetBundles
{
    public class Utility
    {
        public static string GetPlatformName()
        {
            return GetPlatformForAssetBundles(Application.platform);
        }

        static string GetPlatformForAssetBundles(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                // Any platform not listed, including the editor platforms, yields null.
                default:
                    return null;
            }
        }
    }
}
