// Stand-in for the UpArpu ad SDK: UpArpuBannerAd and UpArpuRect.
using System.Collections.Generic;
using UnityEngine;

namespace UpArpuAds.Api
{
    /// <summary>
    /// Screen rect of a banner, in pixels from the top-left corner.
    /// </summary>
    public class UpArpuRect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public UpArpuRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public interface UpArpuBannerAdListener
    {
        void onAdLoad(string unitId);
    }

    /// <summary>
    /// A banner loads on a later frame, reported to the listener set when it arrives; shown, it is
    /// placed on the screen at the given rect.
    /// </summary>
    public class UpArpuBannerAd
    {
        public static readonly UpArpuBannerAd Instance = new UpArpuBannerAd();

        private readonly HashSet<string> loadedUnits = new HashSet<string>();
        private UpArpuBannerAdListener listener;

        public void setListener(UpArpuBannerAdListener listener)
        {
            this.listener = listener;
        }

        public void loadBannerAd(string unitId, Dictionary<string, string> extra)
        {
            UpArpuCallbacks.Log("loadBannerAd " + unitId);
            if (string.IsNullOrEmpty(unitId))
            {
                UpArpuCallbacks.Post(() => UpArpuCallbacks.Log("banner load failed: unitId is empty"));
                return;
            }
            UpArpuCallbacks.Post(() =>
            {
                loadedUnits.Add(unitId);
                listener.onAdLoad(unitId);
            });
        }

        public void showBannerAd(string unitId, UpArpuRect rect)
        {
            if (!loadedUnits.Contains(unitId))
            {
                Debug.Log("[UpArpu] banner " + unitId + " not loaded");
                return;
            }
            Debug.Log(string.Format("[UpArpu] banner {0} shown at x={1} y={2} width={3} height={4}",
                unitId, rect.x, rect.y, rect.width, rect.height));
        }
    }
}
