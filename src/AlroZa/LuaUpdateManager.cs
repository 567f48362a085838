/*
 * Brings the Lua script files on disk up to date before the Lua runtime starts. Init first looks
 * for the unpacked Lua directory. If it is missing, Init copies the bundled zip into persistent
 * storage, calls itself again, and then unpacks the zip through AsyncInit. Once the files exist,
 * CheckUpdate compares the local and web Lua versions, then downloads and unpacks the web zip and
 * loops back into itself until no update remains. Every path ends in InitHandler, which clears the
 * loading flag, starts LuaManager and closes the loading screen.
 */
using UnityEngine;
using System.IO;
using AlroZa;

namespace AlroZa
{
    public class LuaUpdateManager
    {
        private static LuaUpdateManager instance;

        /// <summary>
        /// Created on first read and shared by every later caller.
        /// </summary>
        public static LuaUpdateManager Instance
        {
            get { 
                if (instance == null)
                {
                    instance = new LuaUpdateManager();
                }
                return instance;
            }
        }

        // luaVersion
        int webVersion;
        int localVersion;
        /// <summary>
        /// Read from Constant on every access, so each CheckNeedUpdate sees whatever Constant holds
        /// at that moment.
        /// </summary>
        public int WebVersion
        {
            get
            {
                return Constant.WebLuaVersion;
            }
        }

        public int LocalVersion {
            get {
                return Constant.LuaVersion;
            }
        }

        // 更新初始化
        public void Init()
        {
            GameLog.Log("LuaUpdateManager Init ========", "LuaUpdateManager", Constant.User_Landarex);
            if (!CommonUtils.CheckDirectory(Constant.LuaZipFilePath[0]))   // 验证本地解压目录是否存在
            {
            GameLog.Log("！！！！！！！！！！" + Constant.LuaZipPersistentPath, "LuaUpdateManager", Constant.User_Landarex);
                // The zip in persistent storage passes work from the copy step to the unpack step.
                // When it is absent, the bundled zip is copied there and the completion callback
                // re-enters Init, which then takes the AsyncInit branch.
                if (!CommonUtils.ChecFile(Constant.LuaZipPersistentPath))
                {
                    
                    string localUrl = Constant.LuaLoaclZipUrl;


                    GameLog.Log("==LuaZipFile==" + localUrl, "LuaUpdateManager", Constant.User_Landarex);

                    // Download progress values go to AsyncLoad as they arrive, so the loading
                    // screen moves during the copy.
                    var zipAsyncData = new ZipManager.LoadZipAsyncData(localUrl, Constant.LuaZipPersistentPath, (value) => { AsyncLoad.Instance.ValueChange(value); }, () => { this.Init(); });

                    ZipManager.LoadZipAsync(zipAsyncData, LoadingType.Type_LocalDownload);
                }
                else
                {
                    // 压缩包加载成功
                    AsyncInit();
                }
            }
            else
            {
                // 文件已存在 验证版本
                CheckUpdate();
                GameLog.Log("LuaUpdateManager Init End", "LuaUpdateManager", Constant.User_Landarex);
            }
        }
        // 最后一步
        private void InitHandler()
        {
            AsyncLoad.Instance.loadState = false;
            Singleton<LuaManager>.Instance.Init();
            AsyncLoad.Instance.AsyncLoadEnd();
        }
        // 加载完ＺＩＰ　包直接解压
        private void AsyncInit()
        {

            var callback = new ZipManager.UnzipAsyncCallbackHandler(() => {
                    GameLog.Log("**********LuaUpdateManagerAsyncInitEnd************", "LuaUpdateManager", Constant.User_Landarex);
                    // The archive is deleted once unpacked, which frees the same path that the web
                    // download in CheckUpdate writes to.
                    File.Delete(Constant.LuaZipPersistentPath);
                    CheckUpdate();

                }, () => {
                    AsyncLoad.Instance.ValueChange();
                }, null, null);

            var unzipAsyncData = new ZipManager.UnZipAsyncData(Constant.LuaZipPersistentPath, Constant.ZipOutPutPath, null,callback);
            ZipManager.UnzipFileAsync(unzipAsyncData,Constant.LuaFilesCount);
        }
        // 检测ＬＵＡ是否有更新
        public bool CheckNeedUpdate()
        {
            // When Constant.IsArraignment is set, no update is reported. Otherwise local 3 against
            // web 5 returns true, while 5 against 5 or 6 against 5 returns false.
            if (!Constant.IsArraignment && LocalVersion < WebVersion)
            {
                GameLog.Log(LocalVersion + "======LuaUpdate======" + WebVersion, "LuaUpdateManager", Constant.User_Landarex);
                SingletonMonoBehaviour<DataTrackingManager>.Instance.SetTrackEvent("LuaUpdate");
                return true;
            }
            else {
                GameLog.Log(LocalVersion + "======Lua Not Have Update======" + WebVersion, "LuaUpdateManager", Constant.User_Landarex);
                return false;
            }
        }

        /// <summary>
        /// Repeats through callbacks: each download and unpack ends by calling CheckUpdate again,
        /// after the local version has been updated. The chain stops only when CheckNeedUpdate
        /// returns false, and that is the single route into InitHandler.
        /// </summary>
        void CheckUpdate()
        {
            Constant.luaNeedUpdate = CheckNeedUpdate();

            if (Constant.luaNeedUpdate)
            {
                GameLog.Log("!!!!LuaUpdate !!", "LuaUpdateManager", Constant.User_Landarex);
                var zipAsyncData = new ZipManager.LoadZipAsyncData(Constant.LuaWebZipUrl, Constant.LuaZipPersistentPath, (value) => { AsyncLoad.Instance.ValueChange(value);}, 
                    () => {
                        var callback = new ZipManager.UnzipAsyncCallbackHandler(() => {
                        // The local version is recorded before the zip is removed and the next
                        // check runs, so that check compares against the new value.
                        AppConfigManager.Instance.UpdateLuaVersion();
                        File.Delete(Constant.LuaZipPersistentPath);
                        CheckUpdate();
                    }, null, null, null);

                    var unzipAsyncData = new ZipManager.UnZipAsyncData(Constant.LuaZipPersistentPath, Constant.ZipOutPutPath, null, callback);
                    ZipManager.UnzipFileAsync(unzipAsyncData,Constant.WebLuaVersion);
                });
                ZipManager.LoadZipAsync(zipAsyncData, LoadingType.Type_WebDownload);
            }
            else
            {
                InitHandler();
            }
        }
    }
}
