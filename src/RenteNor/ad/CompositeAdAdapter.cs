/*
 * Sends ad requests to a list of per-channel adapters that are built from configuration. init must
 * run first; until then the list is empty, every call does nothing and the canShow checks return
 * false. Preloading and hiding go to every adapter that has the format enabled. Each show call
 * goes only to the first adapter in config order whose format is enabled and, for interstitial and
 * reward ads, that reports an ad is ready.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RenteNor.Config;
using RenteNor.Utils;
using UnityEngine;

namespace RenteNor.ad
{
    public class CompositeAdAdapter : IAdAdapter
    {
        /// <summary>
        /// Filled only by init(List), in config order, and that order sets which adapter shows
        /// first.
        /// </summary>
        private List<IAdAdapter> _adAdapters = new List<IAdAdapter>();

        public CompositeAdAdapter()
        {
        }

        public void init(List<AdConfig> adConfigs)
        {
            var assembly = Assembly.GetExecutingAssembly();
            foreach (AdConfig config in adConfigs)
            {
                Debug.Log("Initialize Ad:" + config.adID);
                IAdAdapter adAdapter = null;
                // The class is looked up by name in the executing assembly. CreateInstance returns
                // null when no type has that name, and a type that does not implement IAdAdapter
                // makes the cast throw.
                adAdapter = (IAdAdapter) assembly.CreateInstance(GameUtils.Capitialize(config.adID) + "AdAdapter");
                if (adAdapter == null)
                {
                    Debug.LogError("AdAdapter is Null![adID=" + config.adID + "]");
                    // A missing adapter is logged and skipped so that the other channels still
                    // load.
                    continue;
                }

                // Each adapter gets its own config, so later calls can read its enable flags back
                // through getConfig.
                adAdapter.init(config.appID, config.appKey, config);


                _adAdapters.Add(adAdapter);
            }
        }

        /// <summary>
        /// Empty because the composite has no credentials of its own and is set up through the list
        /// overload.
        /// </summary>
        public void init(string appID, string appKey, AdConfig adConfig)
        {
        }


        public void preloadRewardVideoAd(Boolean vertical, AdLoadListener listener)
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableReward)
                {
                    // The same listener goes to each enabled adapter, so it may receive results
                    // from more than one of them.
                    adAdapter.preloadRewardVideoAd(vertical, listener);
                }
            }
        }

        public void preloadInterstitialAd(int width, int height, Boolean vertical, AdLoadListener listener)
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableInterstitial)
                {
                    adAdapter.preloadInterstitialAd(width, height, vertical, listener);
                }
            }
        }

        public void hideBanner()
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableBanner)
                {
                    adAdapter.hideBanner();
                }
            }
        }

        public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableBanner)
                {
                    adAdapter.showBannerAd(width, height, showAtTop, listener);
                    // Stops after the first banner-enabled adapter, so only one banner is
                    // requested.
                    break;
                }
            }
        }

        public void showInterstitialAd(AdShowListener listener, string position)
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableInterstitial && adAdapter.canShowInterstitialAd())
                {
                    adAdapter.showInterstitialAd(listener, position);
                    // If no adapter qualifies, nothing is shown and this code never calls the
                    // listener.
                    break;
                }
            }
        }

        public void showRewardVideo(AdShowListener listener, string position)
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableReward && adAdapter.canShowRewardAd())
                {
                    adAdapter.showRewardVideo(listener, position);
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same test as showRewardVideo, so true means a show call would reach an adapter.
        /// </summary>
        public bool canShowRewardAd()
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableReward && adAdapter.canShowRewardAd())
                {
                    return true;
                }
            }

            return false;
        }

        public bool canShowInterstitialAd()
        {
            foreach (var adAdapter in _adAdapters)
            {
                if (adAdapter.getConfig().enableInterstitial && adAdapter.canShowInterstitialAd())
                {
                    return true;
                }
            }

            return false;
        }

        public AdConfig getConfig()
        {
            // The composite keeps no config; per-channel configs live on the wrapped adapters.
            return null;
        }
    }
}
