using System.Collections.Generic;

namespace AlroZa
{

    /// <summary>
    /// Local settings plus feature switches. The switch fields share names and bool type with
    /// WebAppConfig's, so add or rename a switch in both classes together.
    /// </summary>
    public class AppConfig
    {

        /// <summary>
        /// Common Configuration
        /// </summary>
        public string Platform;
        public string AppVersion;
        public string BuildNumber;
        public string AssetBundleVersion;
        public LuaVersion LuaVersion;
        public string PackageName;
        public string GameName;
        public string SeverUrl;
        public string TestseverUrl;
        public string ConfigSever;
        public string CdnConfigSever;

        /// <summary>
        /// Channel
        /// </summary>
        public DisseminationChannel Channel;

        /// <summary>
        /// Test mode
        /// </summary>
        public bool IsDebug;

        //------------------Switch Configuration--------------------
        /// <summary>
        /// Rating
        /// </summary>
        public bool OpenEvaluate;

        /// <summary>
        /// Local Push
        /// </summary>
        public bool OpenLocalNotification;

        /// <summary>
        /// Local Push Interface Reward
        /// </summary>
        public bool OpenLocalNotificationReward;

        /// <summary>
        /// Purchase Button Toggle
        /// </summary>
        public bool OpenShopPay;

        /// <summary>
        /// Alipay Payment
        /// </summary>
        public bool OpenZhiFuBaoPay;

        /// <summary>
        /// WeChat Payment
        /// </summary>
        public bool OpenWeiXinPay;

        /// <summary>
        /// First Charge
        /// </summary>
        public bool OpenFirstPay;

        /// <summary>
        /// Subscription
        /// </summary>
        public bool OpenSubscription;

        /// <summary>
        /// Is Subscription Backend
        /// </summary>
        public bool OpenSubscriptionBackstage;

        /// <summary>
        /// Vertical Screen Advertisement
        /// </summary>
        public bool OpenAd;

        /// <summary>
        /// Horizontal Screen Advertisement
        /// </summary>
        public bool OpenAdHorizontal;

        /// <summary>
        /// Rewarded Video Advertisement
        /// </summary>
        public bool OpenRewardAd;

        /// <summary>
        /// Interstitial Advertisement
        /// </summary>
        public bool OpeninterstitialID;

        /// <summary>
        /// Turntable
        /// </summary>
        public bool OpenTurntable;

        /// <summary>
        /// Benefits
        /// </summary>
        public bool OpenWelfare;
    }

    /// <summary>
    /// Per-platform remote record holding one complete WebAppConfig each for release, testing and
    /// review. A switch never assigned in a set stays false.
    /// </summary>
    public class WebAppConfigNew
    {
        public string Platform;
        public string AppVersion;
        //Review version
        public string ReviewAppVersion;
        //Production environment parameters
        public WebAppConfig ReleaseConfig;
        //Testing environment parameters
        public WebAppConfig TestConfig;
        //Review version parameters
        public WebAppConfig ReviewConfig;
        /// <summary>
        /// This is null rather than empty when never assigned, so check it before iterating.
        /// </summary>
        public List<string> ReleaseUdid;
    }


    /// <summary>
    /// One environment's remote settings: the same switch set as AppConfig, plus update, version
    /// and error-reporting data.
    /// </summary>
    public class WebAppConfig
    {
        /// <summary>
        /// Common Configuration
        /// </summary>
        public LuaVersion LuaVersion;
        public string UpdatePackageName;

        //------------------Switch Configuration--------------------
        /// <summary>
        /// Rating
        /// </summary>
        public bool OpenEvaluate;

        /// <summary>
        /// Local Push
        /// </summary>
        public bool OpenLocalNotification;

        /// <summary>
        /// Local Push Interface Reward
        /// </summary>
        public bool OpenLocalNotificationReward;

        /// <summary>
        /// Purchase Button Toggle
        /// </summary>
        public bool OpenShopPay;

        /// <summary>
        /// Alipay Payment
        /// </summary>
        public bool OpenZhiFuBaoPay;

        /// <summary>
        /// WeChat Payment
        /// </summary>
        public bool OpenWeiXinPay;

        /// <summary>
        /// First Charge
        /// </summary>
        public bool OpenFirstPay;

        /// <summary>
        /// Subscription
        /// </summary>
        public bool OpenSubscription;

        /// <summary>
        /// Is Subscription Backend
        /// </summary>
        public bool OpenSubscriptionBackstage;

        /// <summary>
        /// Vertical Screen Advertisement
        /// </summary>
        public bool OpenAd;

        /// <summary>
        /// Horizontal Screen Advertisement
        /// </summary>
        public bool OpenAdHorizontal;

        /// <summary>
        /// Rewarded Video Advertisement
        /// </summary>
        public bool OpenRewardAd;

        /// <summary>
        /// Interstitial Advertisement
        /// </summary>
        public bool OpeninterstitialID;

        /// <summary>
        /// Turntable
        /// </summary>
        public bool OpenTurntable;

        /// <summary>
        /// Benefits
        /// </summary>
        public bool OpenWelfare;
        /// <summary>
        /// This stays 0 when never assigned.
        /// </summary>
        public int MaxFault_Tolerance;
        /// <summary>
        /// Versions are strings, so compare them part by part as numbers, since ordinal order puts
        /// "1.10" before "1.9".
        /// </summary>
        public string SouceMinimumSupport;
        public string MinimumSupport;
        /// <summary>
        /// These lists, like the other reference fields, are null until assigned.
        /// </summary>
        public List<string> SourceDcitionary;
        public List<string> SourceNamesDcitionary;
        public List<BundleVersion> SourceVersionManagement;
        public UpdateAnnouncement UpdateAnnouncement;
        public ErrorReporting ErrorReporting;
    }
}
