using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using AlroZa;
using LitJson;
using UnityEngine;

// The host's and editor's part of a start for StartTests: paths, packing StreamingAssets, the start scene,
// a config server and CDN that are one file:// folder.
static class StartScene
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    public static readonly string Project = Path.GetFullPath(Path.Combine(SourceDir(), "../.."));
    public static readonly string Server = Path.Combine(Root, "server");
    public static readonly string Cdn = Path.Combine(Server, "Android");
    public static List<string> Log = new List<string>();
    public static AsyncLoad Load;

    // Constant keeps the paths it first sees: give the whole test run this process's own folders before any
    // test touches it (the stand-in's default persistent folder is shared by every process).
    [ModuleInitializer]
    internal static void OwnFolders()
    {
        Application.streamingAssetsPath = Path.Combine(Root, "StreamingAssets");
        Application.persistentDataPath = Path.Combine(Root, "persistent");
        AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
        {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        };
    }

    static string SourceDir([CallerFilePath] string path = "") { return Path.GetDirectoryName(path); }

    // A phone with nothing installed: empty persistent folder and PlayerPrefs, StreamingAssets packed from
    // Assets/ (AppConfig.json pointed at Server and changed by edit), an empty Server.
    public static void FreshInstall(Action<JsonData> edit = null, string luaProject = null)
    {
        Host.Reset();
        // Constant keeps the paths it first saw: follow them.
        Application.streamingAssetsPath = Constant.StreamingAssetPath.TrimEnd('/');
        Application.persistentDataPath = Constant.PersistentDataPath.TrimEnd('/');
        foreach (string dir in new[] { Application.persistentDataPath, Application.streamingAssetsPath, Server })
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
        }
        Directory.CreateDirectory(Cdn + "/AssetBundle");
        PlayerPrefs.DeleteAll();
        NetworkManager.Fault_Tolerance = 0;

        PackLua(luaProject ?? Project, Constant.LuaZipPath);
        Directory.CreateDirectory(Constant.AssetBundleLocalPath);
        BootScene.Zip(Constant.AssetBundleZipStreamingAssetPath, Path.Combine(Project, "Assets/TempAssetBundle"));
        JsonData config = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Project, "Assets/StreamingAssets/Android/AppConfig.json")));
        config["ConfigSever"] = config["CdnConfigSever"] = "file://" + Server + "/";
        edit?.Invoke(config);
        File.WriteAllText(Constant.AppConfigJsonLocalPath, config.ToJson());
    }

    // The editor's packing, its encrypted output kept in this run's folder.
    public static void PackLua(string projectDir, string zipPath)
    {
        Singleton<LuaEncryption>.Instance.outputPath = Path.Combine(Root, "TempLuaScripts", "LuaScripts");
        BootScene.PackLua(projectDir, zipPath);
    }

    // A bundle patch on the CDN: AssetBundle.<from>_<name>.zip holding AssetBundle/<file> = text, pair by pair.
    public static void Patch(string from, string name, params string[] fileThenText)
    {
        string folder = Path.Combine(Root, "patch");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        for (int i = 0; i < fileThenText.Length; i += 2)
        {
            string file = Path.Combine(folder, "AssetBundle", fileThenText[i]);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, fileThenText[i + 1]);
        }
        BootScene.Zip(Cdn + "/AssetBundle/AssetBundle." + from + "_" + name + ".zip", folder);
    }

    // The remote WebAppConfigNew on the config server.
    public static void WebConfig(WebAppConfigNew config)
    {
        config.Platform = "Android";
        File.WriteAllText(Cdn + "/WebAppConfig.json", JsonMapper.ToJson(config));
    }

    // The same settings for release, test and review.
    public static void WebConfig(WebAppConfig config)
    {
        WebConfig(new WebAppConfigNew { ReleaseConfig = config, TestConfig = config, ReviewConfig = config });
    }

    // Remote settings: a Lua version, the bundle versions in order (patch names are the versions without dots).
    public static WebAppConfig Settings(int luaVersion = 1, params string[] bundleVersions)
    {
        if (bundleVersions.Length == 0) bundleVersions = new[] { "1.0.0" };
        return new WebAppConfig
        {
            LuaVersion = new LuaVersion { Version = luaVersion, Count = 1 },
            MaxFault_Tolerance = 3,
            SourceDcitionary = new List<string>(bundleVersions),
            SourceNamesDcitionary = new List<string>(Array.ConvertAll(bundleVersions, v => v.Replace(".", string.Empty))),
            SourceVersionManagement = new List<BundleVersion> { new BundleVersion { VersionName = "1.0.0", Count = 2 } },
        };
    }

    // The app started on the phone as it is: a new scene with the loading screen, SDKManager and the start component.
    public static void Launch()
    {
        Host.Reset();
        Log = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => { lock (Log) Log.Add(type + " " + condition); };
        Load = BootScene.Build();
    }

    // A first install run to its end, then an empty scene: what the start unpacked (the shipped bundles) stays.
    public static void Installed()
    {
        FreshInstall();
        Launch();
        if (!RunUntilStarted()) throw new InvalidOperationException("the first install did not finish");
        Host.Reset();
    }

    public static int Count(string start)
    {
        lock (Log) return Log.FindAll(line => line.StartsWith(start)).Count;
    }

    // Steps frames until Lua has logged "Game started" `times` times, then a few more for anything left running.
    public static bool RunUntilStarted(int times = 1)
    {
        bool started = Host.StepUntil(() => Count("Log Game started") >= times, 20f);
        for (int i = 0; i < 10; i++) Host.Step();
        return started;
    }
}
