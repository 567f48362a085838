/*
 * Holds one ad channel's settings: app credentials, which ad formats are enabled, and the unit ID
 * for each format.
 */
using System;

namespace RenteNor.Config
{
    [Serializable]
    public class AdConfig
    {
        /// <summary>
        /// Used by CompositeAdAdapter.init to pick the adapter class by name.
        /// </summary>
        public string adID; //广告渠道
        public string appID = string.Empty; //app id
        public bool enableInterstitial; //是否插屏广告
        public bool enableReward; //是否激励广告
        public bool enableBanner; //是否Banner广告
        public string rewardID = string.Empty; //激励广告ID
        public string interstitialID = string.Empty; //插屏广告ID
        public string bannerID = string.Empty; //banner广告ID
        public string appKey = string.Empty;
    }
}
