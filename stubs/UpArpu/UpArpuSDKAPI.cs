// Stand-in for the UpArpu ad SDK: UpArpuSDKAPI, its init listener and the ad format enum.
namespace UpArpuAds.Api
{
    public interface UpArpuSDKInitListener
    {
        void initSuccess();

        void initFail(string message);
    }

    public enum UpArpuSDKAD
    {
        NATIVE_AD,
        REWARDED_VIDEO_AD,
        BANNER_AD,
        INTERSTITIAL_AD,
    }

    public class UpArpuSDKAPI
    {
        internal static bool logDebug;

        /// <summary>
        /// Answers on a later frame; an app without id or key fails.
        /// </summary>
        public static void initSDK(string appId, string appKey, UpArpuSDKInitListener listener)
        {
            UpArpuCallbacks.Log("initSDK " + appId);
            if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(appKey))
            {
                UpArpuCallbacks.Post(() => listener.initFail("appId or appKey is empty"));
                return;
            }
            UpArpuCallbacks.Post(listener.initSuccess);
        }

        public static void setLogDebug(bool isDebug)
        {
            logDebug = isDebug;
        }
    }

    public class UpArpuNativeItemProperty
    {
    }
}
