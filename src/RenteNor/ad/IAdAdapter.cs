/*
 * The common contract for ad networks: init with app keys and an AdConfig, preload then show
 * rewarded and interstitial ads, show or hide banners, and ask whether an ad is ready through the
 * canShow methods.
 */
using System;
using RenteNor.Config;

namespace RenteNor.ad
{
    /// <summary>
    /// 一个广告渠道：CompositeAdAdapter 与各渠道的 *AdAdapter 都实现它
    /// </summary>
    public interface IAdAdapter
    {
        void init(string appID, string appKey, AdConfig adConfig);

        /// <summary>
        /// Preloads report through AdLoadListener; the show methods report through AdShowListener.
        /// </summary>
        void preloadRewardVideoAd(Boolean vertical, AdLoadListener listener);

        void preloadInterstitialAd(int width, int height, Boolean vertical, AdLoadListener listener);

        void hideBanner();

        void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener);

        void showInterstitialAd(AdShowListener listener, string position);

        void showRewardVideo(AdShowListener listener, string position);

        bool canShowRewardAd();

        bool canShowInterstitialAd();

        AdConfig getConfig();
    }
}
