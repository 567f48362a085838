/*
 * Static helpers exposed to Lua through the LuaCallCSharp attribute, covering file and directory
 * work, MD5 hashing, PlayerPrefs access keyed by enum names, version-string parsing, FTP upload,
 * URL downloads and delayed calls. Downloads go from LoadFile to LoadUrl, which hands the request
 * to the IEnumeratorManager singleton and gets the result back through a callback.
 * GameRepairHandler ties several helpers together: it resets the stored version prefs through the
 * PlayerPrefs setters and empties the persistent data folder with DispDirs before reloading the
 * app config. Most methods keep no state of their own; the only static field read is the Unix
 * epoch used for millisecond timestamps.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using XLua;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using System.Security.Cryptography;
using AlroZa;
using System;
using System.Collections.Generic;

namespace AlroZa
{
    /// <summary>
    /// 添加xlua的注入特性[LuaCallCSharp]
    /// </summary>
    [LuaCallCSharp]

    public class CommonUtils
    {
        /// <summary>
        /// Unix epoch in UTC, subtracted from UtcNow so both sides of CurrentTimeMillis use the
        /// same time kind.
        /// </summary>
        static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #region IEnumeratior
        public delegate void IEnumeratorAction(IEnumerator value);
        public delegate void parameterAction(float value);

        private static Action action;

        #endregion
        /// <summary>
        /// 类型转化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T ConvertBase<T>(object source) where T : UnityEngine.Object
        {
            // Logs the incoming object before the cast so a failed conversion can be matched to
            // its source in the log.
            Debug.Log(source);
            // The "as" cast yields null instead of throwing when source is not a T, so callers
            // must check the result for null.
            T t = source as T;
            if (null == t)
            {
                Debug.Log("类型转化失败" + typeof(T));
            }
            return t;
        }

        /// <summary>
        /// 屏幕坐标 世界坐标转化
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static object Convert(object from, object to)
        {
            Camera.main.ScreenToWorldPoint(Vector2.zero);

            return from;
        }
        
        public static string GetStreamingAssetsPath()
        {
            return Application.streamingAssetsPath + "/";
        }
        public static string GetPersistentDataPath()
        {
            return Application.persistentDataPath+"/";
        }
        /// <summary>
        /// Returns true only if the request is created and a response comes back without any
        /// exception; any failure, including a malformed URI, gives false.
        /// </summary>
        public static bool CheckUri(string strUri)
        {
            try
            {
                WebRequest req = WebRequest.Create(strUri);
                WebResponse res = req.GetResponse();
                // Closes the response at once because only reachability matters here.
                res.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static long CurrentTimeMillis()
        {
            // Milliseconds since 1970-01-01 UTC, truncated to a whole number by the cast.
            return (long)(System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        /// <summary>
        /// Hashes the whole file content and pairs the hex digest with the path it was read from;
        /// an unreadable or missing file throws from File.OpenRead.
        /// </summary>
        public static TempIncremental BuildFileMd5(string filename)
        {
            TempIncremental tpi = new TempIncremental();
            tpi.FullName = filename;
            using (FileStream fs = File.OpenRead(filename))
            {

                using (MD5 md5 = MD5.Create())
                {
                    byte[] fileMd5Bytes = md5.ComputeHash(fs);
                    tpi.MD5= FormatMD5(fileMd5Bytes);
                }
            }
            return tpi;
        }

        /// <summary>
        /// BitConverter gives text like "AB-0F"; removing the dashes and lowercasing turns it into
        /// "ab0f", so a 16-byte MD5 becomes 32 lowercase hex characters.
        /// </summary>
        public static string FormatMD5(byte[] data)
        {
            return System.BitConverter.ToString(data).Replace("-", string.Empty).ToLower();

        }

        public static string GetAssetBundleName(string bundleVersion, string platform, bool isRelease = false)
        {
            string publishBranch = isRelease ? "/Release/" : "/Debug/";
            // Every "/Assets" in dataPath is removed to get the project root; for example root
            // "/proj", platform "Android", version "1.0.0" and isRelease false give
            // "/proj/TempAssetBundle/Android/Debug/1.0.0/AssetBundle".
            return Path.Combine(Application.dataPath.Replace("/Assets", string.Empty) + "/TempAssetBundle/" + platform + publishBranch + bundleVersion, "AssetBundle");
        }

        public static void LoadFile(string url, string outPath, IEnumeratorManager.AsyncHandler call = null)
        {
            LoadUrl(url, (www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    File.WriteAllBytes(outPath, www.bytes);
                }
                if (call != null)
                {
                    call(www);
                }
            });
        }
        public static void LoadUrl(string url, IEnumeratorManager.AsyncHandler call = null)
        {
            SingletonMonoBehaviour<IEnumeratorManager>.Instance.LoadFile(url, call);
        }

        public static void FileWrite(string path, string contents)
        {
            File.WriteAllText(path, contents);
        }

        /// <summary>
        /// The target root must already exist; only the subfolders beneath it are created here.
        /// Files with the same name are overwritten, and any error is logged with its stack before
        /// being rethrown.
        /// </summary>
        public static void CopyDirectory(string srcPath, string targetPath)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                // Only the top level is listed; subfolders are handled by recursion.
                FileSystemInfo[] entries = dir.GetFileSystemInfos();  //获取目录下（不包含子目录）的文件和子目录

                foreach (FileSystemInfo entry in entries)
                {
                    if (entry is DirectoryInfo)     //判断是否文件夹
                    {
                        if (!Directory.Exists(targetPath + "/" + entry.Name))
                        {
                            Directory.CreateDirectory(targetPath + "/" + entry.Name);   //目标目录下不存在此文件夹即创建子文件夹
                        }
                        CopyDirectory(entry.FullName, targetPath + "/" + entry.Name);    //递归调用复制子文件夹
                    }
                    else
                    {
                        File.Copy(entry.FullName, targetPath + "/" + entry.Name, true);      //不是文件夹即复制文件，true表示可以覆盖同名文件
                    }
                }
            }
            catch (System.Exception ex)
            {
                GameLog.LogError(ex.ToString(), "CommonUtils", Constant.User_Landarex);
                throw;
            }
        }

        public static bool ChecFile(string path)
        {
            return File.Exists(path);
        }

        public static bool CheckDirectory(string path)
        {
            return Directory.Exists(path); 
        }

        public static void DeletDirectory(string path)
        {

            if (CheckDirectory(path))
            {
                // Directory.Delete without the recursive flag only removes an empty directory; a
                // folder with content throws an IOException.
                Directory.Delete(path);
            }
        }

        /// <summary>
        /// Counts files in every subfolder, leaving out Unity .meta files; it returns -1 instead of
        /// 0 for a missing directory so the two cases can be told apart.
        /// </summary>
        public static int GetFilesCount(string path)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo directory = new DirectoryInfo(path);
                FileInfo[] files = directory.GetFiles("*", SearchOption.AllDirectories);
                List<FileInfo> nonMetaFiles = new List<FileInfo>();
                for (int i = 0; i < files.Length; i++)
                {
                    if(!files[i].Name.EndsWith(".meta"))
                    {
                        nonMetaFiles.Add(files[i]);
                    }
                }
                Debug.Log("FilesCount =" + nonMetaFiles.Count);
                return nonMetaFiles.Count;
            }
            return -1;
        }

        /// <summary>
        /// Returns the Count of the first entry whose VersionName matches, or 0 when no entry
        /// matches.
        /// </summary>
        public static int GetCurAssetBundlesCount(string versionName)
        {
            for (int i = 0; i < Constant.SourceVersionManagement.Count; i++)
            {
                if (Constant.SourceVersionManagement[i].VersionName == versionName)
                {
                    return Constant.SourceVersionManagement[i].Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Empties the directory bottom-up: files go first, then each subfolder is emptied by
        /// recursion before its non-recursive Delete, which needs an empty folder. The directory
        /// passed in is kept.
        /// </summary>
        public static void DispDirs(DirectoryInfo dir)
        {
            DirectoryInfo[] dirs = dir.GetDirectories();
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                file.Delete();
            }
            foreach (DirectoryInfo d in dirs)
            {
                DispDirs(d);
                d.Delete();
            }
        }


        public static void GameRepairHandler()
        {
            // The repair steps are wrapped in a delegate handed to AsyncLoad's ShowHandler rather
            // than run here directly.
            AsyncLoad.Instance.ShowHandler(delegate {
                //卸载上吃的无用的资源
                ResourceManager.UnloadUnusedAssets();
                // Clearing both version prefs before the files are removed leaves no stored
                // version pointing at data that no longer exists.
                SetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion, string.Empty);
                SetPlayerPrefsInt(PlayerPrefsType.LuaVersion, 0);
                DirectoryInfo directory = new DirectoryInfo(Constant.PersistentDataPath);
                DispDirs(directory);
                Singleton<AppConfigManager>.Instance.InitConfig();
            });
        }

        /// <summary>
        /// Builds the device JSON from the base parameters minus the "F", "PlayerToken" and
        /// "timestamp" keys; Dictionary.Remove on a missing key just returns false.
        /// </summary>
        public static string GetDeviceInfo()
        {
            Dictionary<string, string> parameters = DeviceInfo.Instance.GetBaseParameters();
            parameters.Remove("F");
            parameters.Remove("PlayerToken");
            parameters.Remove("timestamp");
            return CommonUtils.DictionaryListToJsonString(parameters);
        }
        //将字典转为json
        public static string DictionaryListToJsonString(Dictionary<string, string> listInfo)
        {
            // Keys are written as they are; values have backslashes escaped before quotes, so x"y
            // becomes "x\"y". An empty dictionary gives "{}", since TrimEnd finds no comma.
            string strJson = "{";
            foreach (var item in listInfo.Keys)
            {
                strJson += "\"" + item + "\"" + ":" + "\"" + listInfo[item].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                strJson += ",";
            }
            strJson = strJson.TrimEnd(',');
            strJson += "}";
            return strJson;
        }


        public static void ForcedUpdateAppVersion()
        {
            // The timestamp is joined into the format string before formatting, giving
            // ForcedUpdateUrl + "/APK/<UpdatePackageName>?d=<millis>", so the URL differs on every
            // call.
            Application.OpenURL(Constant.ForcedUpdateUrl + string.Format("/APK/{0}?d=" + CommonUtils.CurrentTimeMillis(), Constant.UpdatePackageName));
        }

        /// <summary>
        /// 判断是否是第一次进入游戏
        /// </summary>
        /// <returns></returns>
        public static bool JudgeFirstIn()
        {
            // PlayerPrefs.GetString returns an empty string for a missing key, so a player who
            // never stored a VisitorToken counts as a first visit.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("VisitorToken")))
            {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// 判断是否要强更新
        /// </summary>
        /// <returns></returns>
        public static bool JudgeForcedUpdate()
        {
            // Only a stored value of exactly 1 means a forced update; a missing key reads as 0.
            if (PlayerPrefs.GetInt("ForcedUpdate") == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 修改多版本检测状态
        /// </summary>
        public static void ChangeForcedUpdate(int state)
        {
            PlayerPrefs.SetInt("ForcedUpdate", state);
        }



        public static string GetPlayerPrefsString(PlayerPrefsType Type)
        {
            // The PlayerPrefs key is the enum member's name, so renaming a PlayerPrefsType member
            // changes which stored value is read or written.
            return PlayerPrefs.GetString(Type.ToString());
        }

        public static int GetPlayerPrefsInt(PlayerPrefsType Type)
        {
            return PlayerPrefs.GetInt(Type.ToString());
        }
        public static void SetPlayerPrefsInt(PlayerPrefsType Type, int value)
        {
            PlayerPrefs.SetInt(Type.ToString(), value);
        }
        public static void SetPlayerPrefsString(PlayerPrefsType Type, string value)
        {
            PlayerPrefs.SetString(Type.ToString(), value);
        }

        public static int VersionTOInt(string value)
        {
            if (value == string.Empty)
            {
                return 0;
            }
            // Each part counts in base 1000 and short versions are padded to three parts: "1.2.10"
            // becomes 1002010 and "1.21.0" 1021000. Non-numeric text throws.
            string[] parts = value.Split('.');
            int result = 0;
            for (int i = 0; i < Math.Max(3, parts.Length); i++)
            {
                result = result * 1000 + (i < parts.Length ? int.Parse(parts[i]) : 0);
            }
            return result;
        }

        /// <summary>
        /// CDN
        /// </summary>
        /// <param name="fileinfo"></param>
        /// <param name="targetDir"></param>
        /// <param name="hostname"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public static void UploadFile(FileInfo fileinfo, string targetDir, string hostname, string username,string password)
        {
            // A blank or whitespace-only target directory makes the upload a silent no-op.
            if (targetDir.Trim() == string.Empty){return;}
            // The file is stored under a random GUID name first and renamed only after the full
            // upload.
            string fname = Guid.NewGuid().ToString();
            string tempFilename = "ftp://" + hostname + "/" + targetDir + "/" + fname;
            FtpWebRequest reqFTP = GetRequest(tempFilename, username,password);
            reqFTP.Method = "STOR";
            reqFTP.UseBinary = true;
            reqFTP.UsePassive = true;
            reqFTP.ContentLength = fileinfo.Length;
            // The file is sent in 2048-byte chunks, and the loop ends once a read returns less
            // than a full buffer.
            int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;
            using (FileStream fs = fileinfo.OpenRead())
            {
                try
                {
                    using (Stream strm = reqFTP.GetRequestStream())
                    {
                        do
                        {
                            contentLen = fs.Read(buff, 0, buffLength);
                            strm.Write(buff, 0, contentLen);
                        }
                        while (contentLen >= buffLength);
                        strm.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Upload failures are logged and rethrown, so the rename step is never
                    // reached.
                    Debug.Log(ex.Message + "Upload Error");
                    throw;
                }
                finally
                {
                    fs.Close();
                }
            }
            reqFTP = null;
            reqFTP = GetRequest(tempFilename, username,password);
            reqFTP.Method = "RENAME";
            reqFTP.RenameTo = fileinfo.Name;
            try
            {
                // If the rename fails, the temporary GUID file is deleted and the rename error is
                // rethrown; an error during that delete escapes in its place.
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                reqFTP = GetRequest(tempFilename, username,password);
                reqFTP.Method = "DELE";
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                response.Close();
                throw ex;
            }
            reqFTP = null;
        }

        private static FtpWebRequest GetRequest(string URI, string username, string password)
        {
            FtpWebRequest result = (FtpWebRequest)FtpWebRequest.Create(URI);
            result.Credentials = new NetworkCredential(username, password);
            // KeepAlive is off, so each of the STOR, RENAME and DELE requests uses a connection of
            // its own.
            result.KeepAlive = false;
            return result;
        }



        public static Timer DelayExcute(float totalTime, DelayManager.Callback callBack, bool ignoreTimeScale = false)
        {
            Timer result = null;
            // A zero or negative delay runs the callback synchronously and returns null instead of
            // a Timer, so callers that keep the result must allow for null.
            if (totalTime > 0)
            {
                result = DelayManager.Instance.Create(callBack, true, ignoreTimeScale);
                result.Start(totalTime);
            }
            else
            {
                callBack();
            }
            return result;
        }

        //判断是否是刘海屏
        public static bool isIOSNotch()
        {
            return false;
        }


    }

    /// <summary>
    /// Pairs a file path with the lowercase hex MD5 that BuildFileMd5 computes for it.
    /// </summary>
    public class TempIncremental
    {
        public string FullName;
        public string MD5;
    }
}
