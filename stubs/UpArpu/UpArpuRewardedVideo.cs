// Stand-in for the UpArpu ad SDK: UpArpuRewardedVideo and its listener.
using System.Collections.Generic;

namespace UpArpuAds.Api
{
    public interface UpArpuRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string unitId);

        void onRewardedVideoAdLoadFail(string unitId, string code, string message);

        void onRewardedVideoAdPlayStart(string unitId);

        void onRewardedVideoAdPlayEnd(string unitId);

        void onRewardedVideoAdPlayFail(string unitId, string code, string message);

        void onRewardedVideoAdPlayClosed(string unitId, bool isReward);
    }

    /// <summary>
    /// Caches one loaded video per unit id until it is shown. Callbacks go to the listener set when
    /// they arrive.
    /// </summary>
    public class UpArpuRewardedVideo
    {
        public static readonly UpArpuRewardedVideo Instance = new UpArpuRewardedVideo();

        private readonly HashSet<string> readyUnits = new HashSet<string>();
        private UpArpuRewardedVideoListener listener;

        public void setListener(UpArpuRewardedVideoListener listener)
        {
            this.listener = listener;
        }

        public void loadVideoAd(string unitId, Dictionary<string, string> extra)
        {
            UpArpuCallbacks.Log("loadVideoAd " + unitId);
            if (string.IsNullOrEmpty(unitId))
            {
                UpArpuCallbacks.Post(() => listener.onRewardedVideoAdLoadFail(unitId, "-1", "unitId is empty"));
                return;
            }
            UpArpuCallbacks.Post(() =>
            {
                readyUnits.Add(unitId);
                listener.onRewardedVideoAdLoaded(unitId);
            });
        }

        public bool hasAdReady(string unitId)
        {
            return readyUnits.Contains(unitId);
        }

        public void showAd(string unitId)
        {
            UpArpuCallbacks.Log("showAd " + unitId);
            if (!readyUnits.Remove(unitId))
            {
                UpArpuCallbacks.Post(() => listener.onRewardedVideoAdPlayFail(unitId, "-1", "no ad ready"));
                return;
            }
            // The close call always reports isReward as true here, whereas the real SDK passes
            // whether the user earned the reward.
            UpArpuCallbacks.PostSteps(() => listener.onRewardedVideoAdPlayStart(unitId),
                () => listener.onRewardedVideoAdPlayEnd(unitId),
                () => listener.onRewardedVideoAdPlayClosed(unitId, true));
        }
    }
}
