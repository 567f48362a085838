// The host's part of a start, run from the project folder (as Unity's editor is):
// pack StreamingAssets as the editor does, build the start scene, step frames until Lua's callback has run.
using System;
using System.IO;
using AlroZa;
using ICSharpCode.SharpZipLib.Zip;
using NatCorder.Examples;
using UnityEngine;
using UnityEngine.UI;

Host.Reset();
Application.dataPath = Path.GetFullPath("Assets");
Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
Directory.CreateDirectory(Application.persistentDataPath);
Screen.width = 1280;
Screen.height = 720;

// Editor: encrypt Assets/LuaScripts and zip it as LuaScripts/..., zip the bundles as AssetBundle/...
LuaEncryption encryption = Singleton<LuaEncryption>.Instance;
Directory.CreateDirectory(encryption.outputPath);
encryption.Encryption();
new FastZip().CreateZip(Path.Combine(Application.streamingAssetsPath, "LuaScripts.zip"), Path.GetDirectoryName(encryption.outputPath), true, null);
new FastZip().CreateZip(Path.Combine(Application.streamingAssetsPath, "Android", "AssetBundle.zip"), Path.Combine(Application.dataPath, "TempAssetBundle"), true, null);

// The scene: loading screen, SDKManager, start component.
T Child<T>(GameObject parent, string name) where T : Component
{
    GameObject go = new GameObject(name);
    go.transform.SetParent(parent.transform);
    return go.GetComponent<T>() ?? go.AddComponent<T>();
}
GameObject canvas = new GameObject("Canvas");
AsyncLoad load = canvas.AddComponent<AsyncLoad>();
load.loadScene = Child<Transform>(canvas, "LoadScene").gameObject;
load.loadPress = Child<Slider>(load.loadScene, "Slider");
load.textPress = Child<Text>(load.loadScene, "Progress");
load.textTips = Child<Text>(load.loadScene, "Tips");
load.RepairBtn = Child<Button>(load.loadScene, "Repair");
load.ConfirmWindow = Child<Transform>(canvas, "ConfirmWindow").gameObject;
load.ConfirmBtn = Child<Button>(load.ConfirmWindow, "Confirm");
load.CloseBtn = Child<Button>(load.ConfirmWindow, "Close");
load.ConfirmWindow.SetActive(false);

SDKManager sdk = new GameObject("SDKManager").AddComponent<SDKManager>();
sdk.Reporter = Child<Transform>(sdk.gameObject, "Reporter").gameObject;
sdk.Reporter.SetActive(false);
sdk.replayCam = sdk.gameObject.AddComponent<ReplayCam>();

new GameObject("GameStart").AddComponent<GameStart>();

bool started = false;
Application.logMessageReceived += (condition, stackTrace, type) => started |= condition.StartsWith("Game started");
bool done = Host.StepUntil(() => started, 30f);
Console.WriteLine(done ? "Boot: the game started" : "Boot: the game did not start");
Directory.Delete(Application.persistentDataPath, true);
File.Delete(Application.persistentDataPath + ".prefs");
return done ? 0 : 1;
