/*
 * Covers the data helpers by direct calls. Each test writes under a fresh temp folder, and the log
 * handler records every message as its type plus text so GameLog's output can be compared exactly.
 * Constants and PlayerPrefs that tests change are captured at construction and restored in
 * Dispose, which also deletes the temp folder. Network helpers are tried against servers the test
 * starts itself. CheckUri runs against a minimal HTTP responder on a loopback socket, and
 * UploadFile against a Python pyftpdlib process whose disk fills up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AlroZa;
using LitJson;
using UnityEngine;
using Xunit;

// The data helpers as Lua and the managers call them (JsonDataManager, CommonUtils, DeviceInfo,
// MultiKeyDictionary, GameLog); CommonUtils.UploadFile to an FTP server on loopback.
public class DataHelperTests : IDisposable
{
    /// <summary>
    /// A Guid per instance keeps tests that run at the same time from sharing a folder.
    /// </summary>
    readonly string temp = Path.Combine(Path.GetTempPath(), "data-helper-tests-" + Guid.NewGuid().ToString("N"));
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Captured before any test changes them, so Dispose can write the earlier values back.
    /// </summary>
    readonly string forcedUpdateUrl = Constant.ForcedUpdateUrl, packageName = Constant.UpdatePackageName;
    readonly bool gameIsDebug = Constant.GameIsDebug;
    readonly List<BundleVersion> versions = Constant.SourceVersionManagement;

    public DataHelperTests()
    {
        ResourceTests.UsePaths();
        PlayerPrefs.DeleteAll();
        Directory.CreateDirectory(temp);
        // Entries read like "Log Class=Test,content=b": the LogType name, a space, then the
        // message.
        Application.logMessageReceived += (condition, stackTrace, type) => log.Add(type + " " + condition);
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteAll();
        Constant.ForcedUpdateUrl = forcedUpdateUrl;
        Constant.UpdatePackageName = packageName;
        Constant.GameIsDebug = gameIsDebug;
        Constant.SourceVersionManagement = versions;
        Host.Reset();
        Directory.Delete(temp, true);
    }

    /// <summary>
    /// Creates any missing folders on the way and returns the full path written.
    /// </summary>
    string Write(string relative, string text)
    {
        string path = Path.Combine(temp, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void File_helpers_hash_copy_count_and_empty_folders()
    {
        string abc = Write("src/abc.txt", "abc");
        Write("src/ui/panel.lua", "return {}");
        Write("src/ui/panel.lua.meta", "guid");
        string target = Path.Combine(temp, "copy");
        Directory.CreateDirectory(target);

        TempIncremental md5 = CommonUtils.BuildFileMd5(abc);
        Assert.Equal(abc, md5.FullName);
        // The expected digest is that of the three bytes "abc", and FullName is the path that was
        // hashed.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", md5.MD5);

        CommonUtils.CopyDirectory(Path.Combine(temp, "src"), target);
        Assert.Equal("return {}", File.ReadAllText(Path.Combine(target, "ui/panel.lua")));
        // The source has three files but the copy counts two: the .meta file is not among them.
        Assert.Equal(2, CommonUtils.GetFilesCount(target));
        // A folder that does not exist counts -1 rather than 0.
        Assert.Equal(-1, CommonUtils.GetFilesCount(Path.Combine(temp, "none")));

        CommonUtils.DispDirs(new DirectoryInfo(target));
        // After DispDirs the copied folder holds no entries at all.
        Assert.Empty(Directory.GetFileSystemEntries(target));
        CommonUtils.DeletDirectory(target);
        Assert.False(CommonUtils.CheckDirectory(target));
    }

    [Fact]
    public void Settings_device_info_and_small_helpers()
    {
        // JudgeFirstIn stays true until a visitor token is stored.
        Assert.True(CommonUtils.JudgeFirstIn());
        PlayerPrefs.SetString("VisitorToken", "visitor");
        Assert.False(CommonUtils.JudgeFirstIn());

        Assert.Equal("visitor", DeviceInfo.Instance.GetBaseParameters()["PlayerToken"]);
        PlayerPrefs.SetString("NormalToken", "player");
        // Once a normal token is stored, it is used as PlayerToken in place of the visitor token.
        Assert.Equal("player", DeviceInfo.Instance.GetBaseParameters()["PlayerToken"]);
        JsonData info = JsonMapper.ToObject(CommonUtils.GetDeviceInfo());
        Assert.Equal("android", (string)info["Device"]);
        Assert.Equal(SystemInfo.deviceModel, (string)info["DeviceType"]);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)info["DeviceUDID"]);
        Assert.Equal(Application.version, (string)info["Appversion"]);
        // The device info carries none of the PlayerToken, F or timestamp fields.
        Assert.False(info.ContainsKey("PlayerToken") || info.ContainsKey("F") || info.ContainsKey("timestamp"));

        Constant.ForcedUpdateUrl = "https://cdn.test";
        Constant.UpdatePackageName = "game.apk";
        long before = CommonUtils.CurrentTimeMillis();
        CommonUtils.ForcedUpdateAppVersion();
        // The URL is the base, "/APK/", the package, then "?d=" with the current Unix
        // milliseconds, which is checked to lie between before and now.
        string url = Application.OpenedURLs[0];
        Assert.StartsWith("https://cdn.test/APK/game.apk?d=", url);
        Assert.InRange(long.Parse(url.Substring(url.IndexOf("=") + 1)), before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

        // For file URIs, an existing file passes and a missing one fails.
        Assert.True(CommonUtils.CheckUri(new Uri(Write("cdn/ok.txt", "ok")).AbsoluteUri));
        Assert.False(CommonUtils.CheckUri(new Uri(Path.Combine(temp, "cdn/missing.txt")).AbsoluteUri));
        // a check lets go of its connection: the next check reuses it, or it is closed
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int open = 0;
        Task.Run(() =>
        {
            while (true)
            {
                Socket client = listener.AcceptSocket();
                Interlocked.Increment(ref open);
                Task.Run(() =>
                {
                    // Each request read on a connection gets the same 200 reply with body "ok";
                    // Receive returns 0 once the client closes, and open then drops by one.
                    while (client.Receive(new byte[4096]) > 0)
                        client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\n\r\nok"));
                    Interlocked.Decrement(ref open);
                });
            }
        });
        string address = "http://" + listener.LocalEndpoint + "/";
        // Two checks in a row against the same server.
        Assert.True(CommonUtils.CheckUri(address) && CommonUtils.CheckUri(address));
        listener.Stop();
        // Stop only ends accepting; connections already taken are still served. At most one may
        // remain open, within two seconds.
        Assert.True(SpinWait.SpinUntil(() => open <= 1, 2000));
        Constant.SourceVersionManagement = new List<BundleVersion> { new BundleVersion { VersionName = "1.0.2", Count = 3 } };
        Assert.Equal(3, CommonUtils.GetCurAssetBundlesCount("1.0.2"));
        // A version missing from the list counts 0 bundles.
        Assert.Equal(0, CommonUtils.GetCurAssetBundlesCount("1.0.3"));
        // The expected path drops "/Assets" from dataPath, then adds TempAssetBundle, the
        // platform, Release for true, the version, and finally AssetBundle.
        Assert.Equal(Path.Combine(Application.dataPath.Replace("/Assets", string.Empty) + "/TempAssetBundle/Android/Release/1.0.2", "AssetBundle"),
            CommonUtils.GetAssetBundleName("1.0.2", "Android", true));
    }

    [Fact]
    public void JsonDataManager_writes_and_reads_the_settings()
    {
        JsonDataManager data = Singleton<JsonDataManager>.Instance;
        JsonDataManager.GlobalConfigJson config = data.GetGlobalConfig();
        config.UISoundValue = 0.5f;
        config.CurLanguageType = 2;

        string json = data.GetGlobalConfigJson(config);
        // A round trip through the JSON string keeps both changed values.
        JsonDataManager.GlobalConfigJson read = data.GetGlobalConfigJson(json);
        Assert.Equal(0.5f, read.UISoundValue);
        Assert.Equal(2, read.CurLanguageType);

        string file = Path.Combine(temp, "GlobalConfig.json");
        JsonDataManager.Set(config, file);
        Assert.Equal(2, data.Get<JsonDataManager.GlobalConfigJson>(File.ReadAllText(file, Encoding.UTF8)).CurLanguageType);
        // An empty string gives null rather than a default object.
        Assert.Null(data.Get<JsonDataManager.GlobalConfigJson>(""));
    }

    [Fact]
    public void VersionTOInt_orders_versions_part_by_part_and_takes_empty_as_zero()
    {
        Assert.Equal(0, CommonUtils.VersionTOInt(string.Empty));
        // 1.2.10 sorting below 1.21.0 shows that the parts are compared as numbers one by one, not
        // as text.
        Assert.True(CommonUtils.VersionTOInt("1.0.9") < CommonUtils.VersionTOInt("1.1.0"));
        Assert.True(CommonUtils.VersionTOInt("1.2.10") < CommonUtils.VersionTOInt("1.21.0"));
        Assert.True(CommonUtils.VersionTOInt("1.10.0") < CommonUtils.VersionTOInt("2.0"));
    }

    [Fact]
    public void MultiKeyDictionary_reading_indexer_adds_the_missing_inner_dictionary()
    {
        var dictionary = new MultiKeyDictionary<string, int, string>();
        Assert.False(dictionary.ContainsKey("land", 1));
        Assert.Empty(dictionary);

        // Reading dictionary["land"] creates its inner dictionary, which the assignment then
        // fills.
        dictionary["land"][1] = "tile";
        Assert.True(dictionary.ContainsKey("land", 1));
        Assert.Equal("tile", dictionary["land"][1]);
        // Reading "sea" adds an empty inner dictionary as well, so two keys are counted.
        Assert.Empty(dictionary["sea"]);
        Assert.Equal(2, dictionary.Count);
    }

    [Fact]
    public void GameLog_prints_for_no_user_or_the_named_user_only()
    {
        Constant.GameIsDebug = true;
        // With debug on, a log for no user or for Constant.User_Landarex prints, and one for any
        // other name does not.
        GameLog.Log("a", "Test", Constant.User_Landarex);
        GameLog.Log("b", "Test");
        GameLog.Log("c", "Test", "someone");
        // With debug off, Log prints nothing, while LogError still prints for landarex and still
        // prints nothing for "someone".
        Constant.GameIsDebug = false;
        GameLog.Log("d", "Test");
        GameLog.LogError("e", "Test", Constant.User_Landarex);
        GameLog.LogError("f", "Test", "someone");

        Assert.Equal(new[] { "Log User=landarex,Class=Test,content=a", "Log Class=Test,content=b", "Error User=landarex,Class=Test,content=e" }, log);
    }

    // Debian's pyftpdlib on a free loopback port, serving root to one user of the test's own, on a disk that fills up
    // after 8 KiB of a file.
    const string SmallDiskServer = @"
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.servers import FTPServer
from pyftpdlib.log import config_logging
class SmallDisk(AbstractedFS):
    def open(self, filename, mode):
        f = AbstractedFS.open(self, filename, mode)
        write = f.write
        def limited(chunk):
            if f.tell() + len(chunk) > 8192: raise OSError(28, 'No space left on device')
            return write(chunk)
        f.write = limited
        return f
FTPHandler.authorizer, FTPHandler.abstracted_fs = DummyAuthorizer(), SmallDisk
FTPHandler.authorizer.add_user(sys.argv[2], sys.argv[3], sys.argv[1], perm='elradfmw')
config_logging()
FTPServer(('127.0.0.1', 0), FTPHandler).serve_forever()";

    static Process FtpServer(string root, string user, string password, out string host)
    {
        // Standard error is redirected because pyftpdlib's logging writes its start line there.
        ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3") { RedirectStandardError = true };
        // After "-c" and the script, sys.argv[1..3] are the root, user and password; ArgumentList
        // passes each one whole, without shell quoting.
        foreach (string arg in new[] { "-c", SmallDiskServer, root, user, password })
        {
            start.ArgumentList.Add(arg);
        }
        Process server = Process.Start(start);
        string line;
        // Lines are read until the server reports that it is listening; null means the process
        // ended first, and the assertion below then fails.
        while ((line = server.StandardError.ReadLine()) != null && !line.Contains(">>> starting FTP server on "))
        {
        }
        Assert.NotNull(line);
        // The system chose the port, so host:port is taken from that line.
        host = Regex.Match(line, @"127\.0\.0\.1:\d+").Value;
        return server;
    }

    [Fact]
    public void UploadFile_puts_each_file_on_the_FTP_server_under_its_own_name_and_a_wrong_password_is_refused()
    {
        string ftpRoot = Path.Combine(temp, "ftp");
        Directory.CreateDirectory(Path.Combine(ftpRoot, "cdn"));
        Directory.CreateDirectory(Path.Combine(ftpRoot, "cut"));
        string bigFile = Path.Combine(temp, "AssetBundle.2_3.zip");
        // 16 << 20 is 16 MiB, far past the 8192 bytes the server stores per file, so this upload
        // must fail.
        File.WriteAllBytes(bigFile, new byte[16 << 20]);
        // At 5003 and 2048 bytes these stay under the limit; fixed seeds give the same content
        // every run for the byte comparisons below.
        byte[] bundle = new byte[5003], lua = new byte[2048];
        new System.Random(7).NextBytes(bundle);
        new System.Random(8).NextBytes(lua);
        string bundleFile = Path.Combine(temp, "AssetBundle.1_2.zip"), luaFile = Path.Combine(temp, "LuaScripts.2.zip");
        File.WriteAllBytes(bundleFile, bundle);
        File.WriteAllBytes(luaFile, lua);
        // A fresh password each run, so only this test's upload user can log in.
        string password = Guid.NewGuid().ToString("N");

        using (Process server = FtpServer(ftpRoot, "uploader", password, out string host))
        {
            try
            {
                CommonUtils.UploadFile(new FileInfo(bundleFile), "cdn", host, "uploader", password);
                CommonUtils.UploadFile(new FileInfo(luaFile), "cdn", host, "uploader", password);
                WebException refused = Assert.Throws<WebException>(() => CommonUtils.UploadFile(new FileInfo(luaFile), "cdn", host, "uploader", "wrong"));
                // 530 is the FTP reply for a failed login.
                Assert.Contains("530", refused.Message);
                // an upload the server stops storing midway is an error, and no file stands under its name
                Assert.ThrowsAny<Exception>(() => CommonUtils.UploadFile(new FileInfo(bigFile), "cut", host, "uploader", password));
                Assert.False(File.Exists(Path.Combine(ftpRoot, "cut", "AssetBundle.2_3.zip")));
            }
            finally
            {
                // serve_forever never returns, so the process is killed whether or not the asserts
                // passed.
                server.Kill();
            }
        }

        // Each file lands in cdn under its own name, and nothing else does.
        Assert.Equal(new[] { "AssetBundle.1_2.zip", "LuaScripts.2.zip" }, Directory.GetFiles(Path.Combine(ftpRoot, "cdn")).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(bundle, File.ReadAllBytes(Path.Combine(ftpRoot, "cdn", "AssetBundle.1_2.zip")));
        Assert.Equal(lua, File.ReadAllBytes(Path.Combine(ftpRoot, "cdn", "LuaScripts.2.zip")));
    }
}
