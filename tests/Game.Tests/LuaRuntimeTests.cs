/*
 * Runs LuaManager end to end on real script files. Each test writes plain scripts under a
 * temporary editor root and encrypts them with LuaEncryption through BootScene.Encrypt, into the
 * persistent or streaming LuaScripts folder. LuaManager.Init then loads from whichever folder
 * applies, decrypting as it goes. The tests cover LuaBehaviour's Lua callbacks, module caching,
 * reloads, separate environments, wrapped C# types and LuaDefinition's delegate helpers. Both
 * script folders and the temporary root are deleted before and after each test, and the encryption
 * output path is restored.
 */
using System;
using System.IO;
using System.Text;
using AlroZa;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using Xunit;

// LuaManager, LuaBehaviour and LuaDefinition, run by scripts the test writes and encrypts with
// the project's own LuaEncryption, so every load goes through its decryption.
public class LuaRuntimeTests : IDisposable
{
    readonly string persistentScripts, streamingScripts;
    /// <summary>
    /// A fresh folder name per test object, so runs never share editor sources.
    /// </summary>
    readonly string editorRoot = Path.Combine(Path.GetTempPath(), "lua-runtime-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Saved because Encrypt overwrites the singleton's output path. Dispose puts it back.
    /// </summary>
    readonly string encryptionOutput = Singleton<LuaEncryption>.Instance.outputPath;
    readonly LuaManager lua = Singleton<LuaManager>.Instance;

    public LuaRuntimeTests()
    {
        Host.Reset();
        // Constant keeps the paths it first saw (GetProtoFile reads through it): follow them.
        Application.persistentDataPath = Constant.PersistentDataPath.TrimEnd('/');
        Application.streamingAssetsPath = Constant.StreamingAssetPath.TrimEnd('/');
        // Both folders are derived after the application paths above are set, so they match the
        // paths Constant holds.
        persistentScripts = CommonUtils.GetPersistentDataPath() + "LuaScripts/";
        streamingScripts = CommonUtils.GetStreamingAssetsPath() + "LuaScripts/";
        // Leftover folders from an earlier run would decide which folder Init picks, so they are
        // removed first.
        Clean();
    }

    public void Dispose()
    {
        Host.Reset();
        Clean();
        Singleton<LuaEncryption>.Instance.outputPath = encryptionOutput;
    }

    void Clean()
    {
        foreach (string dir in new[] { persistentScripts, streamingScripts, editorRoot })
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    // The scripts as the editor keeps them (Assets/LuaScripts), encrypted by LuaEncryption.Encryption into outDir.
    void Encrypt(string outDir, params string[] nameThenCode)
    {
        // Sources are rebuilt from scratch on every call, so scripts from an earlier Encrypt in
        // the same test do not leak into the output.
        string source = Path.Combine(editorRoot, "Assets/LuaScripts");
        if (Directory.Exists(source)) Directory.Delete(source, true);
        Directory.CreateDirectory(source);
        // The arguments alternate file name and file text, so the count must be even.
        for (int i = 0; i < nameThenCode.Length; i += 2)
            File.WriteAllText(Path.Combine(source, nameThenCode[i]), nameThenCode[i + 1]);
        // The output path must be set before encrypting. The encrypted files land in whichever
        // script folder the caller passed.
        Singleton<LuaEncryption>.Instance.outputPath = outDir;
        BootScene.Encrypt(editorRoot);
    }

    T Global<T>(string name)
    {
        return lua.GlobalLuaEnv.Global.Get<T>(name);
    }

    [Fact]
    public void Main_script_drives_a_LuaBehaviour_view()
    {
        // The script resolves 'ui.util' to util.lua at the scripts' root, as the same prefix does
        // for counter.lua below. It also reads msg.proto back through LuaDefinition.GetProtoFile.
        Encrypt(persistentScripts,
            "main.lua", @"
local util = require('ui.util')
Panel = { frames = 0 }
function Panel:Start() self:GetControl('Text', 'Label').text = util.greet(self.gameObject.name) end
function Panel:Update() self.frames = self.frames + 1 end
function Panel:OnDestroy() closed = self.frames end
local go = CS.UnityEngine.GameObject('Panel')
CS.UnityEngine.GameObject('Label').transform:SetParent(go.transform)
go.transform:Find('Label').gameObject:AddComponent(typeof(CS.UnityEngine.UI.Text))
go:AddComponent(typeof(CS.AlroZa.LuaBehaviour)).luaObj = Panel
proto = CS.AlroZa.LuaDefinition.GetProtoFile('msg.proto')",
            "util.lua", "return { greet = function(n) return 'hello ' .. n end }",
            "msg.proto", "message Ping {}");

        lua.Init();
        Host.Step();
        // Start runs once on the first step and Update once on each step, so frames reads 2.
        Host.Step();

        GameObject panel = GameObject.Find("Panel");
        Assert.Equal("hello Panel", panel.transform.Find("Label").GetComponent<Text>().text);
        Assert.Equal(2L, Global<LuaTable>("Panel").Get<long>("frames"));
        Assert.Equal("message Ping {}", Global<string>("proto"));
        UnityEngine.Object.Destroy(panel);
        Host.Step();
        // The destroying step still runs Update before OnDestroy, so closed records 3.
        Assert.Equal(3L, Global<long>("closed"));
    }

    [Fact]
    public void Init_takes_the_persistent_scripts_when_that_folder_exists_else_StreamingAssets()
    {
        // Only the streaming folder exists here, so Init falls back to it.
        Encrypt(streamingScripts, "main.lua", "from = 'streaming'");
        lua.Init();
        Assert.Equal("streaming", Global<string>("from"));

        // Once the persistent folder exists it wins, even though the streaming scripts are still
        // there.
        Encrypt(persistentScripts, "main.lua", "from = 'persistent'");
        lua.Init();
        Assert.Equal("persistent", Global<string>("from"));
    }

    [Fact]
    public void Import_runs_a_script_once_until_ClearCache_or_Reload()
    {
        Encrypt(persistentScripts, "main.lua", "", "counter.lua", "loads = (loads or 0) + 1 return { n = loads }");
        lua.Init();

        object first = lua.Import("ui.counter");
        // A second Import returns the cached table without running the script again, so loads
        // stays 1.
        Assert.Same(first, lua.Import("ui.counter"));
        Assert.Equal(1L, Global<long>("loads"));

        // The cache key carries the .lua extension. ClearCache returns true when it removed an
        // entry, and the next Import runs the file again.
        Assert.True(lua.ClearCache("ui.counter.lua"));
        Assert.NotSame(first, lua.Import("ui.counter"));
        Assert.Equal(2L, Global<long>("loads"));

        lua.Reload();
        // Reload starts a fresh state, so the loads global begins again and the module reports 1.
        Assert.Equal(1L, ((LuaTable)lua.Import("ui.counter")).Get<long>("n"));
    }

    [Fact]
    public void A_new_env_keeps_its_globals_and_reads_the_shared_ones()
    {
        Encrypt(persistentScripts, "main.lua", "shared = 'main'", "panel.lua", "own = shared .. '+panel'");
        lua.Init();

        // With true, the script runs in its own table. Its writes stay there, while reads such as
        // shared fall through to the globals.
        LuaTable env = (LuaTable)lua.ExecuteScriptAtPath("panel", true);
        Assert.Equal("main+panel", env.Get<string>("own"));
        Assert.Null(Global<string>("own"));

        // Without the flag the same script writes into the global table.
        lua.ExecuteScriptAtPath("panel");
        Assert.Equal("main+panel", Global<string>("own"));
    }

    [Fact]
    public void GetControl_gives_nil_for_a_missing_child_or_component()
    {
        Encrypt(persistentScripts, "main.lua", "view = {}");
        lua.Init();
        GameObject go = new GameObject("View");
        GameObject label = new GameObject("Label");
        label.transform.SetParent(go.transform);
        // The Lua table becomes the behaviour's object, which gives it GetControl.
        go.AddComponent<LuaBehaviour>().luaObj = Global<LuaTable>("view");

        object[] found = lua.GlobalLuaEnv.DoString(
            "return view:GetControl('Text', 'Nope'), view:GetControl('Text', 'Label'), view:GetControl('GameObject', 'Label')");
        Assert.Null(found[0]);
        Assert.Null(found[1]);
        Assert.Same(label, found[2]);
    }

    [Fact]
    public void Wrapped_types_are_served_by_their_generated_wraps()
    {
        string productId = Purchaser.kProductIDConsumable;
        Encrypt(persistentScripts, "main.lua", "");
        lua.Init();
        try
        {
            // Each line goes through a generated wrap. The first adds a component and sets a
            // delegate field from a Lua function, the second sets a static field, and the third
            // calls a constructor with a wrong argument count under pcall.
            object[] r = lua.GlobalLuaEnv.DoString(@"
shop = CS.UnityEngine.GameObject('Shop'):AddComponent(typeof(CS.Purchaser))
shop.PaySucceedCallBack = function() end
CS.Purchaser.kProductIDConsumable = 20
return pcall(CS.PayManager, 'one argument too many')");

            // The number 20 assigned from Lua is stored in the string field as "20".
            Assert.Equal("20", Purchaser.kProductIDConsumable);
            Assert.IsType<LuaFunction>(Global<Purchaser>("shop").PaySucceedCallBack);
            Assert.Equal(false, r[0]);
            Assert.Contains("invalid arguments to PayManager constructor!", (string)r[1]);
        }
        finally
        {
            // The static field is shared by the whole process, so it is restored even when an
            // assertion fails.
            Purchaser.kProductIDConsumable = productId;
        }
    }

    [Fact]
    public void LuaDefinition_helpers_hand_Lua_functions_on_as_delegates()
    {
        // Each helper binds a table and one of its functions. Invoke calls the function with the
        // table as self, then the invoked value, then any extra arguments.
        Encrypt(persistentScripts, "main.lua", @"
T = { got = {} }
function T:onValue(v, extra) table.insert(self.got, tostring(v) .. (extra and ('/' .. extra.Length) or '')) end
function T:text(key) return key .. '!' end
local D = CS.AlroZa.LuaDefinition
D.GetUnityActionInt(T, T.onValue):Invoke(3)
D.GetUnityActionString(T, T.onValue, 'a', 'b'):Invoke('s')
word = D.GetInternationalText(T, T.text, 'hi')
");
        lua.Init();
        // The extra 'a' and 'b' arrive as one array, so onValue sees Length 2 and records s/2,
        // while the int action has no extras and records 3.
        Assert.Equal("3,s/2", lua.GlobalLuaEnv.DoString("return table.concat(T.got, ',')")[0]);
        // GetInternationalText calls text with the key and returns its result at once.
        Assert.Equal("hi!", Global<string>("word"));
    }
}
