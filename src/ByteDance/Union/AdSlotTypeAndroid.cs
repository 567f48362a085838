/*
 * Extension method giving the Android integer for each AdSlotType; the codes run 1 to 5 and then 7
 * to 9, so no member maps to 6, and any unlisted value throws NotSupportedException.
 */
using System;

namespace ByteDance.Union
{
    static class AdSlotTypeAndroid
    {
        public static int ToAndroid(this AdSlotType type)
        {
            switch (type)
            {
                case AdSlotType.Banner: return 1;
                case AdSlotType.InteractionAd: return 2;
                case AdSlotType.Splash: return 3;
                case AdSlotType.CachedSplash: return 4;
                case AdSlotType.Feed: return 5;
                case AdSlotType.RewardVideo: return 7;
                case AdSlotType.FullScreenVideo: return 8;
                case AdSlotType.DrawFeed: return 9;
                default: throw new NotSupportedException($"Unknown AdSlotType: {type}");
            }
        }
    }
}
