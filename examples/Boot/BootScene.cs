// The host's and editor's part of a start, shared by Program.cs and the tests: pack StreamingAssets as the
// editor does, and build the objects the start scene holds.
using System.IO;
using AlroZa;
using ICSharpCode.SharpZipLib.Zip;
using NatCorder.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class BootScene
{
    // Editor: projectDir/Assets/LuaScripts encrypted by LuaEncryption (into a fresh outputPath), zipped as LuaScripts/...
    public static void PackLua(string projectDir, string zipPath)
    {
        LuaEncryption encryption = Singleton<LuaEncryption>.Instance;
        if (Directory.Exists(encryption.outputPath)) Directory.Delete(encryption.outputPath, true);
        Encrypt(projectDir);
        Zip(zipPath, Path.GetDirectoryName(encryption.outputPath));
    }

    // Editor: projectDir/Assets/LuaScripts encrypted by LuaEncryption into its outputPath (LuaEncryption reads the
    // scripts relative to the current folder, as in Unity's editor).
    public static void Encrypt(string projectDir)
    {
        LuaEncryption encryption = Singleton<LuaEncryption>.Instance;
        Directory.CreateDirectory(encryption.outputPath);
        string cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(projectDir);
        try
        {
            encryption.Encryption();
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
        }
    }

    // folder's contents zipped with their paths below folder.
    public static void Zip(string zipPath, string folder)
    {
        new FastZip().CreateZip(zipPath, folder, true, null);
    }

    // The scene: canvas with the loading screen (bar, texts, repair/confirm/close buttons and window), its EventSystem,
    // SDKManager, start component.
    public static AsyncLoad Build()
    {
        GameObject canvas = new GameObject("Canvas", typeof(Canvas));
        new GameObject("EventSystem").AddComponent<EventSystem>();
        AsyncLoad load = canvas.AddComponent<AsyncLoad>();
        load.loadScene = Child<Transform>(canvas, "LoadScene").gameObject;
        load.loadPress = Child<Slider>(load.loadScene, "Slider");
        load.textPress = Child<Text>(load.loadScene, "Progress");
        load.textTips = Child<Text>(load.loadScene, "Tips");
        load.RepairBtn = Button(load.loadScene, "Repair", new Vector2(0f, -250f));
        load.ConfirmWindow = Child<Transform>(canvas, "ConfirmWindow").gameObject;
        load.ConfirmBtn = Button(load.ConfirmWindow, "Confirm", new Vector2(-100f, 0f));
        load.CloseBtn = Button(load.ConfirmWindow, "Close", new Vector2(100f, 0f));
        load.ConfirmWindow.SetActive(false);

        SDKManager sdk = new GameObject("SDKManager").AddComponent<SDKManager>();
        sdk.Reporter = Child<Transform>(sdk.gameObject, "Reporter").gameObject;
        sdk.Reporter.SetActive(false);
        sdk.replayCam = sdk.gameObject.AddComponent<ReplayCam>();

        new GameObject("GameStart").AddComponent<GameStart>();
        return load;
    }

    // A button as the editor makes one: an Image that the pointer hits, placed from the canvas centre.
    static Button Button(GameObject parent, string name, Vector2 position)
    {
        Button button = Child<Image>(parent, name).gameObject.AddComponent<Button>();
        ((RectTransform)button.transform).anchoredPosition = position;
        return button;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
