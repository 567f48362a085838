// Stand-in for the ByteDance Union ad SDK: SDK.CreateAdNative and AdNative, which load video ads for a slot.
using UnityEngine;

namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }
    }

    /// <summary>
    /// A load answers on a later frame: the ad object, then (a frame on) the video cached on the
    /// device. A slot without a code id fails with an error message instead.
    /// </summary>
    public sealed class AdNative
    {
        internal const int ErrorCodeIdEmpty = -1;
        internal const int ErrorVideoCache = -2;

        private static string cacheError;

        internal AdNative()
        {
        }

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            Debug.Log("[Union] LoadRewardVideoAd " + adSlot);
            if (string.IsNullOrEmpty(adSlot.CodeId))
            {
                UnityDispatcher.PostTask(() => listener.OnError(ErrorCodeIdEmpty, "code id is empty"));
                return;
            }
            var ad = new RewardVideoAd();
            UnityDispatcher.PostSteps(() => listener.OnRewardVideoAdLoad(ad), listener.OnRewardVideoCached);
        }

        public void LoadFullScreenVideoAd(AdSlot adSlot, IFullScreenVideoAdListener listener)
        {
            Debug.Log("[Union] LoadFullScreenVideoAd " + adSlot);
            if (string.IsNullOrEmpty(adSlot.CodeId))
            {
                UnityDispatcher.PostTask(() => listener.OnError(ErrorCodeIdEmpty, "code id is empty"));
                return;
            }
            var ad = new FullScreenVideoAd();
            string error = cacheError;
            cacheError = null;
            UnityDispatcher.PostSteps(() => listener.OnFullScreenVideoAdLoad(ad), () =>
            {
                if (error == null)
                {
                    listener.OnFullScreenVideoCached();
                }
                else
                {
                    listener.OnError(ErrorVideoCache, error);
                }
            });
        }

        /// <summary>Stand-in only, for a test's own call: the next full-screen load delivers its ad,
        /// then its video fails to cache with this error.</summary>
        public static void FailNextVideoCache(string message)
        {
            cacheError = message;
        }
    }
}
