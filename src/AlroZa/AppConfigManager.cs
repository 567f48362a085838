/*
 * Startup configuration: reads the packaged AppConfig JSON, copies its values into the static
 * Constant fields, then fetches the per-platform web config and overlays the section picked for
 * this build. LocalConfigHandler and WebConfigHandler run in that order as LoadUrl callbacks, the
 * second started at the end of the first, and both rely on cdnUrl, which is set between them. The
 * installed Lua and asset bundle versions come from PlayerPrefs when they have been recorded.
 * UpdateLuaVersion and UpdateAssetBundleVersion later write new versions back to both Constant and
 * PlayerPrefs. The chain always ends by starting LuaUpdateManager, whether or not the web config
 * arrived.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace AlroZa
{
    /// <summary>
    /// 读取本地 AppConfig 与配置服的 WebAppConfigNew，写入 Constant，然后开始 Lua 更新
    /// </summary>
    public class AppConfigManager : Manager<AppConfigManager>
    {
        /// <summary>
        /// Set by LocalConfigHandler from CdnConfigSever plus Constant.Platform; WebConfigHandler
        /// builds the Lua zip URL from it, so it is only valid once the local config has been read.
        /// </summary>
        private string cdnUrl;

        public void InitConfig()
        {
            CommonUtils.LoadUrl(Constant.AppConfigJsonLocalPath, LocalConfigHandler);
        }

        /// <summary>
        /// Fills Constant from the packaged config. SetSwitches here gives the switch values that
        /// WebConfigHandler later overwrites when a web section is found.
        /// </summary>
        private void LocalConfigHandler(WWW www)
        {
            Constant.LocalAppConfigJson = www.text;
            AppConfig config = JsonMapper.ToObject<AppConfig>(www.text);
            Constant.AppVersion = config.AppVersion;
            Constant.LocalAssetBundleVersion = config.AssetBundleVersion;
            Constant.SeverUrl = config.SeverUrl;
            Constant.TestSeverUrl = config.TestseverUrl;
            Constant.ConfigSever = config.ConfigSever;
            Constant.GameIsDebug = config.IsDebug;
            Constant.F = config.Channel.F;
            Constant.TalkingDataKey = config.Channel.TalkingDataKey;
            Constant.ReYunKey = config.Channel.ReYunKey;
            Constant.TTappId = config.Channel.TTappId;
            Constant.TTRewardAdKey = config.Channel.TTRewardAdKey;
            Constant.TTinterstitialID = config.Channel.TTinterstitialID;
            SetSwitches(config);

            // 已安装的版本：有记录用记录，没有用包内的
            Constant.realLocalAssetBundleVersion = CommonUtils.GetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion);
            Constant.realLuaVersion = CommonUtils.GetPlayerPrefsInt(PlayerPrefsType.LuaVersion);
            // Example: a recorded value of "" with a packaged "1.2" gives AssetBundleVersion
            // "1.2", while realLocalAssetBundleVersion stays empty; for Lua, a recorded 0 plays
            // the same role.
            Constant.AssetBundleVersion = Constant.realLocalAssetBundleVersion == string.Empty ? config.AssetBundleVersion : Constant.realLocalAssetBundleVersion;
            Constant.LuaVersion = Constant.realLuaVersion == 0 ? config.LuaVersion.Version : Constant.realLuaVersion;
            Constant.LuaFilesCount = config.LuaVersion.Count;

            // The platform name is appended directly, so the server value must carry its own
            // trailing separator.
            cdnUrl = config.CdnConfigSever + Constant.Platform;
            Constant.AssetBundleZipUrl = cdnUrl + "/AssetBundle/";
            Constant.ForcedUpdateUrl = cdnUrl;

            // The SDK starts here, after the channel keys above are in Constant and before the web
            // config is requested.
            SingletonMonoBehaviour<SDKManager>.Instance.Init();

            Constant.AppConfigJsonWebPath = config.ConfigSever + Constant.Platform + "/WebAppConfig.json";
            CommonUtils.LoadUrl(Constant.AppConfigJsonWebPath, WebConfigHandler);
        }

        private void WebConfigHandler(WWW www)
        {
            // Any error text on the request leaves webConfig null, and that drives the offline
            // branch below.
            WebAppConfigNew webConfig = string.IsNullOrEmpty(www.error) ? JsonMapper.ToObject<WebAppConfigNew>(www.text) : null;
            Constant.WebAppConfigJson = webConfig == null ? null : www.text;
            // 提审版本用提审配置，调试包用测试配置，否则用正式配置
            Constant.IsArraignment = webConfig != null && webConfig.ReviewAppVersion == Constant.AppVersion;
            // A review match wins even on a debug build; otherwise a debug build takes TestConfig.
            // A null chosen section, for example a missing ReleaseConfig, is handled like being
            // offline.
            WebAppConfig config = webConfig == null ? null : Constant.IsArraignment ? webConfig.ReviewConfig : Constant.GameIsDebug ? webConfig.TestConfig : webConfig.ReleaseConfig;
            if (config == null)
            {
                // 离线：沿用本地的值，没有更新列表
                GameLog.Log("No web config, local values used " + www.error, "AppConfigManager", Constant.User_Landarex);
                // Carries the installed Lua version and count, so WebLuaVersion ends up equal to
                // LuaVersion. The switches are not touched, so the values from the local config
                // stay.
                config = new WebAppConfig { LuaVersion = new LuaVersion { Version = Constant.LuaVersion, Count = Constant.LuaFilesCount } };
            }
            else
            {
                SetSwitches(config);
            }
            // Null when offline, because webConfig is null then.
            Constant.ReleaseUdid = webConfig?.ReleaseUdid;
            Constant.WebLuaVersion = config.LuaVersion.Version;
            Constant.WebFilesCount = config.LuaVersion.Count;
            Constant.LuaWebZipUrl = cdnUrl + "/LuaScripts." + Constant.WebLuaVersion + ".zip";
            Constant.SourceDcitionary = config.SourceDcitionary;
            Constant.SourceNamesDcitionary = config.SourceNamesDcitionary;
            // An absent list becomes empty, so later readers never see null here.
            Constant.SourceVersionManagement = config.SourceVersionManagement ?? new List<BundleVersion>();
            Constant.MaxFault_Tolerance = config.MaxFault_Tolerance;
            Constant.UpdatePackageName = config.UpdatePackageName;
            // A missing ErrorReporting block turns reporting off.
            Constant.OpenErrorReporting = config.ErrorReporting != null && config.ErrorReporting.OpenErrorReporting;
            Constant.ReportingServer = config.ErrorReporting?.ReportingServer;
            // Forced update when either the app version or the effective asset bundle version is
            // below its minimum; for example, AppVersion "1.9.5" against MinimumSupport "1.10"
            // gives true.
            Constant.ForcedUpdate = VersionBelow(Constant.AppVersion, config.MinimumSupport) || VersionBelow(Constant.AssetBundleVersion, config.SouceMinimumSupport);
            if (Constant.OpenErrorReporting)
            {
                ErrorReport.GetInstance();
            }
            // Runs on both the online and the offline path, after every Constant value above has
            // been set.
            LuaUpdateManager.Instance.Init();
        }

        /// <summary>
        /// AppConfig 与 WebAppConfig 的开关同名
        /// </summary>
        private void SetSwitches(object config)
        {
            // Reads public fields by name through reflection, so each name must be a public bool
            // field on both AppConfig and WebAppConfig. A missing field makes GetField return null
            // and the call throw, and a non-bool field fails the cast.
            Func<string, bool> get = name => (bool)config.GetType().GetField(name).GetValue(config);
            Constant.OpenPay = get("OpenShopPay");
            Constant.OpenAdHorizontal = get("OpenAdHorizontal");
            Constant.OpenSubscription = get("OpenSubscription");
            Constant.OpenSubscriptionBackstage = get("OpenSubscriptionBackstage");
            Constant.OpenAd = get("OpenAd");
            Constant.OpenRewardAd = get("OpenRewardAd");
            Constant.OpenTurntable = get("OpenTurntable");
            Constant.OpenWelfare = get("OpenWelfare");
            Constant.OpeninterstitialID = get("OpeninterstitialID");
            Constant.IsLocalNotification = get("OpenLocalNotification");
            Constant.IsEvaluate = get("OpenEvaluate");
        }

        /// <summary>
        /// 逐段按数字比较："1.9.5" 低于 "1.10"，缺的段按 0 算
        /// </summary>
        private static bool VersionBelow(string version, string minimum)
        {
            if (string.IsNullOrEmpty(minimum))
            {
                // An empty minimum sets no requirement.
                return false;
            }
            // int.Parse throws on a part that is not a number, such as "2b", and version must not
            // be null.
            string[] have = version.Split('.'), need = minimum.Split('.');
            // Example: "1.2" against "1.2.0" compares 1=1, 2=2, then 0 (the missing part) against
            // 0, all equal, so the result is false.
            for (int i = 0; i < Math.Max(have.Length, need.Length); i++)
            {
                int a = i < have.Length ? int.Parse(have[i]) : 0, b = i < need.Length ? int.Parse(need[i]) : 0;
                if (a != b)
                {
                    return a < b;
                }
            }
            return false;
        }

        public void UpdateLuaVersion()
        {
            // Needs WebConfigHandler to have run. Only the version is saved to PlayerPrefs;
            // LuaFilesCount is changed in memory only.
            Constant.LuaVersion = Constant.realLuaVersion = Constant.WebLuaVersion;
            Constant.LuaFilesCount = Constant.WebFilesCount;
            CommonUtils.SetPlayerPrefsInt(PlayerPrefsType.LuaVersion, Constant.WebLuaVersion);
        }

        public void UpdateAssetBundleVersion(string version)
        {
            // Saving to PlayerPrefs makes the next LocalConfigHandler pick this version over the
            // packaged one.
            Constant.AssetBundleVersion = Constant.realLocalAssetBundleVersion = version;
            CommonUtils.SetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion, version);
        }
    }
}
