/*
 * Sets up, updates and loads asset bundles for a client that Lua drives. Init stores a Lua table
 * and a callback, and InitHandler then chooses among three paths: extract the shipped zip into
 * persistent storage, run game repair, or check for updates. The extract path and the up-to-date
 * path both end by calling that callback with the table. CheckUpdate applies one patch at a time:
 * it downloads and unzips the patch, then calls itself again. Loading prefers downloaded bundle
 * files over local ones and caches shared "common" bundles in static maps. Bundles that several
 * async loads open at once are counted, so each one is unloaded only when its last user ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using XLua;
using AlroZa;

namespace AlroZa
{
    [LuaCallCSharp(GenFlag.No)]
    public class AssetBundleManager
    {
        /// <summary>
        /// Backing field for Instance, which fills it on first access.
        /// </summary>
        [LuaCallCSharp(GenFlag.No)]
        static AssetBundleManager instance = null;
        
        /// <summary>
        /// Index in SourceDcitionary of the entry that matches the local version, set by
        /// CheckUpdate. The patch to apply next is the entry at curIndex + 1.
        /// </summary>
        private int curIndex = 0;
        /// <summary>
        /// Lua callback run when initialization or updating finishes. It is called with Self as its
        /// argument. Both fields are set only by Init, so CheckUpdate null-checks the callback
        /// before calling it.
        /// </summary>
        private LuaFunction InitHandlerCall;
        private LuaTable Self;

        /// <summary>
        /// The manifest bundle and its manifest are loaded on first use by whichever loader needs
        /// them first. They then stay loaded and are reused by later calls.
        /// </summary>
        private AssetBundle manifestBundle = null;
        private AssetBundleManifest manifest = null;

        //存放common包
        public static Dictionary<string, AssetBundle> CommonAssetbundle = new Dictionary<string, AssetBundle>();
        //存放common包中bundlename
        public static List<string> CommonAssetbundleNames = new List<string>();


        //异步加载器：进行中的每个加载对它用到的包各记一次
        private List<AssetBundleCreateRequest> AsyncBundles = new List<AssetBundleCreateRequest>();
        //进行中的加载打开的包，按路径共用
        private Dictionary<string, AssetBundleCreateRequest> AsyncBundlePaths = new Dictionary<string, AssetBundleCreateRequest>();
       
        /// <summary>
        /// Lazily created plain object, not a MonoBehaviour, so it needs no scene object.
        /// </summary>
        public static AssetBundleManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AssetBundleManager();
                }
                return instance;
            }
        }

        public string AssetBundleLocalVersion
        {
            get { return Constant.AssetBundleVersion; }
        }

        /// <summary>
        /// 源里面的字典版本
        /// </summary>
        public List<string> SourceDcitionary
        {
            get { return Constant.SourceDcitionary; }
        }

        /// <summary>
        /// 源里面的字典名字
        /// </summary>
        public List<string> SourceNamesDcitionary
        {
            get { return Constant.SourceNamesDcitionary; }
        }


        /// <summary>
        /// Stores the Lua side first, because every InitHandler path that finishes calls
        /// InitHandlerCall.Call(Self).
        /// </summary>
        public void Init(LuaTable self, LuaFunction initHandlerCall)
        {

            Self = self;
            InitHandlerCall = initHandlerCall;
            InitHandler();
        }


        /// <summary>
        /// 异步初始化AB包
        /// </summary>
        private void AsyncInit()
        {
            //在持久化目录下解压压缩包  
            ZipManager.UnzipAsyncCallbackHandler unzipHandler = new ZipManager.UnzipAsyncCallbackHandler(() =>
              {
                  // Runs when extraction completes. It deletes the copied zip, clears the loading
                  // state and refreshes Constant.assetNeedUpdate before handing control to Lua.
                  GameLog.Log("**********AssetBundleManagerAsyncInitEnd************", "AssetBundleManager",Constant.User_Landarex );
                  //AssetBundle  Done!
                  //删除压缩包
                  File.Delete(Constant.AssetBundlePersistentPath);
                  AsyncLoad.Instance.loadState = false;

                  CheckNeedUpdate();
                  //初始化
                  InitHandlerCall.Call(Self);
              }, () =>
              {
                  // Progress step, raised while entries are extracted.
                  AsyncLoad.Instance.ValueChange();
              }, null, null);
            ZipManager.UnZipAsyncData unzipData = new ZipManager.UnZipAsyncData(Constant.AssetBundlePersistentPath, Constant.PersistentDataPathPlatformPath, null, unzipHandler);
            // The bundle count that CommonUtils reports for the current version goes along with
            // the unzip request.
            ZipManager.UnzipFileAsync(unzipData, CommonUtils.GetCurAssetBundlesCount(Constant.AssetBundleVersion));
        }


        #region 获取固化资源版本，进行初始化

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitHandler()
        {
            // 不存在游戏第一次运行  || 版本号被改变
            GameLog.Log("AssetBundle  Init", "AssetBundleManager", Constant.User_Landarex);
            // Treated as a first run when the extracted directory is missing or no real local
            // version has been recorded.
            if (!CommonUtils.CheckDirectory(Constant.AssetBundleZipFilePath[0]) || Constant.realLocalAssetBundleVersion == string.Empty)
            {
                //数据还没解压
                if (!CommonUtils.ChecFile(Constant.AssetBundlePersistentPath))
                {
                    // The zip has not yet been copied to the persistent path, so it is copied from
                    // streaming assets first. When the copy completes, InitHandler runs again,
                    // finds the file and takes the AsyncInit branch.
                    string assetBundleZipFile = Constant.AssetBundleZipStreamingAssetPath;

                    GameLog.Log("==assetBundleZipFile==" + assetBundleZipFile, "AssetBundleManager", Constant.User_Landarex);
                    GameLog.Log("==AssetBundlePersistentPath==" + Constant.PersistentDataPathPlatformPath, "AssetBundleManager", Constant.User_Landarex);

                    ZipManager.LoadZipAsyncData loadAssetData = new ZipManager.LoadZipAsyncData(assetBundleZipFile, Constant.AssetBundlePersistentPath, (value) => { AsyncLoad.Instance.ValueChange(value); },
                        () =>
                        {
                            InitHandler();
                        });
                    ZipManager.LoadZipAsync(loadAssetData, LoadingType.Type_LocalDownload);
                }
                else
                {
                    // The zip is already in place, so extraction starts directly.
                    AsyncInit();
                }
                // The version is saved as soon as the async copy or extraction has started, before
                // that work finishes.
                CommonUtils.SetPlayerPrefsString(PlayerPrefsType.AssetBundleVersion, Constant.LocalAssetBundleVersion);
            }
            else if (CommonUtils.VersionTOInt(Constant.realLocalAssetBundleVersion) < CommonUtils.VersionTOInt(Constant.LocalAssetBundleVersion))
            {
                //游戏修复  //数据丢失，资源修复
                CommonUtils.GameRepairHandler();
            }
            else
            {
                // Stored bundles are current, so only the update flag is refreshed before Lua
                // continues.
                CheckNeedUpdate();
                //说明AB包存储正常
                InitHandlerCall.Call(Self);
            }
        }
        #endregion 获取固化资源版本，进行初始化


        #region 资源更新
        /// <summary>
        /// Json 中是否需要更新
        /// </summary>
        /// <returns></returns>
        public bool CheckNeedUpdate()
        {
            // When there is no version list, or Constant.IsArraignment is set, no update is
            // reported.
            if (SourceDcitionary == null || Constant.IsArraignment)
            {
                Constant.assetNeedUpdate = false;
                return false;
            }
            else
            {
                //不需要更新
                if (AssetBundleLocalVersion == SourceDcitionary[SourceDcitionary.Count - 1])
                {
                    // The local version equals the newest entry, so it is already up to date.
                    GameLog.Log("**AssetBundle Not Have Update**", "AssetBundleManager", Constant.User_Landarex);
                    Constant.assetNeedUpdate = false;
                    return false;
                }

                // Any earlier entry that matches means a newer one follows. A local version absent
                // from the list counts as no update. Example: with list ["1.0","1.1","1.2"], local
                // "1.1" returns true and local "0.9" returns false.
                for (int i = 0; i < SourceDcitionary.Count; i++)
                {
                    //需要更新
                    if (AssetBundleLocalVersion == SourceDcitionary[i])
                    {
                        Constant.assetNeedUpdate = true;
                        // A tracking event is recorded each time an update is detected.
                        SingletonMonoBehaviour<DataTrackingManager>.Instance.SetTrackEvent("AssetBundleUpdate");

                        return true;
                    }
                }

                Constant.assetNeedUpdate = false;

                return false;
            }

        }


        /// <summary>
        /// 更新检查
        /// </summary>
        public void CheckUpdate()
        {
            GameLog.Log("CheckUpdate", "AssetBundleManager", Constant.User_Landarex);
            // Recomputes Constant.assetNeedUpdate before it is read on the next line.
            CheckNeedUpdate();
            if (Constant.assetNeedUpdate)
            {
                // curIndex ends at the last index whose entry matches the local version.
                curIndex = 0;
                for (int i = 0; i < SourceDcitionary.Count; i++)
                {
                    if (AssetBundleLocalVersion == SourceDcitionary[i])
                    {
                        curIndex = i;

                    }
                    else if (AssetBundleLocalVersion == SourceDcitionary[SourceDcitionary.Count - 1])
                    {
                        GameLog.Log("Not Have Update", "AssetBundleManager", Constant.User_Landarex);
                        if (InitHandlerCall != null)
                        {
                            InitHandlerCall.Call(Self);
                        }
                        return;
                    }
                }

                // Advances only when a following entry exists. Example: with list
                // ["1.0","1.1","1.2"] and local "1.0", curIndex is 0, so the "1.1" patch is
                // fetched using SourceNamesDcitionary[1].
                if ((curIndex + 1) <= (SourceDcitionary.Count - 1))
                {
                    GameLog.Log("Incremental update", "AssetBundleManager", Constant.User_Landarex);
                    AssetBundleUpdate(SourceDcitionary[curIndex + 1], SourceNamesDcitionary[curIndex + 1]);
                }
            }
            else
            {
                if (InitHandlerCall != null)
                {
                    InitHandlerCall.Call(Self);
                }
                GameLog.Log("Not Have Update", "AssetBundleManager", Constant.User_Landarex);
            }
        }
        /// <summary>
        ///AB更新
        /// </summary>
        private void AssetBundleUpdate(string version, string name)
        {
            // The download name joins the current local version with the target's name. Example:
            // local "1.0" and name "a" give AssetBundle.1.0_a.zip at Constant.AssetBundleZipUrl.
            string patchVersion = AssetBundleLocalVersion + "_" + name;
            string assetZipUrl = Constant.AssetBundleZipUrl + "AssetBundle." + patchVersion + ".zip";
            GameLog.Log("Update Version =" + assetZipUrl, "AssetBundleManager", Constant.User_Landarex);

            // The local copy is named by target version, for example AssetBundle.1.1.zip, and is
            // unzipped over the persistent platform path.
            string assetZipPath = Constant.PersistentDataPathPlatformPath + "AssetBundle." + version + ".zip";
            //下载包
            ZipManager.LoadZipAsyncData webData = new ZipManager.LoadZipAsyncData(assetZipUrl, assetZipPath, (value) => { AsyncLoad.Instance.ValueChange(value); },
                () =>
                {
                    ZipManager.UnzipAsyncCallbackHandler unzipHandler = new ZipManager.UnzipAsyncCallbackHandler(() =>
                    {
                        // The new version is recorded before the zip is deleted. The recursive
                        // CheckUpdate then repeats the step from whatever AssetBundleLocalVersion
                        // reports at that point.
                        Singleton<AppConfigManager>.Instance.UpdateAssetBundleVersion(version);
                        AsyncLoad.Instance.loadState = false;
                        File.Delete(assetZipPath);
                        //下一版本更新判断  
                        CheckUpdate();
                    }, null, null, null);
                    ZipManager.UnZipAsyncData unzipData = new ZipManager.UnZipAsyncData(assetZipPath, Constant.PersistentDataPathPlatformPath, null, unzipHandler);
                    // Uses the bundle count for the patch name rather than for the target version.
                    ZipManager.UnzipFileAsync(unzipData, CommonUtils.GetCurAssetBundlesCount(patchVersion));
                });

            ZipManager.LoadZipAsync(webData,LoadingType.Type_WebDownload);
        }
        #endregion 资源更新

        #region 资源加载

        /// <summary>
        /// Returns the downloaded copy under Constant.BundlePath if that file exists, otherwise the
        /// path under Constant.LocalBundlePath. Example: "resource/ui" resolves to the downloaded
        /// file only if it is present.
        /// </summary>
        private string GetAssetBundlePath(string path)
        {   
            //优先加载下载资源  没有的话加载本地
            if (CommonUtils.ChecFile(Constant.BundlePath + path)) {
                return Constant.BundlePath + path;
            }

            return Constant.LocalBundlePath + path;
        }


        /// <summary>
        /// 公共包名管理
        /// </summary>
        /// <param name="bundleName"></param>
        public static void CommonNameManager(string bundleName)
        {
            // Registers a name only, without loading anything. Duplicates are ignored.
            if (!CommonAssetbundleNames.Contains(bundleName))
            {
                CommonAssetbundleNames.Add(bundleName);
            }
        }
        /// <summary>
        /// 公共包存储
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="bundle"></param>
        public static void CommonBundleManager(string bundleName, AssetBundle bundle)
        {
            // Stores a bundle only if its name is registered and not yet cached. The first bundle
            // stored for a name stays, and later bundles passed in are not kept.
            if (CommonAssetbundleNames.Contains(bundleName) && !CommonAssetbundle.ContainsKey(bundleName))
            {
                CommonAssetbundle[bundleName] = bundle;
            }
        }

        /// <summary>
        /// 卸载公共包
        /// </summary>
        public static void UnLoadCommon()
        {
            // Unload(false) frees the bundle data but leaves already loaded assets alive.
            for (int i = 0; i < CommonAssetbundleNames.Count; i++)
            {
                AssetBundle commonBundle;
                if (CommonAssetbundle.TryGetValue(CommonAssetbundleNames[i], out commonBundle) && commonBundle != null)
                {
                    commonBundle.Unload(false);
                }
            }
            // Both names and cache are cleared, so common bundles must be registered again before
            // they are cached.
            CommonAssetbundleNames.Clear();
            CommonAssetbundle.Clear();
        }



        /// <summary>
        /// 加载AB包 加载对象
        /// </summary>
        /// <returns></returns>
        public T LoadAssetBundle<T>(string bundleName, string name) where T : UnityEngine.Object
        {
            // Returns null for any T until the extracted directory exists.
            if (!CommonUtils.CheckDirectory(Constant.AssetBundleZipFilePath[0]))
            {
                return default(T);
            }

            
            // Lower-cased before the cache lookup and the path are built, so both use the same key
            // form.
            bundleName = bundleName.ToLower(); 
            Debug.Log("*********" + bundleName);

            AssetBundle tempBundle = null;


            string bundlePath = GetAssetBundlePath("resource/" + bundleName);

            T asset;


            //首先判断该AB包是否是公共包，是的话的话直接获取公共包资源
            if (CommonAssetbundle.ContainsKey(bundleName))
            {
                tempBundle = CommonAssetbundle[bundleName];
                asset = (T)tempBundle.LoadAssetAsync<T>(name).asset;
            }
            else   //不是共用包的直接获取 对象
            {
                // A bundle that is not common is opened for this one read. It is then unloaded
                // with false so the returned asset survives. No dependencies are loaded here;
                // LoadAssetBundlePlanB handles them through the manifest.
                tempBundle = AssetBundle.LoadFromFile(bundlePath);
                asset = (T)tempBundle.LoadAssetAsync<T>(name).asset;
                tempBundle.Unload(false);
            }

            return asset;
        }



        /// <summary>
        /// 加载AB包 加载对象（使用AB包配置文件）
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public T LoadAssetBundlePlanB<T>(string bundleName, string name) where T : UnityEngine.Object
        {
            // Lower-cased before the extraction check, unlike LoadAssetBundle.
            bundleName = bundleName.ToLower();
            if (!CommonUtils.CheckDirectory(Constant.AssetBundleZipFilePath[0]))
            {
                return default(T);
            }

            // Manifest bundle and manifest are loaded together once and then reused.
            if (manifestBundle == null)
            {
                manifestBundle = AssetBundle.LoadFromFile(GetAssetBundlePath("AssetBundle"));
                manifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }
            List<AssetBundle> tempBundles = new List<AssetBundle>();
            string bundlePath = GetAssetBundlePath("resource/" + bundleName);
            if (manifestBundle != null)
            {
                // The manifest returns full paths under "resource/". Dependencies are loaded
                // before the main bundle.
                string[] dependencies = manifest.GetAllDependencies("resource/" + bundleName); //获取依赖包
                foreach (string dependency in dependencies)
                {

                    // Keeps only the text after the last slash. Example: "resource/shared/tex"
                    // becomes "tex", which is the key used by the common maps.
                    string dependencyName = dependency.Substring(dependency.LastIndexOf("/") + 1);//截取使用的包 

                    //判断依赖包时候是公共包 
                    if (!CommonAssetbundle.ContainsKey(dependencyName))
                    {
                        // Registered common dependencies are cached and stay loaded. The others
                        // are opened only for this call and unloaded at the end.
                        if (CommonAssetbundleNames.Contains(dependencyName))
                        {
                            CommonAssetbundle[dependencyName] = AssetBundle.LoadFromFile(GetAssetBundlePath(dependency));
                        }
                        else
                        {
                            tempBundles.Add(AssetBundle.LoadFromFile(GetAssetBundlePath(dependency)));
                        }
                    }
                }
            }

            // Dependencies are loaded before the main bundle so its references resolve when the
            // asset is read.
            // A main bundle already cached as a common bundle is read from the cache and stays loaded.
            bool isCommon = CommonAssetbundle.ContainsKey(bundleName);
            AssetBundle mainBundle = isCommon ? CommonAssetbundle[bundleName] : AssetBundle.LoadFromFile(bundlePath);
            T asset = (T)mainBundle.LoadAssetAsync<T>(name).asset;
            if (!isCommon)
            {
                mainBundle.Unload(false);
            }

            // Temporary dependencies are released after the asset has been read.
            for (int i = 0; i < tempBundles.Count; i++)
            {
                tempBundles[i].Unload(false);
            }
            tempBundles.Clear();

            return asset;
        }


        /// <summary>
        /// 加载Bundle文件
        /// </summary>
        /// <param name="bundleName"></param>
        /// <returns></returns>
        public AssetBundleCreateRequest LoadAnsyAssetBundle(string bundleName)
        {
            // Returns null until extraction has happened. The request is not tracked here, so the
            // caller must unload the bundle it yields.
            if (!CommonUtils.CheckDirectory(Constant.AssetBundleZipFilePath[0]))
            {
                return null;
            }

            string bundlePath = GetAssetBundlePath("resource/" + bundleName);
            return AssetBundle.LoadFromFileAsync(bundlePath);
        }

        /// <summary>
        /// 获取资源依赖项
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string[] LoadAsyncDepends(string name)
        {
            // Returns dependency names trimmed after the last '/'. Returns null when nothing is
            // extracted or the manifest gives no array.
            string[] dependsName =null;
            if (!CommonUtils.CheckDirectory(Constant.AssetBundleZipFilePath[0]))
            {
                return null;
            }
            // Bundle and manifest are each filled in separately, so a missing manifest is reloaded
            // even when its bundle is already open.
            if (manifestBundle == null)
            {
                manifestBundle = AssetBundle.LoadFromFile(GetAssetBundlePath("AssetBundle"));
            }
            if (manifest == null)
            {
                manifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }
            if (manifestBundle != null)
            {
                string[] dependencies = manifest.GetAllDependencies("resource/" + name); //获取依赖包合集
                if (dependencies == null)
                {
                    return null;
                }
                dependsName = new string[dependencies.Length];
                for (int i=0;i< dependencies.Length;i++) {
                    string dependency = dependencies[i];
                    dependsName[i] = dependency.Substring(dependency.LastIndexOf('/') + 1);//截取使用的包
                }
            }
            return dependsName;
        }


        /// <summary>
        /// AB包异步加载协程 加载出对象
        /// </summary>
        /// <param name="name"></param>
        /// <param name="Handler"></param>
        /// <returns></returns>
        public IEnumerator AsyncAssetBundle<T>(string bundleName, string name, Action<GameObject> Handler) where T : UnityEngine.Object
        {
            // Unlike the synchronous loaders, this does not check the extraction directory.
            bundleName = bundleName.ToLower();
            if (manifestBundle == null)
            {
                manifestBundle = AssetBundle.LoadFromFile(GetAssetBundlePath("AssetBundle"));
                manifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }

            string bundlePath = GetAssetBundlePath("resource/" + bundleName);
            // The paths of this load's bundles: it lets go of only these when it ends, so overlapping
            // loads keep theirs.
            List<string> ownBundles = new List<string>();

            if (manifestBundle != null)
            {
                // Each dependency that is not already cached as common is opened through
                // OpenAsyncBundle. The coroutine waits for each one in turn before opening the
                // main bundle.
                foreach (string dependency in manifest.GetAllDependencies("resource/" + bundleName)) //获取依赖包
                {

                    string dependencyName = dependency.Substring(dependency.LastIndexOf("/") + 1);//截取使用的包

                    if (!CommonAssetbundle.ContainsKey(dependencyName))
                    {
                        AssetBundleCreateRequest dependencyRequest = OpenAsyncBundle(GetAssetBundlePath(dependency), ownBundles);
                        yield return dependencyRequest;
                    }
                }
            }

            // A main bundle already cached as a common bundle is read from the cache and stays loaded.
            AssetBundle mainBundle;
            // A main bundle already held in CommonAssetbundle is used as is and is not added to
            // ownBundles.
            if (!CommonAssetbundle.TryGetValue(bundleName, out mainBundle))
            {
                AssetBundleCreateRequest mainBundleRequest = OpenAsyncBundle(bundlePath, ownBundles);
                yield return mainBundleRequest;
                mainBundle = mainBundleRequest.assetBundle;
            }
            // The asset is requested as a GameObject whatever T is, and Handler receives a
            // GameObject.
            AssetBundleRequest assetRequest = mainBundle.LoadAssetAsync<GameObject>(name);
            yield return assetRequest;
            GameObject resource = (GameObject)assetRequest.asset;
            // Releases this load's bundles. Example: loads A and B both open "shared", so
            // AsyncBundles holds its request twice. When A ends, one entry is removed and the
            // bundle stays. When B ends, the last entry goes, so the bundle is unloaded and its
            // path is dropped.
            for (int i = 0; i < ownBundles.Count; i++)
            {
                // A bundle is unloaded when the last load that uses it ends.
                AssetBundleCreateRequest ownBundle = AsyncBundlePaths[ownBundles[i]];
                AsyncBundles.Remove(ownBundle);
                if (!AsyncBundles.Contains(ownBundle))
                {
                    ownBundle.assetBundle.Unload(false);
                    AsyncBundlePaths.Remove(ownBundles[i]);
                }
            }

            // Handler runs after the bundles are released. The asset stays valid because
            // Unload(false) leaves it alive.
            Handler(resource);
            
        }

        /// <summary>
        /// 异步加载Clear
        /// </summary>
        public void AsyncBundleClear()
        {
            // Nothing is open when no load is tracked.
            if (AsyncBundles.Count == 0) {
                return;
            }
            // Each open bundle once, though several loads may share it.
            foreach (AssetBundleCreateRequest request in AsyncBundlePaths.Values)
            {
                request.assetBundle.Unload(false);
            }
            AsyncBundles.Clear();
            AsyncBundlePaths.Clear();
        }

        /// <summary>
        /// 异步打开包：进行中的加载已打开同一个包时共用它的请求
        /// </summary>
        private AssetBundleCreateRequest OpenAsyncBundle(string path, List<string> ownBundles)
        {
            // Shares one request per path. Each call adds the request to AsyncBundles once, so
            // that list works as a use count, and records the path in the caller's ownBundles for
            // release.
            AssetBundleCreateRequest request;
            if (!AsyncBundlePaths.TryGetValue(path, out request))
            {
                request = AssetBundle.LoadFromFileAsync(path);
                AsyncBundlePaths[path] = request;
            }
            AsyncBundles.Add(request);
            ownBundles.Add(path);
            return request;
        }
        #endregion 资源加载
    }
}
