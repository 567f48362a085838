/*
 * Drives the ad layer end to end. Each test builds a CompositeAdAdapter, or a single
 * UparpuAdAdapter, from AdConfig entries, then preloads or shows through it. It then advances
 * frames with Host until the listeners it wired record the expected strings. Loads and shows
 * finish only on later frames, so readiness is checked both before and after stepping. Two lists
 * are shared within each test: events holds what the load and show listeners report, and logs
 * holds every Unity log message. The logs list is how skipped loads, tracking calls and banner
 * placement are seen.
 */
using System;
using System.Collections.Generic;
using ByteDance.Union;
using RenteNor.ad;
using RenteNor.Config;
using UnityEngine;
using XLua;
using Xunit;

// Ads through CompositeAdAdapter over UnionAdAdapter and UparpuAdAdapter.
public class AdTests : IDisposable
{
    private readonly List<string> events = new List<string>();
    private readonly List<string> logs = new List<string>();
    /// <summary>
    /// Read at field initialisation, before the constructor turns debug on, so Dispose can put back
    /// the value the process had.
    /// </summary>
    private readonly bool wasDebug = Constant.GameIsDebug;

    public AdTests()
    {
        Host.Reset();
        Constant.GameIsDebug = true;
        // Every logged message is kept; adapter traces such as the skipped-adapter line and the
        // trackEvent lines are checked through this list.
        Application.logMessageReceived += (message, stack, type) => logs.Add(message);
    }

    public void Dispose()
    {
        Constant.GameIsDebug = wasDebug;
        Host.Reset();
    }

    // The UpArpu SDK keeps its cache for the whole process: each test uses unit ids of its own.
    private static string Unit(string name)
    {
        // Format "N" gives the Guid as 32 hex digits with no hyphens, so Unit("p") yields "p-"
        // followed by 32 digits; a fresh id per call keeps one test's cached ad from looking ready
        // in another.
        return name + "-" + Guid.NewGuid().ToString("N");
    }

    private static AdConfig Config(string adID, string rewardID = "", string interstitialID = "", string bannerID = "")
    {
        // An empty id switches its ad type off, so Config("union", "", "i1") enables only the
        // interstitial.
        return new AdConfig
        {
            adID = adID, appID = "app", appKey = "key",
            enableReward = rewardID.Length > 0, rewardID = rewardID,
            enableInterstitial = interstitialID.Length > 0, interstitialID = interstitialID,
            enableBanner = bannerID.Length > 0, bannerID = bannerID,
        };
    }

    /// <summary>
    /// The tag prefixes each event so that a later preload's callbacks can be told apart from the
    /// first ones, as in "again loaded r1".
    /// </summary>
    private AdLoadListener LoadListener(string tag = "")
    {
        return new AdLoadListener
        {
            onSuccessListener = id => events.Add(tag + "loaded " + id),
            onErrorListener = (id, message) => events.Add(tag + "loadError " + id + " " + message),
        };
    }

    private AdShowListener ShowListener()
    {
        return new AdShowListener
        {
            onAdShowListener = id => events.Add("show " + id),
            onCompleteListener = id => events.Add("complete " + id),
            onCloseListener = id => events.Add("close " + id),
            onErrorListener = (id, message) => events.Add("error " + id + " " + message),
        };
    }

    private void StepUntilEvent(string e)
    {
        // On timeout the message lists every event collected so far, showing what did arrive when
        // the expected one never does.
        Assert.True(Host.StepUntil(() => events.Contains(e), 5f), "never saw " + e + " in " + string.Join(", ", events));
    }

    [Fact]
    public void Lua_preloads_shows_and_closes_a_reward_video_through_the_composite()
    {
        using (var env = new LuaEnv())
        {
            // The first config names an adapter the composite cannot make, so init logs it and
            // carries on with the union one. The generic List is named by its assembly-qualified
            // type so that XLua can construct it. The show listener's four callbacks are assigned
            // in a loop by field name.
            env.DoString(@"
                events = {}
                local function config(adID, rewardID)
                    local c = CS.RenteNor.Config.AdConfig()
                    c.adID, c.appID, c.appKey, c.enableReward, c.rewardID = adID, 'app', 'key', true, rewardID
                    return c
                end
                local configs = CS.System.Collections.Generic['List`1[[RenteNor.Config.AdConfig, Game]]']()
                configs:Add(config('nosuch', 'x'))
                configs:Add(config('union', 'r1'))
                ads = CS.RenteNor.ad.CompositeAdAdapter()
                ads:init(configs)

                local load = CS.RenteNor.ad.AdLoadListener()
                load.onSuccessListener = function(id) table.insert(events, 'loaded ' .. id) end
                load.onErrorListener = function(id, message) table.insert(events, 'loadError ' .. id) end
                ads:preloadRewardVideoAd(true, load)
                readyAtOnce = ads:canShowRewardAd()

                show = CS.RenteNor.ad.AdShowListener()
                for _, name in ipairs({ 'onAdShow', 'onComplete', 'onClose', 'onError' }) do
                    show[name .. 'Listener'] = function(id) table.insert(events, name .. ' ' .. id) end
                end");
            Assert.Contains(logs, l => l.Contains("AdAdapter is Null![adID=nosuch]"));
            // Preloading only starts a load, so the ad is not ready in the same frame.
            Assert.False(env.Global.Get<bool>("readyAtOnce"));
            // One event, "loaded r1", means the union reward loaded and the skipped adapter added
            // nothing.
            Assert.True(Host.StepUntil(() => env.DoString("return #events")[0].Equals(1L), 5f));

            env.DoString("assert(ads:canShowRewardAd()) ads:showRewardVideo(show, 'shop')");
            // Four events in all: the load, then show, complete and close in that order.
            Assert.True(Host.StepUntil(() => env.DoString("return #events")[0].Equals(4L), 5f));
            Assert.Equal("loaded r1,onAdShow r1,onComplete r1,onClose r1", env.DoString("return table.concat(events, ',')")[0]);
            // A shown ad is spent, so nothing is ready until the next preload.
            Assert.False((bool)env.DoString("return ads:canShowRewardAd()")[0]);
        }
        // The position passed to showRewardVideo, "shop", appears in each of the three tracked
        // events.
        foreach (var tracked in new[] { "TTRewardVideoRequestShow", "TTRewardVideoPlayShow", "TTRewardVideoPlayComplete" })
        {
            Assert.Contains(logs, l => l.Contains("trackEvent " + tracked + " position=shop"));
        }
    }

    [Fact]
    public void A_second_preload_while_one_is_held_is_skipped()
    {
        string uparpuReward = Unit("p");
        var ads = new CompositeAdAdapter();
        // Union gets a reward and an interstitial and Uparpu a reward only, so three loads are
        // awaited.
        ads.init(new List<AdConfig> { Config("union", "r1", "i1"), Config("uparpu", uparpuReward) });
        ads.preloadRewardVideoAd(true, LoadListener());
        ads.preloadInterstitialAd(0, 0, true, LoadListener());
        StepUntilEvent("loaded r1");
        StepUntilEvent("loaded i1");
        StepUntilEvent("loaded " + uparpuReward);

        // Each adapter already holds a loaded ad, so these calls must neither load again nor call
        // their listeners at all, not even with an error.
        ads.preloadRewardVideoAd(true, LoadListener("again "));
        ads.preloadInterstitialAd(0, 0, true, LoadListener("again "));
        // Ten frames give a second load time to report if one had been started.
        for (int i = 0; i < 10; i++)
        {
            Host.Step();
        }
        Assert.DoesNotContain(events, e => e.StartsWith("again "));
        // Exactly one union request of each kind was logged across both rounds.
        Assert.Single(logs, l => l.StartsWith("[Union] LoadRewardVideoAd"));
        Assert.Single(logs, l => l.StartsWith("[Union] LoadFullScreenVideoAd"));
    }

    [Fact]
    public void Readiness_is_cleared_on_close_and_on_error()
    {
        var config = Config("union", "r1", "i1");
        // Cleared after Config enabled the reward, so the reward stays on with an empty id and its
        // load fails.
        config.rewardID = string.Empty;
        var ads = new CompositeAdAdapter();
        ads.init(new List<AdConfig> { config });

        // A failed load leaves nothing ready and nothing held: the next preload loads again.
        ads.preloadRewardVideoAd(true, LoadListener());
        // Two spaces appear because the empty id sits between "loadError" and the message "code id
        // is empty".
        StepUntilEvent("loadError  code id is empty");
        Assert.False(ads.canShowRewardAd());
        // The adapter keeps this same AdConfig object, so the new id is used by the next preload.
        config.rewardID = "r2";
        ads.preloadRewardVideoAd(true, LoadListener());
        StepUntilEvent("loaded r2");

        // An interstitial whose video fails to cache is dropped too: the next preload loads again.
        AdNative.FailNextVideoCache("cache failed");
        // Only the next interstitial's video cache fails, and its message is passed to the load
        // error.
        ads.preloadInterstitialAd(0, 0, true, LoadListener());
        StepUntilEvent("loadError i1 cache failed");

        // After close neither type is ready, and each preload loads a fresh ad.
        ads.preloadInterstitialAd(0, 0, true, LoadListener());
        StepUntilEvent("loaded i1");
        // Both shows start together and their close events may come in either order, hence two
        // separate waits.
        ads.showRewardVideo(ShowListener(), "a");
        ads.showInterstitialAd(ShowListener(), "b");
        StepUntilEvent("close r2");
        StepUntilEvent("close i1");
        Assert.False(ads.canShowRewardAd());
        Assert.False(ads.canShowInterstitialAd());
        // Cleared so that the waits below can pass only on loads started after the closes.
        events.Clear();
        ads.preloadRewardVideoAd(true, LoadListener());
        ads.preloadInterstitialAd(0, 0, true, LoadListener());
        StepUntilEvent("loaded r2");
        StepUntilEvent("loaded i1");
    }

    [Fact]
    public void An_interstitial_is_ready_only_once_cached()
    {
        var ads = new CompositeAdAdapter();
        ads.init(new List<AdConfig> { Config("union", "", "i1") });
        ads.preloadInterstitialAd(0, 0, true, LoadListener());
        // OnFullScreenAdLoad is logged when the ad data arrives, which is before its video is
        // cached.
        Assert.True(Host.StepUntil(() => logs.Contains("OnFullScreenAdLoad"), 5f));
        Assert.False(ads.canShowInterstitialAd());
        Assert.Empty(events);
        // A show asked for before caching produces no show events: the load is the only event ever
        // recorded.
        ads.showInterstitialAd(ShowListener(), "early");
        StepUntilEvent("loaded i1");
        Assert.True(ads.canShowInterstitialAd());
        Assert.Equal(new[] { "loaded i1" }, events);
    }

    [Fact]
    public void Show_goes_to_the_first_ready_adapter()
    {
        string uparpuReward = Unit("p");
        var ads = new CompositeAdAdapter();
        // Union comes first in the list, so it is tried first when both hold an ad.
        ads.init(new List<AdConfig> { Config("union", "u1"), Config("uparpu", uparpuReward) });
        ads.preloadRewardVideoAd(true, LoadListener());
        StepUntilEvent("loaded u1");
        StepUntilEvent("loaded " + uparpuReward);
        events.Clear();

        ads.showRewardVideo(ShowListener(), "first");
        StepUntilEvent("close u1");
        Assert.DoesNotContain(events, e => e.Contains(uparpuReward));

        // Union's ad is used up; Uparpu's is still cached and is the one shown next.
        Assert.True(ads.canShowRewardAd());
        events.Clear();
        ads.showRewardVideo(ShowListener(), "second");
        StepUntilEvent("close " + uparpuReward);
        Assert.Equal(new[] { "show " + uparpuReward, "complete " + uparpuReward, "close " + uparpuReward }, events);
        // The Uparpu adapter tracks under its own event name, carrying the position "second".
        Assert.Contains(logs, l => l.Contains("trackEvent UparpuRewardVideoRequestShow position=second"));
        Assert.False(ads.canShowRewardAd());
    }

    [Fact]
    public void Uparpu_interstitial_load_is_reported_when_it_arrives()
    {
        string interstitial = Unit("i");
        var ads = new UparpuAdAdapter();
        // The adapter is used directly, without the composite, with the app id and key passed
        // separately from the config.
        ads.init("app", "key", Config("uparpu", interstitialID: interstitial));
        ads.preloadFullScreenAd(0, 0, true, LoadListener());
        StepUntilEvent("loaded " + interstitial);
        ads.showFullScreenAd(ShowListener(), "x");
        StepUntilEvent("close " + interstitial);
        // The load is reported once, before any show callback, followed by show, complete and
        // close.
        Assert.Equal(new[] { "loaded " + interstitial, "show " + interstitial, "complete " + interstitial, "close " + interstitial }, events);
    }

    [Fact]
    public void Uparpu_banner_shows_once_loaded_320x50_centred_at_the_bottom()
    {
        // The screen size fixes the expected placement: centred, x = (1080 - 320) / 2 = 380; at
        // the bottom, y = 1920 - 50 = 1870.
        Screen.width = 1080;
        Screen.height = 1920;
        string banner = Unit("b");
        var ads = new CompositeAdAdapter();
        ads.init(new List<AdConfig> { Config("uparpu", bannerID: banner) });
        // The first call only starts loading the banner, so nothing is placed yet.
        ads.showBannerAd(600, 100, true, ShowListener());
        Assert.DoesNotContain(logs, l => l.StartsWith("[UpArpu] banner " + banner));
        // Two frames let the banner load finish before the second call.
        Host.Step();
        Host.Step();
        ads.showBannerAd(600, 100, true, ShowListener());
        // The 600 and 100 passed in do not set the size: the banner is placed at 320 by 50.
        Assert.Contains("[UpArpu] banner " + banner + " shown at x=380 y=1870 width=320 height=50", logs);
    }
}
