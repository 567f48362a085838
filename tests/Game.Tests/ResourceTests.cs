/*
 * Exercises ResourceManager and AssetBundleManager against plain-text bundle files in two folders:
 * the download folder (Constant.BundlePath) and the shipped folder (Constant.LocalBundlePath). It
 * also exercises LoadAssetsBundle against StreamingAssets/Android. A bundle file's text lists its
 * assets, and the manifest file named AssetBundle maps each bundle to its dependencies. Tests
 * write their own bundles on top of the shared ones, then judge loading and unloading by whether a
 * bundle file can be opened again. Dispose unloads common bundles before the reset, so no bundle
 * stays held into the next test.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using AlroZa;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using Xunit;

// ResourceManager and AssetBundleManager over unpacked bundles (the stand-in's plain-text bundles) in the
// persistent folder, the shipped ones under StreamingAssets/Android, and LoadAssetsBundle.
public class ResourceTests : IDisposable
{
    readonly LuaEnv lua = new LuaEnv();

    // A reset scene on this run's folders (StartScene's). Constant keeps the paths it first saw: follow them.
    internal static void UsePaths()
    {
        // After the reset, the Application paths are set from Constant's folders with any trailing
        // slash removed, so Unity-side and Constant paths name the same place.
        Host.Reset();
        Application.streamingAssetsPath = Constant.StreamingAssetPath.TrimEnd('/');
        Application.persistentDataPath = Constant.PersistentDataPath.TrimEnd('/');
    }

    public ResourceTests()
    {
        UsePaths();
        // Both folders are deleted recursively so no bundle from an earlier test can satisfy a
        // lookup. Each manifest line reads 'bundle: dependencies'; for example, resource/panel
        // needs resource/atlas and resource/fx, and every view bundle needs atlas.
        foreach (string dir in new[] { Constant.BundlePath, Constant.LocalBundlePath })
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        // The manifest bundle and the shared bundles. ResourceManager keeps what it loaded by name for the whole run,
        // so each test loads its own view.
        Bundles(Constant.BundlePath, "AssetBundle", "resource/panel: resource/atlas resource/fx\nresource/shop: resource/atlas resource/fx\n"
            + "resource/bag: resource/atlas\nresource/mail: resource/atlas\nresource/chest: resource/atlas resource/fx\nresource/quest: resource/atlas\nresource/heroes: resource/atlas\nresource/villains: resource/atlas",
            "resource/atlas", "Atlas\nStar", "resource/fx", "Fx");
    }

    public void Dispose()
    {
        // Common bundles stay loaded until UnLoadCommon, so they are released here before the host
        // is reset.
        AssetBundleManager.UnLoadCommon();
        Host.Reset();
        lua.Dispose();
    }

    // Bundle files under folder: path, then its lines, pair by pair.
    static void Bundles(string folder, params string[] fileThenText)
    {
        // Arguments come in path and text pairs, hence the step of two. The directory is created
        // first because each name carries a subfolder such as resource/.
        for (int i = 0; i < fileThenText.Length; i += 2)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(folder + fileThenText[i]));
            File.WriteAllText(folder + fileThenText[i], fileThenText[i + 1]);
        }
    }

    // Whether the bundle file is held loaded (the stand-in, as Unity, refuses to load it twice).
    static bool Loaded(string bundle)
    {
        // LoadFromFile returns null for a file that is already held loaded, so null means some
        // loader still owns it. Otherwise the probe loaded the file itself and unloads it at once,
        // leaving nothing behind.
        AssetBundle probe = AssetBundle.LoadFromFile(Constant.BundlePath + bundle);
        if (probe == null)
            return true;
        probe.Unload(false);
        return false;
    }

    [Fact]
    public void Sync_loads_read_each_asset_from_its_bundle_and_keep_it()
    {
        Bundles(Constant.BundlePath, "resource/panel", "Panel: Image\nPanel/Label: Text", "resource/click", "Click", "resource/walk", "Walk", "resource/hero_ske", "hero_ske: {\"armature\":[]}");

        // Two loads of one prefab give two active clones, while the template ResourceManager keeps
        // (IsExist) stays inactive. After a sync load, the main bundle and both its dependencies
        // are released.
        GameObject first = ResourceManager.LoadGameObjectResource("Panel", Constant.PREFABS_PATH);
        GameObject second = ResourceManager.LoadGameObjectResource("Panel", Constant.PREFABS_PATH);
        Assert.NotSame(first, second);
        Assert.True(first.activeInHierarchy);
        Assert.NotNull(first.transform.Find("Label").GetComponent<Text>());
        Assert.False(((GameObject)ResourceManager.IsExist("Panel")).activeInHierarchy);
        Assert.False(Loaded("resource/atlas"));
        Assert.False(Loaded("resource/fx"));
        Assert.False(Loaded("resource/panel"));

        // Audio clips come back as the cached asset itself, so a second load returns the same
        // object, unlike GameObjects, which are cloned.
        AudioClip click = ResourceManager.LoadAudioClip("Click", Constant.MUSIC_PATH);
        Assert.Equal("Click", click.name);
        Assert.Same(click, ResourceManager.LoadAudioClip("Click", Constant.MUSIC_PATH));
        Assert.Equal("Walk", ResourceManager.LoadAnimationClip("Walk", Constant.ANITMATION_PATH).name);
        // The DragonBones asset's text is whatever follows 'hero_ske: ' in its bundle line.
        Assert.Equal("{\"armature\":[]}", ResourceManager.LoadDragonBonesData("hero_ske").text);
    }

    [Fact]
    public void A_downloaded_bundle_wins_over_the_shipped_one()
    {
        // icons exists in both folders. The downloaded copy's Badge is found and the shipped
        // copy's Old is not. bg exists only in the shipped folder and still loads.
        Bundles(Constant.LocalBundlePath, "resource/icons", "Old", "resource/bg", "Bg");
        Bundles(Constant.BundlePath, "resource/icons", "Badge");

        Assert.Equal("Badge", ResourceManager.LoadSprite("Icons", Constant.MENU_SPRITE_PATH + "Badge").name);
        // Going through AssetBundleManager with the short name icons gives null for an asset that
        // only the shipped copy has.
        Assert.Null(AssetBundleManager.Instance.LoadAssetBundle<Sprite>("icons", "Old"));
        Assert.Equal("Bg", ResourceManager.LoadTexture2D("Bg", Constant.LANDSPRITE_SPRITE).name);
    }

    [Fact]
    public void Common_bundles_stay_loaded_until_UnLoadCommon()
    {
        Bundles(Constant.BundlePath, "resource/shop", "Shop");
        // Registering atlas as common keeps it loaded after Shop's sync load. fx is a dependency
        // that is not common, so it is released.
        ResourceManager.AddCommonBundleName("atlas");
        ResourceManager.LoadGameObjectResource("Shop", Constant.PREFABS_PATH);
        Assert.True(Loaded("resource/atlas"));
        Assert.False(Loaded("resource/fx"));
        Assert.Equal("Star", ResourceManager.LoadSprite("atlas", Constant.MENU_SPRITE_PATH + "Star").name);
        // the cached common bundle read as a main bundle, sync and async, stays loaded
        Assert.Equal("Atlas", ResourceManager.LoadResource<Sprite>("Atlas", Constant.MENU_SPRITE_PATH, false).name);
        // Reading the common atlas as a main bundle, by a sync load or through AsyncAssetBundle,
        // does not unload it. StepUntil runs frames for up to 5 seconds waiting for the callback.
        GameObject atlas = null;
        SingletonMonoBehaviour<UpdateManager>.Instance.StartCoroutine(AssetBundleManager.Instance.AsyncAssetBundle<GameObject>("Atlas", "Atlas", go => atlas = go));
        Assert.True(Host.StepUntil(() => atlas != null, 5f));
        Assert.True(Loaded("resource/atlas"));

        // UnLoadCommon releases the pinned bundle and empties the name list, so a name must be
        // added again before its bundle is pinned once more.
        AssetBundleManager.UnLoadCommon();
        Assert.False(Loaded("resource/atlas"));
        Assert.Empty(AssetBundleManager.CommonAssetbundleNames);
    }

    [Fact]
    public void An_async_batch_loads_dependencies_then_assets_and_calls_Lua_back()
    {
        Bundles(Constant.BundlePath, "resource/heroes", "Hero: Image", "resource/icon", "Icon", "resource/villains", "Villain");
        // the manifest as shipped only, not downloaded
        Directory.CreateDirectory(Constant.LocalBundlePath);
        // With the downloaded manifest moved away, dependencies must be resolved from the manifest
        // in the shipped folder.
        File.Move(Constant.BundlePath + "AssetBundle", Constant.LocalBundlePath + "AssetBundle");
        lua.DoString(@"
local R = CS.ResourceManager
seen, ended, count = {}, 0, 0
R.AsyncAddResourceAssetBundleName('Hero', 'GameObject', 'heroes')
R.AsyncAddResourceAssetBundleName('Icon', 'Sprite', nil)
R.StartAsyncLoad(function() table.insert(seen, tostring(R.IsExist('Hero') ~= nil)) end, function() ended = ended + 1 end)");

        Assert.True(Host.StepUntil(() => lua.Global.Get<long>("ended") == 1, 5f));
        // The first callback ran three times for the two queued assets. On its first call Hero was
        // not yet kept, so seen records false. The second callback ran once. Icon was queued with
        // a nil bundle name and still loads.
        Assert.Equal("false,true,true", lua.DoString("return table.concat(seen, ',')")[0]);
        Assert.IsType<Sprite>(ResourceManager.IsExist("Icon"));
        // Once the batch ends, both the dependency and the main bundle are released.
        Assert.False(Loaded("resource/atlas"));
        Assert.False(Loaded("resource/heroes"));

        // A later batch loads the shared dependency again.
        lua.DoString(@"
CS.ResourceManager.AsyncAddResourceAssetBundleName('Villain', 'GameObject', 'villains')
CS.ResourceManager.StartAsyncLoad(function() count = count + 1 end, function() ended = ended + 1 end)");
        // The second batch reopens atlas for villains. The 20 extra frames show that neither
        // callback runs again after the batch ends, with count at 2 for one queued asset.
        Assert.True(Host.StepUntil(() => lua.Global.Get<long>("ended") == 2, 5f));
        for (int i = 0; i < 20; i++) Host.Step();
        Assert.Equal(2L, lua.Global.Get<long>("count"));
        Assert.Equal(2L, lua.Global.Get<long>("ended"));
    }

    [Fact]
    public void A_Lua_view_is_loaded_parented_inactive_and_handed_to_Lua()
    {
        Bundles(Constant.BundlePath, "resource/bag", "Bag: Image");
        Transform layer = new GameObject("Layer").transform;
        lua.Global.Set("layer", layer);
        // LoadLuaView is given the parent, the prefab path, the Lua table and a callback. The
        // callback receives the table and the new LuaBehaviour, and Loaded stores the behaviour in
        // View.lb.
        lua.DoString(@"
View = {}
function View:Loaded(lb) self.lb = lb lb.luaObj = self end
CS.ResourceManager.LoadLuaView(layer, 'UI/Prefabs/Bag', View, View.Loaded)");
        LuaTable table = lua.Global.Get<LuaTable>("View");

        // Polling View.lb waits for the asynchronous load to call back.
        Assert.True(Host.StepUntil(() => table.Get<LuaBehaviour>("lb") != null, 5f));
        LuaBehaviour view = table.Get<LuaBehaviour>("lb");
        Assert.Equal("Bag(Clone)", view.name);
        Assert.Same(layer, view.transform.parent);
        Assert.False(view.gameObject.activeSelf);
        // The table's gameObject field is set to the clone, which is inactive under layer and is
        // named after the prefab with (Clone).
        Assert.Same(view.gameObject, table.Get<GameObject>("gameObject"));
        Assert.False(Loaded("resource/atlas"));
        Assert.False(Loaded("resource/bag"));

        // overlapping loads: each keeps its own bundles until its asset is read, a shared one included
        Bundles(Constant.BundlePath, "resource/chest", "Chest: Image", "resource/quest", "Quest: Image");
        lua.DoString("CS.ResourceManager.LoadLuaView(layer, 'UI/Prefabs/Chest', View, function(v, lb) v.chest = lb end)");
        // Chest starts two frames ahead of Quest. When Chest finishes, Quest still holds atlas,
        // which Chest also used, plus its own bundle. Only after Quest finishes are atlas and fx
        // both released.
        Host.Step();
        Host.Step();
        lua.DoString("CS.ResourceManager.LoadLuaView(layer, 'UI/Prefabs/Quest', View, function(v, lb) v.quest = lb end)");
        Assert.True(Host.StepUntil(() => table.Get<LuaBehaviour>("chest") != null, 5f));
        Assert.Null(table.Get<LuaBehaviour>("quest"));
        Assert.True(Loaded("resource/atlas") && Loaded("resource/quest"));
        Assert.True(Host.StepUntil(() => table.Get<LuaBehaviour>("quest") != null, 5f));
        Assert.False(Loaded("resource/atlas") || Loaded("resource/fx"));

        // Without a callback, LoadLuaView returns the behaviour directly: a new inactive clone
        // under layer, not the earlier instance.
        LuaBehaviour again = (LuaBehaviour)lua.DoString("return CS.ResourceManager.LoadLuaView(layer, 'UI/Prefabs/Bag')")[0];
        Assert.NotSame(view.gameObject, again.gameObject);
        Assert.Same(layer, again.transform.parent);
        Assert.False(again.gameObject.activeSelf);
    }

    [Fact]
    public void AsyncBundleClear_unloads_what_an_abandoned_load_opened()
    {
        Bundles(Constant.BundlePath, "resource/mail", "Mail");
        IEnumerator load = AssetBundleManager.Instance.AsyncAssetBundle<GameObject>("Mail", "Mail", go => { });
        SingletonMonoBehaviour<UpdateManager>.Instance.StartCoroutine(load);
        // One frame is enough for the coroutine to open the dependency atlas before the asset is
        // read.
        Host.Step();
        Assert.True(Loaded("resource/atlas"));

        // AsyncBundleClear releases what the unfinished load opened, so dropping the coroutine
        // does not leave atlas held.
        AssetBundleManager.Instance.AsyncBundleClear();
        Assert.False(Loaded("resource/atlas"));
    }

    [Fact]
    public void LoadAssetsBundles_loads_the_dependencies_named_in_the_Android_manifest()
    {
        string android = Constant.AssetBundleLocalPath;
        // The Android file is this folder's manifest, and it lists the two dependencies of
        // cube.data.
        Bundles(android, "Android", "cube.data: materials textures", "materials", "Red", "textures", "Bricks", "cube.data", "Cube");
        var log = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);

        // Two calls log the same five lines: two False values, the dependency count 2, then one
        // line per dependency in manifest order.
        LoadAssetsBundle.LoadAssetsBundles();
        LoadAssetsBundle.LoadAssetsBundles();
        string[] once = { "False", "False", "2", "depends materials", "depends textures" };
        Assert.Equal(new[] { once, once }.SelectMany(line => line), log);
    }

    [Fact]
    public void LuaUpdateTips_shows_its_text_in_the_shipped_tips_prefab()
    {
        // Installed prepares the shipped StreamingAssets that hold the tips prefab. Init clones
        // the prefab and puts the text into its Text component.
        StartScene.Installed();

        lua.DoString("CS.LuaUpdateTips():Init('new version')");
        Assert.Equal("new version", GameObject.Find("LuaUpdateTips(Clone)").GetComponentInChildren<Text>().text);
    }
}
