/*
 * Holds values passed to the ad SDK: the key for the banner-size loading extra, a native-ad config
 * holding one UpArpuNativeItemProperty for each ad element (parent, icon, main image, title,
 * description, logo, call-to-action button), and constant class names.
 */
namespace UpArpuAds.Api
{
    public class UpArpuBannerAdLoadingExtra
    {
        // banner size field
        public static readonly string kUpArpuBannerAdLoadingExtraBannerAdSize = "banner_ad_size";
    }

    public class UpArpuNativeConfig
    {
        public UpArpuNativeItemProperty parentProperty;
        public UpArpuNativeItemProperty appIconProperty;
        public UpArpuNativeItemProperty mainImageProperty;
        public UpArpuNativeItemProperty titleProperty;
        public UpArpuNativeItemProperty descProperty;
        public UpArpuNativeItemProperty adLogoProperty;
        public UpArpuNativeItemProperty ctaButtonProperty;
    }

    

}

public class UpArpuUtil
{
    
    public static class Const
    {
        //NativeAdListener
        public const string NativeAdListenerClassName = "";

        /// <summary>
        /// Fully qualified Java class name in Android package form.
        /// </summary>
        public const string BridgeClassName = "com.uparpu.unitybridge.UnityAndroidBridge";
    }
}
