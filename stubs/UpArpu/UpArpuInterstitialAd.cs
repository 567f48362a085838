// Stand-in for the UpArpu ad SDK: UpArpuInterstitialAd and its listener.
using System.Collections.Generic;

namespace UpArpuAds.Api
{
    public interface UpArpuInterstitialAdListener
    {
        void onInterstitialAdLoad(string unitId);

        void onInterstitialAdLoadFail(string unitId, string code, string message);

        void onInterstitialAdShow(string unitId);

        void onInterstitialAdFailedToShow(string unitId);

        void onInterstitialAdStartPlayingVideo(string unitId);

        void onInterstitialAdEndPlayingVideo(string unitId);

        void onInterstitialAdClose(string unitId);
    }

    /// <summary>
    /// Caches one loaded interstitial per unit id until it is shown. Callbacks go to the listener set
    /// when they arrive.
    /// </summary>
    public class UpArpuInterstitialAd
    {
        public static readonly UpArpuInterstitialAd Instance = new UpArpuInterstitialAd();

        private readonly HashSet<string> readyUnits = new HashSet<string>();
        private UpArpuInterstitialAdListener listener;

        public void setListener(UpArpuInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// In this stub any non-empty unit id loads a frame later and extra is ignored, whereas the
        /// real SDK requests the ad from its networks, so a load there can take longer or fail.
        /// </summary>
        public void loadInterstitialAd(string unitId, Dictionary<string, string> extra)
        {
            UpArpuCallbacks.Log("loadInterstitialAd " + unitId);
            if (string.IsNullOrEmpty(unitId))
            {
                UpArpuCallbacks.Post(() => listener.onInterstitialAdLoadFail(unitId, "-1", "unitId is empty"));
                return;
            }
            UpArpuCallbacks.Post(() =>
            {
                readyUnits.Add(unitId);
                listener.onInterstitialAdLoad(unitId);
            });
        }

        public bool hasInterstitialAdReady(string unitId)
        {
            return readyUnits.Contains(unitId);
        }

        public void showInterstitialAd(string unitId)
        {
            UpArpuCallbacks.Log("showInterstitialAd " + unitId);
            if (!readyUnits.Remove(unitId))
            {
                UpArpuCallbacks.Post(() => listener.onInterstitialAdFailedToShow(unitId));
                return;
            }
            UpArpuCallbacks.PostSteps(() => listener.onInterstitialAdShow(unitId),
                () => listener.onInterstitialAdStartPlayingVideo(unitId),
                () => listener.onInterstitialAdEndPlayingVideo(unitId),
                () => listener.onInterstitialAdClose(unitId));
        }
    }
}
