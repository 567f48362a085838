using System.Collections.Generic;
using System.IO;
using System.Text;
using AlroZa;
using UnityEngine;
using XLua;
using Xunit;
using static StartScene;

// The start component -> AppConfigManager -> LuaUpdateManager -> main.lua ->
// AssetBundleManager, on StreamingAssets packed from Assets/ and a config server and CDN in a file:// folder.
public class StartTests
{
    static string Persistent(string path) { return Constant.PersistentDataPath + path; }

    // A press and release of the mouse over the button (an overlay canvas: world points are screen points).
    static void Click(UnityEngine.UI.Button button)
    {
        // Two frames are needed: one with the button held over it so the press registers, and one
        // after release so the click fires.
        Input.mousePosition = button.transform.position;
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMouseButton(0, false);
        Host.Step();
    }

    [Fact]
    public void First_install_unpacks_Lua_and_bundles_then_Lua_starts_the_game()
    {
        // The install and web config must both exist before Launch, because the start component
        // reads them during its first frames.
        FreshInstall();
        WebConfig(Settings());
        Launch();

        Assert.True(RunUntilStarted());
        // The message must appear exactly once, so main.lua ran a single time.
        Assert.Equal(1, Count("Log Game started: AssetBundle 1.0.0, Lua 1"));
        Assert.True(File.Exists(Persistent("LuaScripts/main.lua")));
        Assert.Equal("Main", File.ReadAllText(Persistent("AssetBundle/resource/main")).Trim());
        // Both the Lua zip and the bundle zip are deleted once unpacked.
        Assert.False(File.Exists(Constant.LuaZipPersistentPath));
        Assert.False(File.Exists(Constant.AssetBundlePersistentPath));
        Assert.Equal("1.0.0", CommonUtils.GetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion));
        // A full bar reads 1 and is shown with one decimal as 100.0%. The loading scene is hidden
        // once the game starts.
        Assert.Equal(1f, Load.loadPress.value);
        Assert.Equal("100.0%", Load.textPress.text);
        Assert.False(Load.loadScene.activeSelf);
    }

    [Fact]
    public void Bundle_patches_are_downloaded_and_applied_one_step_at_a_time()
    {
        FreshInstall();
        // Lua version 1 is offered along with the chain of bundle versions. Each Patch publishes
        // the zip for one step, named from its starting version and a number, such as
        // AssetBundle.1.0.0_101.zip.
        WebConfig(Settings(1, "1.0.0", "1.0.1", "1.0.2"));
        Patch("1.0.0", "101", "resource/main", "Main 101", "resource/a", "A");
        Patch("1.0.1", "102", "resource/main", "Main 102", "resource/b", "B");
        Launch();

        Assert.True(RunUntilStarted());
        Assert.Equal(1, Count("Log Game started: AssetBundle 1.0.2"));
        // Patches apply in order. resource/main ends with the second patch's text, files added by
        // both patches remain, and no zip is left behind.
        Assert.Equal("Main 102", File.ReadAllText(Persistent("AssetBundle/resource/main")));
        Assert.True(File.Exists(Persistent("AssetBundle/resource/a")) && File.Exists(Persistent("AssetBundle/resource/b")));
        Assert.Equal("1.0.2", CommonUtils.GetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion));
        Assert.Empty(Directory.GetFiles(Constant.PersistentDataPath, "*.zip"));
    }

    [Fact]
    public void Lua_hot_update_downloads_the_newer_scripts_and_runs_them()
    {
        // A second Lua project takes main.lua with one extra log line at the top. Packed as
        // LuaScripts.2.zip and offered as Lua version 2, it is downloaded and run in place of the
        // installed scripts.
        string project = Path.Combine(Root, "lua2");
        Directory.CreateDirectory(project + "/Assets/LuaScripts");
        File.WriteAllText(project + "/Assets/LuaScripts/main.lua", "CS.UnityEngine.Debug.Log('main.lua 2')\n" + File.ReadAllText(Project + "/Assets/LuaScripts/main.lua"));
        FreshInstall();
        PackLua(project, Cdn + "/LuaScripts.2.zip");
        WebConfig(Settings(2));
        Launch();

        Assert.True(RunUntilStarted());
        Assert.Equal(1, Count("Log main.lua 2"));
        Assert.Equal(1, Count("Log Game started: AssetBundle 1.0.0, Lua 2"));
        // LuaVersion in PlayerPrefs becomes 2, and the downloaded zip is removed.
        Assert.Equal(2, CommonUtils.GetPlayerPrefsInt(PlayerPrefsType.LuaVersion));
        Assert.False(File.Exists(Constant.LuaZipPersistentPath));
    }

    [Fact]
    public void Scripts_encrypted_at_pack_time_are_decrypted_by_the_loader()
    {
        string project = Path.Combine(Root, "crypt");
        Directory.CreateDirectory(project + "/Assets/LuaScripts/ui");
        // main.lua requires ui.lib by a dotted name. The file is stored flat as
        // LuaScripts/lib.lua, and its bytes differ from the source until LuaEncryption decrypts
        // them.
        File.WriteAllText(project + "/Assets/LuaScripts/main.lua", "CS.UnityEngine.Debug.Log('loaded ' .. require('ui.lib').text)");
        File.WriteAllText(project + "/Assets/LuaScripts/ui/lib.lua", "return { text = 'lib' }");
        FreshInstall(luaProject: project);
        Launch();

        Assert.True(Host.StepUntil(() => Count("Log loaded lib") == 1, 20f));
        byte[] stored = File.ReadAllBytes(Persistent("LuaScripts/lib.lua"));
        Assert.NotEqual(Encoding.UTF8.GetBytes("return { text = 'lib' }"), stored);
        Assert.Equal("return { text = 'lib' }", Encoding.UTF8.GetString(Singleton<LuaEncryption>.Instance.Decrypt(Persistent("LuaScripts/lib.lua"))));
    }

    [Fact]
    public void Offline_start_goes_on_with_the_local_config()
    {
        // No web config is published, so start-up carries on with the installed config, which here
        // sets OpenShopPay. The source dictionary stays null and no update is flagged.
        FreshInstall(config => config["OpenShopPay"] = true);
        Launch();

        Assert.True(RunUntilStarted());
        Assert.Equal(1, Count("Log Game started: AssetBundle 1.0.0, Lua 1"));
        Assert.True(Constant.OpenPay);
        Assert.Null(Constant.SourceDcitionary);
        Assert.False(Constant.luaNeedUpdate || Constant.assetNeedUpdate);
    }

    [Theory]
    [InlineData(true, true, "review")]
    [InlineData(false, true, "test")]
    [InlineData(false, false, "release")]
    public void Review_test_or_release_config_is_chosen(bool review, bool debug, string chosen)
    {
        FreshInstall(config => config["IsDebug"] = debug);
        WebAppConfig release = Settings(), test = Settings();
        // The review config offers a Lua update and a patch that are not on the CDN: a review build must not fetch them.
        WebAppConfig reviewing = Settings(2, "1.0.0", "1.0.1");
        release.UpdatePackageName = "release";
        test.UpdatePackageName = "test";
        reviewing.UpdatePackageName = "review";
        // With ReviewAppVersion 1.0.0, the review config is chosen and IsArraignment is set. With
        // 0.9.0, IsDebug picks the test config when true and the release config when false.
        // UpdatePackageName shows which config was used.
        WebConfig(new WebAppConfigNew { ReviewAppVersion = review ? "1.0.0" : "0.9.0", ReleaseConfig = release, TestConfig = test, ReviewConfig = reviewing });
        Launch();

        Assert.True(RunUntilStarted());
        Assert.Equal(chosen, Constant.UpdatePackageName);
        Assert.Equal(review, Constant.IsArraignment);
        Assert.Equal(1, Count("Log Game started: AssetBundle 1.0.0, Lua 1"));
    }

    [Theory]
    [InlineData("1.9.6", null, true)]
    [InlineData("1.10", null, true)]
    [InlineData("1.9", "1.0.1", true)]
    [InlineData("1.9.5", "1.0.0", false)]
    public void Minimum_versions_force_an_update(string minimumApp, string minimumSource, bool forced)
    {
        // The installed app is 1.9.5. Minimums of 1.9.6 and 1.10 both force an update, so 10
        // counts as greater than 9. App minimum 1.9 is met, but a source minimum of 1.0.1 is above
        // the installed bundles' 1.0.0 and forces. Equal versions (1.9.5 and 1.0.0) do not force.
        FreshInstall(config => config["AppVersion"] = "1.9.5");
        WebAppConfig settings = Settings();
        settings.MinimumSupport = minimumApp;
        settings.SouceMinimumSupport = minimumSource;
        settings.UpdatePackageName = "game.apk";
        WebConfig(settings);
        Launch();

        Assert.True(RunUntilStarted());
        Assert.Equal(forced, Constant.ForcedUpdate);
        // Forced or not, ForcedUpdateAppVersion opens the package in the CDN's APK folder with a
        // d= query appended.
        CommonUtils.ForcedUpdateAppVersion();
        Assert.StartsWith("file://" + Cdn + "/APK/game.apk?d=", Application.OpenedURLs[0]);
    }

    [Fact]
    public void Failed_download_is_retried_then_reported_and_repair_installs_again()
    {
        FreshInstall();
        WebConfig(Settings(1, "1.0.0", "1.0.1"));
        LuaEnv env = new LuaEnv();
        // The Lua function given to Fault_ToleranceErrorHandler is the one called when a download
        // keeps failing.
        NetworkManager.Fault_ToleranceErrorHandler((LuaFunction)env.DoString("return function() CS.UnityEngine.Debug.Log('reported') end")[0]);
        Launch();

        Assert.True(Host.StepUntil(() => Count("Log reported") == 1, 20f));
        // The missing patch zip is tried three times, and ZipManager logs each failure, before the
        // handler is called. The error text is shown in textTips, and the bundle version stays
        // 1.0.0.
        Assert.Equal(3, Count("Error Class=ZipManager,content=Download failed: file://" + Cdn + "/AssetBundle/AssetBundle.1.0.0_101.zip"));
        Assert.Equal("更新失败，请重启应用", Load.textTips.text);
        Assert.Equal("1.0.0", Constant.AssetBundleVersion);
        Assert.Equal(0, Count("Log Game started"));

        // The patch reaches the CDN; on the error screen the player presses repair twice, then confirms.
        File.WriteAllText(Persistent("save.txt"), "old");
        // save.txt and the raised LuaVersion are state that repair must wipe. After the repair the
        // file is gone and the game starts with Lua 1 again.
        CommonUtils.SetPlayerPrefsInt(PlayerPrefsType.LuaVersion, 5);
        Patch("1.0.0", "101", "resource/main", "Main 101");
        Click(Load.RepairBtn);
        // After two repair presses the confirm window is open. Confirming closes it and
        // reinstalls, and this time the published patch carries the bundles to 1.0.1.
        Click(Load.RepairBtn);
        Assert.True(Load.ConfirmWindow.activeSelf);
        Click(Load.ConfirmBtn);

        Assert.False(Load.ConfirmWindow.activeSelf);
        Assert.True(RunUntilStarted());
        Assert.Equal(1, Count("Log Game started: AssetBundle 1.0.1, Lua 1"));
        // No exception is logged at any point during the repair.
        Assert.Equal(0, Count("Exception"));
        Assert.False(File.Exists(Persistent("save.txt")));
        Assert.True(File.Exists(Persistent("LuaScripts/main.lua")));
        Assert.Equal("Main 101", File.ReadAllText(Persistent("AssetBundle/resource/main")));
    }

    [Fact]
    public void Stored_bundle_version_older_than_the_shipped_one_sends_to_repair()
    {
        FreshInstall();
        Launch();
        Assert.True(RunUntilStarted());
        File.WriteAllText(Persistent("save.txt"), "old");
        // A stored version of 0.9.0 is below the shipped 1.0.0, so the second launch repairs.
        // save.txt is removed, and the version and bundles are restored.
        CommonUtils.SetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion, "0.9.0");

        Launch();

        Assert.True(RunUntilStarted());
        Assert.False(File.Exists(Persistent("save.txt")));
        Assert.Equal("1.0.0", CommonUtils.GetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion));
        Assert.True(File.Exists(Persistent("AssetBundle/resource/main")));
    }
}
