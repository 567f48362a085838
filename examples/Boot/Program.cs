// The host's part of a start, run from the project folder (as Unity's editor is):
// pack StreamingAssets as the editor does, build the start scene, step frames until Lua's callback has run.
using System;
using System.IO;
using UnityEngine;

Host.Reset();
Application.dataPath = Path.GetFullPath("Assets");
Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
Directory.CreateDirectory(Application.persistentDataPath);
Screen.width = 1280;
Screen.height = 720;

BootScene.PackLua(Directory.GetCurrentDirectory(), Path.Combine(Application.streamingAssetsPath, "LuaScripts.zip"));
BootScene.Zip(Path.Combine(Application.streamingAssetsPath, "Android", "AssetBundle.zip"), Path.Combine(Application.dataPath, "TempAssetBundle"));
BootScene.Build();

bool started = false;
Application.logMessageReceived += (condition, stackTrace, type) => started |= condition.StartsWith("Game started");
bool done = Host.StepUntil(() => started, 30f);
Console.WriteLine(done ? "Boot: the game started" : "Boot: the game did not start");
Directory.Delete(Application.persistentDataPath, true);
File.Delete(Application.persistentDataPath + ".prefs");
return done ? 0 : 1;
