/*
 * Adapts the UpArpu ad SDK to the game's IAdAdapter interface for rewarded video, interstitial and
 * banner ads. init starts the SDK, creates a UpArpuAdWrapper for each enabled full-screen format
 * and requests the banner. The preload and show methods check config flags and SDK readiness,
 * store the caller's listeners on the matching wrapper, then call the SDK singletons. Private
 * listener classes receive the SDK callbacks: the rewarded and interstitial ones forward to the
 * listeners stored on the wrappers, and the banner one sets bannerLoaded. A listener must
 * therefore be stored by a preload or show call before the SDK calls back.
 */
using System.Collections.Generic;
using UnityEngine;
using UpArpuAds.Api;
using UpArpuAds.ThirdParty.MiniJSON;
using RenteNor;
using RenteNor.Config;
using RenteNor.ad;

/// <summary>
/// Receives the SDK's init result; success sets the adapter's initialized flag, while a failure is
/// only logged and leaves the flag as it is.
/// </summary>
public class InitListener : UpArpuSDKInitListener
{
    private UparpuAdAdapter _adapter;

    public InitListener(UparpuAdAdapter adapter)
    {
        _adapter = adapter;
    }

    public void initSuccess()
    {
        Debug.Log("Uparpu Init Success!");
        _adapter.initialized = true;
    }

    public void initFail(string message)
    {
        Debug.Log("Uparpu Init Fail! " + message);
    }
}

public class UparpuAdAdapter : IAdAdapter
{
    private AdConfig _config;
    /// <summary>
    /// The preload methods and showBannerAd return early while this is false.
    /// </summary>
    public bool initialized;
    /// <summary>
    /// showBannerAd returns without showing until this is true; nothing in this class sets it back
    /// to false.
    /// </summary>
    public bool bannerLoaded;

    public string lastRewardPosition;
    public string lastInterstitialPosition;
    #region necesary
    /// <summary>
    /// Null unless config.enableInterstitial is set; holds the load and show listeners that
    /// ArpuInterstitialADListener calls back into.
    /// </summary>
    public UpArpuAdWrapper interstitialAd;

    /// <summary>
    /// Null unless config.enableReward is set; holds the listeners and position used by
    /// ArpuRewardedVideoListener.
    /// </summary>
    public UpArpuAdWrapper rewardAd;
    private UpArpuRewardedVideoListener upArpuRewardedVideoListener;

    #endregion

    /// <summary>
    /// Builds per-format SDK settings keyed by each format's enum value written as a decimal
    /// string, each value a JSON object string; the banner and interstitial entries set orientation
    /// to 1, and the rewarded video entry also sets requirePermission to true.
    /// </summary>
    private Dictionary<string, object> addsetting()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        Dictionary<string, object> banner = new Dictionary<string, object>();
        banner.Add("orientation", 1);

        dictionary.Add(((int)UpArpuSDKAD.BANNER_AD) + "", Json.Serialize(banner));

        Dictionary<string, object> interstitial = new Dictionary<string, object>();
        interstitial.Add("orientation", 1);

        dictionary.Add(((int)UpArpuSDKAD.INTERSTITIAL_AD) + "", Json.Serialize(interstitial));

        Dictionary<string, object> rewardedVideo = new Dictionary<string, object>();
        rewardedVideo.Add("requirePermission", true);
        rewardedVideo.Add("orientation", 1);
        dictionary.Add(((int)UpArpuSDKAD.REWARDED_VIDEO_AD) + "", Json.Serialize(rewardedVideo));
        return dictionary;
    }

    public void init(string appID, string appKey, AdConfig config)
    {
        _config = config;

        UpArpuSDKAPI.initSDK(config.appID, config.appKey,new InitListener(this));

        UpArpuSDKAPI.setLogDebug(Constant.GameIsDebug);

        
        // Set without waiting for InitListener.initSuccess, so preloads made right after init pass
        // the initialized check before the SDK reports success.
        initialized = true;

        // Wrappers exist only for enabled formats; the preload and show paths check the same flags
        // before touching them, which keeps them from dereferencing a null wrapper.
        if (config.enableReward)
        {
            rewardAd = new UpArpuAdWrapper();
        }

        if (config.enableInterstitial)
        {
            interstitialAd = new UpArpuAdWrapper();
        }

        // The banner is requested here; its listener sets bannerLoaded once the SDK reports the load.
        if (config.enableBanner)
        {
            loadBannerAd();
        }
    }

    /// <summary>
    /// Requests a rewarded video only when initialized, enabled and no ad is ready for rewardID; in
    /// every early-return case the passed listener is neither stored nor called.
    /// </summary>
    public void preloadRewardVideoAd(bool vertical, AdLoadListener listener)
    {
        if (!initialized)
        {
            return;
        }
        if (!_config.enableReward)
        {
            return;
        }

        if (UpArpuRewardedVideo.Instance.hasAdReady(_config.rewardID))
        {
            return;
        }

        Dictionary<string, string> extra = new Dictionary<string, string>();

        rewardAd.loadListener = listener;
       
        // The listener is set before loadVideoAd so the load result reaches
        // ArpuRewardedVideoListener, which forwards it to the loadListener stored just above;
        // every load replaces the previous listener object.
        UpArpuRewardedVideo.Instance.setListener(new ArpuRewardedVideoListener(this));

        UpArpuRewardedVideo.Instance.loadVideoAd(_config.rewardID, extra);
    }   

    /// <summary>
    /// Interstitial counterpart of preloadRewardVideoAd with the same three guards; the load result
    /// reaches the listener stored on interstitialAd through ArpuInterstitialADListener.
    /// </summary>
    public void preloadFullScreenAd(int width, int height, bool vertical, AdLoadListener listener)
    {
        if (!initialized)
        {
            return;
        }
        if (!_config.enableInterstitial)
        {
            return;
        }
        if (UpArpuInterstitialAd.Instance.hasInterstitialAdReady(_config.interstitialID))
        {
            return;
        }


        Dictionary<string, string> extra = new Dictionary<string, string>();
        interstitialAd.loadListener = listener;
        UpArpuInterstitialAd.Instance.loadInterstitialAd(_config.interstitialID, extra);
        UpArpuInterstitialAd.Instance.setListener(new ArpuInterstitialADListener(this));

    }

    public void hideBanner()
    {
    }

    public void loadBannerAd()
    {
        Dictionary<string, string> extra = new Dictionary<string, string>();

        UpArpuBannerAd.Instance.setListener(new ArpuBannerAdListener(this));
        UpArpuBannerAd.Instance.loadBannerAd(_config.bannerID, extra);
    }

    /// <summary>
    /// Checks are made in order: initialized, then bannerLoaded, then enableBanner; any one failing
    /// returns without showing.
    /// </summary>
    public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
    {
        if (!initialized)
        {
            return;
        }
        if (!bannerLoaded)
        {
            return;
        }
        if (!_config.enableBanner)
        {
            return;
        }

        var screenWidth = Screen.width;
        var screenHeight = Screen.height;

        Debug.Log("Show BannerAd screenWidth:" + screenWidth + ", screenHeight:" + screenHeight);

        // The caller's width and height are overwritten, so the banner is always 320 by 50.
        width = 320;
        height = 50;

        // Centers the banner horizontally and sets y to screenHeight minus 50; for a 1080x1920
        // screen x = (1080-320)/2 = 380 and y = 1870, and a screen narrower than 320 gives a
        // negative x.
        int x = (screenWidth - width) / 2;
        int y = (screenHeight - height);


        var rect = new UpArpuRect(x, y, width, height);

        UpArpuBannerAd.Instance.showBannerAd(_config.bannerID, rect);
    }

    public void showFullScreenAd(AdShowListener listener, string position)
    {
        
        // Stores the listener and shows only when canShowFullScreenAd is true; otherwise it
        // returns silently and the listener gets no callback.
        if (canShowFullScreenAd())
        {
            interstitialAd.showListener = listener;
            UpArpuInterstitialAd.Instance.showInterstitialAd(_config.interstitialID);
        }
    }

    public void showRewardVideo(AdShowListener listener, string position)
    {
        if (canShowRewardAd())
        {
            // The listener and position are stored before showAd so the SDK's play callbacks,
            // routed through ArpuRewardedVideoListener, reach this caller's listener.
            rewardAd.showListener = listener;

            rewardAd.adPosition = position;
            UpArpuRewardedVideo.Instance.showAd(_config.rewardID);


           
            // The tracking event fires right after the show request, not when playback starts,
            // with the caller's position as its only parameter.
            SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("UparpuRewardVideoRequestShow", new Dictionary<string, string>() {{ "position", position} });
        }
    }

    /// <summary>
    /// Returns true for any codeID.
    /// </summary>
    public bool canShowAd(string codeID)
    {
        return true;
    }

    /// <summary>
    /// Readiness check used by showRewardVideo; unlike the preload methods it does not check
    /// initialized, and it logs the result on every call.
    /// </summary>
    public bool canShowRewardAd()
    {
        if (!_config.enableReward)
        {
            return false;
        }
        var isVideoReady = UpArpuRewardedVideo.Instance.hasAdReady(_config.rewardID);

        if (isVideoReady)
            Debug.Log("Uparpu rewardVide is ready!");
        else
            Debug.Log("Uparpu rewardVide not ready!");

        return isVideoReady;
    }

    /// <summary>
    /// Readiness check used by showFullScreenAd: false when interstitials are disabled, otherwise
    /// whatever the SDK reports for interstitialID.
    /// </summary>
    public bool canShowFullScreenAd()
    {
        if (!_config.enableInterstitial)
        {
            return false;
        }

        return UpArpuInterstitialAd.Instance.hasInterstitialAdReady(_config.interstitialID);
    }

    

    public AdConfig getConfig()
    {
        return _config;
    }

    /// <summary>
    /// Interstitials are loaded through preloadFullScreenAd and shown through showFullScreenAd;
    /// this entry point does nothing, showInterstitialAd does nothing and canShowInterstitialAd
    /// always reports false.
    /// </summary>
    public void preloadInterstitialAd(int width, int height, bool vertical, AdLoadListener listener)
    {
    }

    public void showInterstitialAd(AdShowListener listener, string position)
    {
    }

    public bool canShowInterstitialAd()
    {
        return false;
    }

    #region ArpuRewardedVideoListener
    /// <summary>
    /// Forwards each SDK rewarded-video callback to the listeners on adapter.rewardAd, passing
    /// config.rewardID instead of the unitId argument; loadListener must have been set by
    /// preloadRewardVideoAd and showListener by showRewardVideo before the matching callbacks
    /// arrive.
    /// </summary>
    private sealed class ArpuRewardedVideoListener : UpArpuRewardedVideoListener
    {
        private UparpuAdAdapter adapter;

        public ArpuRewardedVideoListener(UparpuAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        public void onRewardedVideoAdLoaded(string unitId)
        {
            Debug.Log("Test onRewardedVideoAdLoaded");

            adapter.rewardAd.loadListener.onSuccess(adapter._config.rewardID);

        }

        public void onRewardedVideoAdLoadFail(string unitId, string code, string message)
        {
            Debug.Log("Test onRewardedVideoAdLoadFail"+code);

            adapter.rewardAd.loadListener.onError(adapter._config.rewardID, message);

        }

        public void onRewardedVideoAdPlayClicked(string unitId)
        {
            Debug.Log("Test onRewardedVideoAdPlayClicked");
            
            adapter.rewardAd.showListener.onAdClicked(adapter._config.rewardID);

        }

        /// <summary>
        /// The listener learns of completion only through onComplete from onRewardedVideoAdPlayEnd;
        /// the isReward argument here is not passed to onClose.
        /// </summary>
        public void onRewardedVideoAdPlayClosed(string unitId, bool isReward)
        {
            Debug.Log("Test onRewardedVideoAdPlayClosed");

            adapter.rewardAd.showListener.onClose(adapter._config.rewardID);

        }

        public void onRewardedVideoAdPlayEnd(string unitId)
        {
            Debug.Log("Test onRewardedVideoAdPlayEnd");

            adapter.rewardAd.showListener.onComplete(adapter._config.rewardID);

        }

        public void onRewardedVideoAdPlayFail(string unitId, string code, string message)
        {
            Debug.Log("Test onRewardedVideoAdPlayFail");

            adapter.rewardAd.showListener.onError(adapter._config.rewardID, message);

        }

        public void onRewardedVideoAdPlayStart(string unitId)
        {
            Debug.Log("Test onRewardedVideoAdPlayStart");

            adapter.rewardAd.showListener.onAdShow(adapter._config.rewardID);

        }

    }
    #endregion

    #region  ArpuInterstitialADListener
    /// <summary>
    /// Maps SDK interstitial callbacks onto the Listener-suffixed methods of the stored listeners,
    /// passing config.interstitialID; a failure to show goes to onDissmissListener, while a failure
    /// to play video goes to onErrorListener.
    /// </summary>
    private sealed class ArpuInterstitialADListener : UpArpuInterstitialAdListener
    {
        private UparpuAdAdapter adapter;

        public ArpuInterstitialADListener(UparpuAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        public void onInterstitialAdClick(string unitId)
        {

            adapter.interstitialAd.showListener.onAdClickedListener(adapter._config.interstitialID);
            
        }

        public void onInterstitialAdClose(string unitId)
        {
            adapter.interstitialAd.showListener.onCloseListener(adapter._config.interstitialID);
            
        }

        public void onInterstitialAdEndPlayingVideo(string unitId)
        {
            adapter.interstitialAd.showListener.onCompleteListener(adapter._config.interstitialID);
        }

        public void onInterstitialAdFailedToPlayVideo(string unitId, string code, string message)
        {

            adapter.interstitialAd.showListener.onErrorListener(adapter._config.interstitialID, message);
            
        }

        public void onInterstitialAdFailedToShow(string unitId)
        {
            adapter.interstitialAd.showListener.onDissmissListener(adapter._config.interstitialID );
        }

        public void onInterstitialAdLoad(string unitId)
        {
            adapter.interstitialAd.loadListener.onSuccessListener(adapter._config.interstitialID);
        }

        public void onInterstitialAdLoadFail(string unitId, string code, string message)
        {
            adapter.interstitialAd.loadListener.onErrorListener(adapter._config.interstitialID, message);

        }

        public void onInterstitialAdShow(string unitId)
        {
            adapter.interstitialAd.showListener.onAdShowListener(adapter._config.interstitialID);
        }

        /// <summary>
        /// The start of video playback is not forwarded; onInterstitialAdShow already reports the
        /// show.
        /// </summary>
        public void onInterstitialAdStartPlayingVideo(string unitId)
        {

        }

    }
    #endregion

    #region  ArpuBannerAdListener
    /// <summary>
    /// Sets bannerLoaded once the SDK reports the banner loaded, so showBannerAd goes ahead.
    /// </summary>
    private sealed class ArpuBannerAdListener : UpArpuBannerAdListener
    {
        private UparpuAdAdapter adapter;

        public ArpuBannerAdListener(UparpuAdAdapter adapter)
        {
            this.adapter = adapter;
        }

        /// <summary>
        /// Any banner load, whatever its unitId, sets the flag.
        /// </summary>
        public void onAdLoad(string unitId)
        {
            adapter.bannerLoaded = true;
        }
    }
    #endregion

}
