/*
 * Adapts the ByteDance Union SDK to IAdAdapter for reward and interstitial ads, loading
 * interstitials as full-screen videos, while the banner methods do nothing. init must run first:
 * it creates the AdNative and, per config flag, the wrapper holding that format's load listener,
 * show listener and position. A preload builds an AdSlot and hands a nested load listener to
 * AdNative, which stores the loaded ad, sets the ready flag and reports to the load listener. The
 * show methods play the stored ad only when its flag is set, and the interaction listeners report
 * playback, then clear the ad and flag on close or error so the next preload can load again.
 */
using System.Collections.Generic;
using ByteDance.Union;
using RenteNor.ad;
using RenteNor.Config;
using UnityEngine;
using UnityEngine.UI;

public class UnionAdAdapter : IAdAdapter
{
    /// <summary>
    /// Set by init; its enable flags and ad IDs are read by the preloads and by every listener
    /// callback.
    /// </summary>
    private AdConfig _config;

    /// <summary>
    /// Created on the first init and kept across later init calls.
    /// </summary>
    private ByteDance.Union.AdNative adNative;

    /// <summary>
    /// Per-format state holders for the current load listener, show listener and position; each
    /// exists only if init saw its enable flag.
    /// </summary>
    private UnionAdWrapper interstitialAd;
    private UnionAdWrapper rewardAd;

    /// <summary>
    /// Loaded SDK ads; while one is non-null a new preload of that format is skipped, and the
    /// Dispose methods null it after close or error.
    /// </summary>
    private ByteDance.Union.RewardVideoAd unionRewardAd;
    private ByteDance.Union.FullScreenVideoAd unionFullScreenVideoAd;

    /// <summary>
    /// Ready flags behind canShow and show: the reward flag turns true on load, the interstitial
    /// flag only once the video is cached.
    /// </summary>
    private bool rewardADisReady;
    private bool interstitialADisReady;



    public UnionAdAdapter()
    {
    }

    /// <summary>
    /// Calling again keeps adNative but replaces the wrappers, dropping any listeners they held.
    /// </summary>
    public void init(string appID, string appKey, AdConfig config)
    {
        _config = config;
        if (adNative == null)
        {
            adNative = SDK.CreateAdNative();
        }

        if (config.enableReward)
        {
            rewardAd = new UnionAdWrapper();
        }

        if (config.enableInterstitial)
        {
            interstitialAd = new UnionAdWrapper();
        }
    }

    public bool canShowInterstitialAd()
    {
        return interstitialADisReady;
    }

    public bool canShowRewardAd()
    {
        return rewardADisReady;
    }

    public AdConfig getConfig()
    {
        return _config;
    }

    public void hideBanner()
    {
        
    }

    public void preloadInterstitialAd(int width, int height, bool vertical, AdLoadListener listener)
    {
        // With interstitials disabled the wrapper was never created, so this return also keeps the
        // wrapper access below from running.
        if(!_config.enableInterstitial)
        {
            return;
        }
        // The previous ad has not yet been shown and disposed, so the request is skipped and the
        // new listener is never called.
        if (this.unionFullScreenVideoAd != null)
        {
            Debug.Log("插屏广告已经加载");
            return;
        }
        // Horizontal with the screen size as is by default; when Constant.OpenAdHorizontal is
        // false, orientation becomes vertical and width and height swap, e.g. a 1920x1080 screen
        // is sent as 1080x1920.
        AdOrientation orientation = AdOrientation.Horizontal;
        int imageWidth = Screen.width;
        int imageHeight = Screen.height;
        if (!Constant.OpenAdHorizontal)
        {
            orientation = AdOrientation.Vertical;
            imageWidth = Screen.height;
            imageHeight = Screen.width;
        }

        AdSlot adSlot = new AdSlot.Builder().SetCodeId(_config.interstitialID).
                SetSupportDeepLink(true).SetImageAcceptedSize(imageWidth, imageHeight).
                SetOrientation(orientation).SetUserID(string.Empty).Build();
        // Stored on the wrapper because FullScreenVideoAdListener reports success or error through
        // adapter.interstitialAd, not through an argument.
        this.interstitialAd.loadListener = listener;
        // Cleared before loading so canShowInterstitialAd stays false until
        // OnFullScreenVideoCached.
        this.interstitialADisReady = false;
        FullScreenVideoAdListener fullScreenVideoAdListener = new FullScreenVideoAdListener(this);
        this.adNative.LoadFullScreenVideoAd(adSlot, fullScreenVideoAdListener);
    }

    public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
    {
        if(!_config.enableReward)
        {
            return;
        }
        if (this.unionRewardAd != null)
        {
            Debug.Log("激励广告已经加载");
            return;
        }
        // Same orientation and size rule as the interstitial preload.
        AdOrientation orientation = AdOrientation.Horizontal;
        int imageWidth = Screen.width;
        int imageHeight = Screen.height;
        if (!Constant.OpenAdHorizontal)
        {
            orientation = AdOrientation.Vertical;
            imageWidth = Screen.height;
            imageHeight = Screen.width;
        }
        AdSlot adSlot = new AdSlot.Builder().SetCodeId(_config.rewardID).
               SetSupportDeepLink(true).SetImageAcceptedSize(imageWidth, imageHeight)
               .SetOrientation(orientation).SetUserID(string.Empty).Build();
        // No flag reset needed: reaching here means unionRewardAd is null, and every path that
        // nulls it also clears rewardADisReady.
        this.rewardAd.loadListener = listener;
        RewardVideoAdListener rewardVideoAdListener = new RewardVideoAdListener(this);
        this.adNative.LoadRewardVideoAd(adSlot, rewardVideoAdListener);
    }

    public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
    {

    }

    public void showInterstitialAd(AdShowListener listener,string position)
    {
        // When not ready this returns without calling the listener, and the wrapper keeps the
        // previous show listener.
        if (!this.interstitialADisReady)
        {
            return;
        }

        // Saved before showing because the interaction listener reads the listener and position
        // from the wrapper when the SDK reports show, close or error.
        this.interstitialAd.showListener = listener;
        this.interstitialAd.adPosition = position;
        this.unionFullScreenVideoAd.ShowFullScreenVideoAd();
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("position", position);
        DataTrackingManager.Instance.trackEvent("TTInterstitialAdRequestShow", data);
    }

    public void showRewardVideo(AdShowListener listener,string position)
    {
        if (this.rewardADisReady == false)
        {
            return;
        }
        // Saved before showing for RewardAdInteractionListener, which reads both back on each
        // playback event.
        this.rewardAd.showListener = listener;
        this.rewardAd.adPosition = position;
        this.unionRewardAd.ShowRewardVideoAd();
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("position", position);
        DataTrackingManager.Instance.trackEvent("TTRewardVideoRequestShow", data);
    }

    /// <summary>
    /// Receives the SDK's load result for a reward request and writes the adapter's private fields
    /// directly, as a nested class may.
    /// </summary>
    private sealed class RewardVideoAdListener : IRewardVideoAdListener
    {
        private UnionAdAdapter adapter;
        public RewardVideoAdListener(UnionAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        /// <summary>
        /// Fails through the load listener set by preloadRewardVideoAd; DisposeRewardAD then clears
        /// state only if an ad was still held.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.Log("OnRewardError: " + message);
            this.adapter.rewardADisReady = false;
            this.adapter.rewardAd.loadListener.onError(this.adapter._config.rewardID, message);
            DisposeRewardAD();
        }

        /// <summary>
        /// Both listeners are attached before the ad is stored; the reward ad counts as ready at
        /// load, without waiting for OnRewardVideoCached.
        /// </summary>
        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            Debug.Log("OnRewardVideoAdLoad");
            ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(adapter));
            ad.SetDownloadListener(new AppDownloadListener(adapter));
            adapter.unionRewardAd = ad;
            this.adapter.rewardADisReady = true;
            this.adapter.rewardAd.loadListener.onSuccess(this.adapter._config.rewardID);
        }

        /// <summary>
        /// Only logs, since readiness was already set on load.
        /// </summary>
        public void OnRewardVideoCached()
        {
            Debug.Log("OnRewardVideoCached");
        }



        /// <summary>
        /// Clears the ad and flag together so the null check in preloadRewardVideoAd no longer
        /// blocks a new load.
        /// </summary>
        public void DisposeRewardAD()
        {
            if (this.adapter.unionRewardAd != null)
            {
                this.adapter.unionRewardAd = null;
                this.adapter.rewardADisReady = false;
            }
        }
    }

    /// <summary>
    /// Relays playback events of the shown reward ad to the wrapper's show listener and tracks them
    /// with the position saved by showRewardVideo.
    /// </summary>
    private sealed class RewardAdInteractionListener : IRewardAdInteractionListener
    {
        private UnionAdAdapter adapter;

        public RewardAdInteractionListener(UnionAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        public void OnAdShow()
        {
            Debug.Log("rewardVideoAd show");
            this.adapter.rewardAd.showListener.onAdShow(this.adapter._config.rewardID);
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("position", this.adapter.rewardAd.adPosition);
            DataTrackingManager.Instance.trackEvent("TTRewardVideoPlayShow", data);
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("rewardVideoAd bar click");
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("position", this.adapter.rewardAd.adPosition);
            DataTrackingManager.Instance.trackEvent("TTRewardVideoPlayClick", data);
        }

        /// <summary>
        /// The caller gets onClose before the ad is cleared; clearing then lets the next preload
        /// start.
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("rewardVideoAd close");
            this.adapter.rewardAd.showListener.onClose(this.adapter._config.rewardID);
            this.DisposeRewardAD();
        }

        /// <summary>
        /// OnRewardVerify below only logs, so onComplete is the completion signal the caller
        /// receives.
        /// </summary>
        public void OnVideoComplete()
        {
            Debug.Log("rewardVideoAd complete");
            this.adapter.rewardAd.showListener.onComplete(this.adapter._config.rewardID);
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("position", this.adapter.rewardAd.adPosition);
            DataTrackingManager.Instance.trackEvent("TTRewardVideoPlayComplete", data);
        }

        /// <summary>
        /// Tracking after disposal still has the position, because DisposeRewardAD clears only the
        /// ad and flag, not the wrapper.
        /// </summary>
        public void OnVideoError()
        {
            Debug.Log("rewardVideoAd error");
            this.adapter.rewardAd.showListener.onError(this.adapter._config.rewardID, "rewardVideoAd error");
            this.DisposeRewardAD();
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("position", this.adapter.rewardAd.adPosition);
            DataTrackingManager.Instance.trackEvent("TTRewardVideoPlayError", data);
        }

        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Debug.Log("verify:" + rewardVerify + " amount:" + rewardAmount + " name:" + rewardName);
        }

        /// <summary>
        /// Same clearing as RewardVideoAdListener.DisposeRewardAD, repeated because this listener
        /// holds no reference to that one.
        /// </summary>
        public void DisposeRewardAD()
        {
            if(this.adapter.unionRewardAd != null)
            {
                this.adapter.rewardADisReady = false;
                this.adapter.unionRewardAd = null;
            }
        }
    }

    /// <summary>
    /// Load listener for interstitials; unlike the reward path it marks the ad ready only when the
    /// video is cached.
    /// </summary>
    private sealed class FullScreenVideoAdListener : IFullScreenVideoAdListener
    {
        private UnionAdAdapter adapter;
        public FullScreenVideoAdListener(UnionAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        /// <summary>
        /// DisposeFullScreenAD only acts if an earlier ad was still stored.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.Log("OnFullScreenError: " + message);
            this.adapter.interstitialADisReady = false;
            this.adapter.interstitialAd.loadListener.onError(this.adapter._config.interstitialID, message);
            DisposeFullScreenAD();
        }

        /// <summary>
        /// The ad is stored but the flag stays false, so showing and the load listener's onSuccess
        /// both wait for OnFullScreenVideoCached.
        /// </summary>
        public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
        {
            Debug.Log("OnFullScreenAdLoad");
            ad.SetFullScreenVideoAdInteractionListener(new FullScreenAdInteractionListener(adapter));
            ad.SetDownloadListener(new AppDownloadListener(adapter));
            this.adapter.unionFullScreenVideoAd = ad;
            this.adapter.interstitialADisReady = false;
            
        }

        /// <summary>
        /// Readiness and success are reported here, after the video is cached, using the listener
        /// set by preloadInterstitialAd.
        /// </summary>
        public void OnFullScreenVideoCached()
        {
            Debug.Log("OnFullScreenVideoCached");
            this.adapter.interstitialADisReady = true;
            this.adapter.interstitialAd.loadListener.onSuccess(this.adapter._config.interstitialID);
        }

        /// <summary>
        /// Nulls the ad and flag together so preloadInterstitialAd can load again.
        /// </summary>
        public void DisposeFullScreenAD()
        {
            if (this.adapter.unionFullScreenVideoAd != null)
            {
                this.adapter.unionFullScreenVideoAd = null;
                this.adapter.interstitialADisReady = false;
            }
        }
    }

    /// <summary>
    /// Relays interstitial playback to the show listener saved by showInterstitialAd; unlike the
    /// reward relay it tracks no events.
    /// </summary>
    private sealed class FullScreenAdInteractionListener : IFullScreenVideoAdInteractionListener
    {
        private UnionAdAdapter adapter;
        public FullScreenAdInteractionListener(UnionAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        public void OnAdShow()
        {
            Debug.Log("fullScreenVideoAd show");
            this.adapter.interstitialAd.showListener.onAdShow(this.adapter._config.interstitialID);
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("fullScreenVideoAd bar click");
        }

        /// <summary>
        /// onClose reaches the caller first, then the ad is cleared so a new preload can start.
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("fullScreenVideoAd close");
            this.adapter.interstitialAd.showListener.onClose(this.adapter._config.interstitialID);
            this.DisposeFullScreenAD();
        }

        public void OnVideoComplete()
        {
            Debug.Log("fullScreenVideoAd complete");
            this.adapter.interstitialAd.showListener.onComplete(this.adapter._config.interstitialID);
        }

        /// <summary>
        /// Errors end the ad the same way as a close, after the caller is told.
        /// </summary>
        public void OnVideoError()
        {
            Debug.Log("fullScreenVideoAd OnVideoError");
            this.adapter.interstitialAd.showListener.onError(this.adapter._config.interstitialID, "fullScreenVideoAd OnVideoError");
            DisposeFullScreenAD();
        }

        /// <summary>
        /// A skip is reported as onComplete, so the caller cannot tell a skipped interstitial from
        /// a finished one.
        /// </summary>
        public void OnSkippedVideo()
        {
            Debug.Log("fullScreenVideoAd OnSkippedVideo");
            this.adapter.interstitialAd.showListener.onComplete(this.adapter._config.interstitialID);
        }

        public void DisposeFullScreenAD()
        {
            if(this.adapter.unionFullScreenVideoAd != null)
            {
                this.adapter.interstitialADisReady = false;
                this.adapter.unionFullScreenVideoAd = null;
            }
        }
    }

    /// <summary>
    /// Attached to both ad types on load; it only logs download and install progress and changes no
    /// adapter state.
    /// </summary>
    private sealed class AppDownloadListener : IAppDownloadListener
    {
        private UnionAdAdapter adapter;

        public AppDownloadListener(UnionAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        public void OnIdle()
        {
        }

        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载中，点击下载区域暂停");
        }

        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载暂停，点击下载区域继续");
        }

        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载失败，点击下载区域重新下载");
        }

        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {
            Debug.Log("下载完成，点击下载区域重新下载");
        }


        public void OnInstalled(string fileName, string appName)
        {
            Debug.Log("安装完成，点击下载区域打开");
        }

    }
}
