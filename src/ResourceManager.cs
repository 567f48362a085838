/*
 * Caches loaded Unity assets by name for Lua callers and runs a batched asynchronous
 * bundle-loading pass. Lua queues asset names with AsyncAddResourceAssetBundleName. StartAsyncLoad
 * then collects each bundle's dependencies, starts those loads and hooks UpdateCheck into the
 * per-frame update. UpdateCheck polls at a fixed interval. It first waits until every dependency
 * bundle is done, then starts the main bundles and waits on each asset request, caching each asset
 * and calling the Lua progress callback once per item. When everything finishes, ClearDepends
 * releases the bundles and empties the queues, and the Lua end callback fires.
 */
using System;
using System.IO;
using UnityEngine;
using AlroZa;
using System.Collections.Generic;
using XLua;

[LuaCallCSharp]
public class ResourceManager{
    // Instance resource pool
    private static Dictionary<string, UnityEngine.Object> dicResource = new Dictionary<string, UnityEngine.Object>();
    private static Dictionary<string, Sprite> dicSprite = new Dictionary<string, Sprite>();
    
    // Asynchronous loading
    static List<AssetBundleAsnyc> AsyncAssetBundleRes = new List<AssetBundleAsnyc>();
    static List<AssetBundleAsnyc> AsyncAssetDependBundleRes = new List<AssetBundleAsnyc>();
    /// <summary>
    /// Requests for one pass: main assets and dependency bundles. The Res lists above hold the
    /// in-flight state built from them, and ClearDepends empties all of them.
    /// </summary>
    static List<AssetBundleData> AsyncAssetBundleNames = new List<AssetBundleData>();
    static List<AssetBundleData> AsyncAssetDependsBundleNames = new List<AssetBundleData>();
    /// <summary>
    /// Names already queued in this pass, both main and dependency, used to skip duplicates.
    /// </summary>
    static List<string> AsyncAssetsNames = new List<string>();
    /// <summary>
    /// Creation requests keyed by bundle name, so a bundle needed both as a dependency and as a
    /// main bundle in one pass is loaded once.
    /// </summary>
    static Dictionary<string, AssetBundleCreateRequest> AssetBundles = new Dictionary<string, AssetBundleCreateRequest>();

    /// <summary>
    /// One queued request. Dependency entries fill only Name, so their type and BundleName stay
    /// null.
    /// </summary>
    struct AssetBundleData {
        public string BundleName;
        public string Name;
        public string type;
    }

    // 加入公共资源包
    public static void AddCommonBundleName(string bundleName) {
        AssetBundleManager.CommonNameManager(bundleName);
    }

    //  添加需要异步加载的包
    public static void AsyncAddResourceAssetBundleName(string name, string type,string bundleName) {
        // The duplicate check uses the name as passed, while the stored Name and the cache lookups
        // use the lowercased form. A null bundleName means the bundle is named after the asset:
        // ("Hero", "GameObject", null) queues Name and BundleName "hero". Assets already cached
        // are not queued.
        if (AsyncAssetsNames.Contains(name)) {
            return;
        }
        AssetBundleData bundleData = new AssetBundleData();
        bundleData.Name = name.ToLower();
        if (bundleName == null)
        {
            bundleData.BundleName = bundleData.Name;
        }
        else {
            bundleData.BundleName = bundleName;
        }
        bundleData.type = type;
        if (!dicResource.ContainsKey(bundleData.Name) && !dicSprite.ContainsKey(bundleData.Name)) {
            AsyncAssetsNames.Add(name);
            AsyncAssetBundleNames.Add(bundleData);
        }
    }

    // 重要 ： 重置状态
    public static void CleardUp() {
        // Resets counters, flags and callbacks before a new pass. The queues are left alone, so
        // names added before StartAsyncLoad survive.
        CheckError = true;
        DependsLoad = true;
        timer = 0;
        assetCount = 0;
        assetBundleCount = 0;
        assetDependsCount = 0;
        luaAsyncLoadCall = null;
        luaAsyncLoadEndCall = null;
    }
    // UI所有透调该接口进行资源下载
    public static void StartAsyncLoad(LuaFunction callback, LuaFunction endCallback) {
        SingletonMonoBehaviour<DataTrackingManager>.Instance.SetTrackEvent("StartAsyncLoad");
        CleardUp();
        AddAsyncDepend();
        // Counts are taken after AddAsyncDepend so new dependencies are included. For example, 2
        // queued assets with 3 new dependencies give assetCount 5, assetBundleCount 2 and
        // assetDependsCount 3. UpdateCheck counts the last two down.
        assetDependsCount = AsyncAssetDependsBundleNames.Count;
        assetBundleCount  = AsyncAssetBundleNames.Count;
        assetCount = assetDependsCount + assetBundleCount;
        luaAsyncLoadCall = callback;
        luaAsyncLoadEndCall = endCallback;
        StartAsynDependLoad();

        // Polling starts only after the dependency loads are issued, and UpdateCheck removes
        // itself when the pass ends.
        SingletonMonoBehaviour<UpdateManager>.Instance.update += UpdateCheck;
    }
    // 添加依赖
    public static void AddAsyncDepend() {
        for (int i = 0; i < AsyncAssetBundleNames.Count; i++)
        {
            string[] depends = null;
            // Each dependency is queued only if its name is not already queued, so a dependency
            // shared by several bundles is loaded once per pass.
            depends = AssetBundleManager.Instance.LoadAsyncDepends(AsyncAssetBundleNames[i].BundleName);
            if (depends != null)
            {
                for (int d = 0; d < depends.Length; d++)
                {
                    var depend = depends[d];
                    if (!AsyncAssetsNames.Contains(depend))
                    {
                        AssetBundleData bundleData = new AssetBundleData();
                        bundleData.Name = depend;
                        AsyncAssetsNames.Add(depend);
                        AsyncAssetDependsBundleNames.Add(bundleData);
                    }
                }
            }
        }
    }

    // 异步依赖加载
    public static void StartAsynDependLoad() {
        SingletonMonoBehaviour<DataTrackingManager>.Instance.SetTrackEvent("StartAsyncDependLoad");
        for (int i = 0; i < AsyncAssetDependsBundleNames.Count; i++)
        {
            string name = AsyncAssetDependsBundleNames[i].Name;
            AssetBundleAsnyc bundleAsync = new AssetBundleAsnyc();
            // Bundles held in the common set are used directly. Others reuse a pending request
            // from AssetBundles or start a new one and record it there.
            if (!AssetBundleManager.CommonAssetbundle.ContainsKey(name))
            {
                if (!AssetBundles.ContainsKey(name))
                {
                    bundleAsync.assetBundleCreate = AssetBundleManager.Instance.LoadAnsyAssetBundle(name);
                    AssetBundles[name] = bundleAsync.assetBundleCreate;
                }
                else {
                    bundleAsync.assetBundleCreate = AssetBundles[name];
                }
            }
            else
            {
                bundleAsync.assetBundle = AssetBundleManager.CommonAssetbundle[name];
            }

            // type and bundleName are copied from a dependency entry, where both are null.
            bundleAsync.IsDepend = true; // 依赖
            bundleAsync.type = AsyncAssetDependsBundleNames[i].type;
            bundleAsync.name = AsyncAssetDependsBundleNames[i].Name;
            bundleAsync.bundleName = AsyncAssetDependsBundleNames[i].BundleName;
            AsyncAssetDependBundleRes.Add(bundleAsync);
        }
    }
    // 异步加载
    public static void StartAsynLoad() {
        for (int i = 0; i < AsyncAssetBundleNames.Count; i++)
        {
            AssetBundleAsnyc bundleAsync = new AssetBundleAsnyc();
            string name = AsyncAssetBundleNames[i].BundleName;
            if (!AssetBundleManager.CommonAssetbundle.ContainsKey(name))
            {
                if (!AssetBundles.ContainsKey(name))
                {
                    bundleAsync.assetBundleCreate = AssetBundleManager.Instance.LoadAnsyAssetBundle(name);
                    AssetBundles[name] = bundleAsync.assetBundleCreate;
                }
                else
                {
                    bundleAsync.assetBundleCreate = AssetBundles[name];
                }
            }
            else
            {
                bundleAsync.assetBundle = AssetBundleManager.CommonAssetbundle[name];
            }
            bundleAsync.type = AsyncAssetBundleNames[i].type;
            bundleAsync.name = AsyncAssetBundleNames[i].Name;
            bundleAsync.bundleName = name;

            AsyncAssetBundleRes.Add(bundleAsync);
        }
    }

    // 清理依赖
    public static void ClearDepends() {
        // Non-common bundles are unloaded with false, which keeps assets already taken from them,
        // and now cached, alive. Bundles whose names are registered as common are passed to
        // AssetBundleManager to keep.
        foreach (KeyValuePair<string, AssetBundleCreateRequest> kv in AssetBundles)
        {
            if (!AssetBundleManager.CommonAssetbundleNames.Contains(kv.Key))
            {
                kv.Value.assetBundle.Unload(false);
            }
            else {
                AssetBundleManager.CommonBundleManager(kv.Key, kv.Value.assetBundle);
            }
        }
        AssetBundles.Clear();
        AsyncAssetsNames.Clear();
        AsyncAssetBundleNames.Clear();
        AsyncAssetDependsBundleNames.Clear();
        AsyncAssetBundleRes.Clear();
        AsyncAssetDependBundleRes.Clear();
        SingletonMonoBehaviour<DataTrackingManager>.Instance.SetTrackEvent("AsyncLoadSuccess");
    }
     
    // 检测
    private static void CheckDependAssetBundleIsDone(List<AssetBundleAsnyc> assetBundles) {
        for (int i = 0; i < assetBundles.Count; i++)
        {
            // The done flag makes each entry count once, so later polls neither decrement again
            // nor repeat the progress call.
            if (assetBundles[i].IsDepend && !assetBundles[i].assetBundleIsDone)
            {
                // A common bundle is already loaded, so it completes on the first poll.
                if (assetBundles[i].assetBundle != null)
                {
                    luaAsyncLoadCall.Call();
                    assetDependsCount--;
                    assetBundles[i].assetBundleIsDone = true;
                }
                else if (assetBundles[i].assetBundleCreate.isDone)
                {
                    assetBundles[i].assetBundleIsDone = true;
                    luaAsyncLoadCall.Call();
                    assetDependsCount--;
                }
            }
        }
    }

    /// <summary>
    /// Each entry moves in two stages across polls. Once its bundle is available, the asset request
    /// starts. On a later poll, when that request is done, the asset is cached under its own asset
    /// name and progress is reported.
    /// </summary>
    private static void CheckAssetBundleIsDone(List<AssetBundleAsnyc> assetBundles)
    {
        for (int i = 0; i < assetBundles.Count; i++)
        {
            if (assetBundles[i].bundleRequest == null)
            {
                if (assetBundles[i].assetBundle != null)
                {
                    // Sprite entries use the typed overload so the Sprite is requested rather than
                    // the default object stored under that name.
                    if (assetBundles[i].type == "Sprite")
                    {
                        assetBundles[i].bundleRequest = assetBundles[i].assetBundle.LoadAssetAsync<Sprite>(assetBundles[i].name);

                    }
                    else
                    {
                        assetBundles[i].bundleRequest = assetBundles[i].assetBundle.LoadAssetAsync(assetBundles[i].name);
                    }
                }
                else if (assetBundles[i].assetBundleCreate.isDone)
                {
                    if (assetBundles[i].type == "Sprite")
                    {
                        assetBundles[i].bundleRequest = assetBundles[i].assetBundleCreate.assetBundle.LoadAssetAsync<Sprite>(assetBundles[i].name);
                    }
                    else
                    {
                        assetBundles[i].bundleRequest = assetBundles[i].assetBundleCreate.assetBundle.LoadAssetAsync(assetBundles[i].name);
                    }
                }
            }
            else if (!assetBundles[i].objIsDone && assetBundles[i].bundleRequest.isDone)
            {
                assetBundles[i].objIsDone = true;

                UnityEngine.Object asset = assetBundles[i].bundleRequest.asset;
                if (asset != null)
                {
                    // A null asset is not cached but still counts as finished, so the countdown
                    // reaches zero.
                    ResourceManager.AddResource(asset.name, asset);
                }
                luaAsyncLoadCall.Call();
                assetBundleCount--;
            }
        }
    }
    // 进度
    public static void UpdateCheck() {
        // With timeLine at 0.1, the checks run at most about ten times a second, whatever the
        // frame rate.
        if (Time.time > timer)
        {
            timer = Time.time + timeLine;
            if (DependsLoad)
            {
              
                CheckDependAssetBundleIsDone(AsyncAssetDependBundleRes);
                // Using <= lets a pass with no dependencies start its main loads on the first
                // poll, because the count is already zero.
                if (assetDependsCount <= 0)
                {
                    StartAsynLoad();
                    DependsLoad = false;
                }
            }
            else
            {
                CheckAssetBundleIsDone(AsyncAssetBundleRes);             
                // ClearDepends runs before the Lua end callback, so the callback sees empty queues
                // and the newly cached assets.
                if (assetBundleCount <= 0)
                {
                    ClearDepends();
                    luaAsyncLoadEndCall.Call();
                    SingletonMonoBehaviour<UpdateManager>.Instance.update -= UpdateCheck;
                }
            }
        }
    }
    /// <summary>
    /// 本地
    /// </summary>
    /// <returns></returns>
    public static UnityEngine.Object IsExist(string name) {
        UnityEngine.Object value = null;
        // Returns the cached object or null. Callers cast with as, so an entry of another type
        // also reads as missing.
        if (dicResource.ContainsKey(name))
        {
            value = dicResource[name];
        }
        return value;

    }

    /// <summary>
    /// Inserts or overwrites. A null object is stored as well, and IsExist then reports it as
    /// absent.
    /// </summary>
    private static void AddResource(string name, UnityEngine.Object obj)
    {
        if (!dicResource.ContainsKey(name))
        {
            dicResource.Add(name, obj);
        }
        else {
            dicResource[name] = obj;
        }
    }
    /// <summary>
    /// 加载动画缓存
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="ResPath">动画路径</param>
    /// <returns></returns>
    public static AnimationClip LoadAnimationClip(string name, string ResPath)
    {
        return LoadResource<AnimationClip>(name, ResPath,false);
    }

    /// <summary>
    ///  加载音效缓存
    /// </summary>
    /// <param name="name"></param>
    /// <param name="ResPath"></param>
    /// <returns></returns>
    public static AudioClip LoadAudioClip(string name, string ResPath) {
        return LoadResource<AudioClip>(name, ResPath, false);
    }

    /// <summary>
    ///  加载背景图缓存
    /// </summary>
    /// <param name="name"></param>
    /// <param name="ResPath"></param>
    /// <returns></returns>
    public static Texture2D LoadTexture2D(string textureName, string resPath,bool UnLoad = false) {
        // A cache hit skips loading. Outside the editor, the bundle and asset are both named
        // textureName. With UnLoad true, the texture is returned without being cached.
        Texture2D texture = (IsExist(textureName) as Texture2D);
        if (texture == null)
        {
            if (LuaDefinition.UNITY_EDITOR())
            {
                texture = GetAssetSource<Texture2D>(resPath);
            }
            else
            {
                texture = AssetBundleManager.Instance.LoadAssetBundle<Texture2D>(textureName, textureName);
            }
        }
        if (!UnLoad) {
            AddResource(textureName, texture);
        }
        return texture;
    }

    /// <summary>
    ///  加载图源
    /// </summary>
    /// <param name="name"></param>
    /// <param name="ResPath"></param>
    /// <returns></returns>
    public static Sprite LoadSprite(string bundleName,string resPath,bool UnLoad = false) {
        // Caches by the last path segment, so "ui/icons/coin" uses "coin". A cached Texture2D
        // under that name is wrapped in a new full-size Sprite with a bottom-left pivot.
        string spriteName = resPath.Substring(resPath.LastIndexOf("/") + 1);
        UnityEngine.Object cached = IsExist(spriteName);
         Sprite sprite = null;
        if (cached != null)
        {
            sprite = cached as Sprite;
            if (sprite == null) {
                Texture2D texture = (Texture2D)cached;
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            }
        }
        if (sprite == null)
        {
            if (LuaDefinition.UNITY_EDITOR())
            {
                sprite = GetSprite(resPath);
            }
            else
            {
                sprite = AssetBundleManager.Instance.LoadAssetBundle<Sprite>(bundleName, spriteName);
            }
        }
        if (!UnLoad) {
            AddResource(spriteName, sprite);
        }
        return sprite;
    }

    /// <summary>
    ///  加载预制件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="ResPath"></param>
    /// <returns></returns>
    public static GameObject LoadGameObjectResource(string name, string ResPath, bool isClone = true) {
        // Clones by default, so the cached prefab itself is never handed out for modification.
        GameObject go = LoadResource<GameObject>(name, ResPath,isClone);
        if (go == null && CheckError)
        {
            Debug.LogError(String.Format("Load Resource [{0}]{1} Failed", typeof(GameObject).ToString(), ResPath + name));
        }
        return go;
    }
    //加载View

    /// <summary>
    /// M做View
    /// </summary>
    /// <param name="Layer"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static LuaBehaviour LoadLuaView(Transform Layer, string path)
    {
        LuaBehaviour lb = Load(path);
        lb.gameObject.transform.SetParent(Layer);
        lb.transform.localPosition = Vector3.zero;

        // Parented under Layer at its local origin and left inactive, so the caller decides when
        // to show it.
        lb.gameObject.SetActive(false);

        return lb;
    }
    public static LuaBehaviour Load(string resource) {
        // Outside the editor, the last path segment names both the bundle and the prefab, so
        // "ui/login/LoginView" loads "LoginView" from the bundle of that name. The cached prefab
        // is instantiated, so the cache keeps the original.
        string name = resource.Substring(resource.LastIndexOf("/") + 1);
        GameObject go;
        if (LuaDefinition.UNITY_EDITOR())
        {
            string resourcePath = resource.Substring(0, resource.LastIndexOf("/") + 1);
            // LoadResource clones by default, matching the Instantiate used in the other branch.
            go = LoadResource<GameObject>(name, resourcePath);
        }
        else {
            go = IsExist(name) as GameObject;
            if (go == null) {
                go = AssetBundleManager.Instance.LoadAssetBundlePlanB<GameObject>(name, name);
                AddResource(name, go);
            }
            go= GameObject.Instantiate(go);
        }
        return go.AddComponent<LuaBehaviour>();
    }
    /// <summary>
    ///  加载Llua视图
    /// </summary>
    /// <param name="Layer"></param>
    /// <param name="resourcePath"></param>
    /// <param name="self"></param>
    /// <param name="call"></param>
	public static void LoadLuaView(Transform Layer, string resourcePath,LuaTable self,LuaFunction call )
    {
        string name = resourcePath.Substring(resourcePath.LastIndexOf("/") + 1);
        GameObject obj = IsExist(name) as GameObject;
        // Shared by all three sources. It caches the prefab, instantiates it outside the editor,
        // attaches LuaBehaviour and passes the result to call with self as the first argument. A
        // null prefab triggers no callback.
        Action<GameObject> packCall = (GameObject go) => {
            LuaBehaviour lb; 
            if (go != null)
            {
                AddResource(name, go);
                if (!LuaDefinition.UNITY_EDITOR()) {
                    go = GameObject.Instantiate(go);
                }
                lb = go.AddComponent<LuaBehaviour>();
                lb.gameObject.transform.SetParent(Layer);
                lb.transform.localPosition = Vector3.zero;
                lb.gameObject.SetActive(false);
                call.Call(self, lb);
            }
            return;
        };

        if (obj != null)
        {
            packCall(obj);
        }
        else if (LuaDefinition.UNITY_EDITOR())
        {
            string resourceFile = resourcePath.Substring(0, resourcePath.LastIndexOf("/") + 1);
            obj = LoadResource<GameObject>(name, resourceFile);
            packCall(obj);
        }
        else { 
            // An uncached prefab is fetched through a coroutine on UpdateManager, so call runs on
            // a later frame, after this method has returned.
            SingletonMonoBehaviour<UpdateManager>.Instance.StartCoroutine(AssetBundleManager.Instance.AsyncAssetBundle<GameObject>(name, name, packCall));
        }
    }
    /// <summary>
    ///  加载骨骼动画文件缓存
    /// </summary>
    /// <param name="name"></param>
    /// <param name="sourcePath"></param>
    /// <param name="suffix"></param>
    /// <returns></returns>
	public static TextAsset LoadDragonBonesData(string name, string sourcePath = null, string suffix = null)
    {
        // Checks the cache, then outside the editor a bundle named after the asset. The loaded
        // data is returned without being added to the cache.
        TextAsset data = IsExist(name) as TextAsset;
        if (data == null)
        {
            if (!LuaDefinition.UNITY_EDITOR())
            {
                data = AssetBundleManager.Instance.LoadAssetBundle<TextAsset>(name, name);
            }
        }


        return data;



    }
    /// <summary>
    /// 加载资源缓存
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <param name="ResPath"></param>
    /// <returns></returns>
    public static T LoadResource<T>(string name,string ResPath,bool isClone = true) where T : UnityEngine.Object
    {
        // Checks the cache first. On a miss outside the editor, it loads from a bundle named after
        // the asset. The result, even a null one, is cached before it is optionally cloned.
        // LoadAudioClip passes isClone false and so receives the shared clip.
        T asset = IsExist(name) as T;
        if (asset == null)
        {
            if (LuaDefinition.UNITY_EDITOR())
            {
                asset = GetAssetSource<T>(ResPath + name);
            }
            else
            {
                asset = AssetBundleManager.Instance.LoadAssetBundlePlanB<T>(name, name);
            }

            if (asset == null && CheckError)
            {
                Debug.LogError(String.Format("Load Resource [{0}]{1} Failed", typeof(T).ToString(), ResPath + name));
            }
        }
        // Also runs on a cache hit, where it rewrites the same entry with the same object.
        AddResource(name, asset);
        if (isClone && asset != null)
        {
            return UnityEngine.Object.Instantiate(asset);
        }
        else {
            return asset;
        }
    }
    /// <summary>
    ///  加载组档
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sourcePath"></param>
    /// <returns></returns>
    public static T GetAssetSource<T>(string sourcePath) where T : UnityEngine.Object {
        return null;
    }
    /// <summary>
    /// 加载多精灵包
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="spritePath"></param>
    /// <returns></returns>
    public static T[] GetSpriteSource<T>(string spritePath) where T : UnityEngine.Object
    {
        return null;
    }
    /// <summary>
    ///  加载单精灵
    /// </summary>
    /// <param name="spritePath"></param>
    /// <returns></returns>
    public static Sprite GetSprite(string spritePath) {

        return null;
    }


    public static void UnLoadAsset(UnityEngine.Object obj)
    {
        Resources.UnloadAsset(obj);
    }

    public static void UnloadUnusedAssets() {
        // Unity runs this unload asynchronously, and the returned operation is not awaited here.
        Resources.UnloadUnusedAssets();
    }
    //加载检测

    public static bool CheckError = true;
    /// <summary>
    /// True during the dependency phase. UpdateCheck sets it false when assetDependsCount reaches
    /// zero.
    /// </summary>
    public static bool DependsLoad = true;


    /// <summary>
    /// assetCount holds the total recorded at start, while the other two count down as items
    /// finish.
    /// </summary>
    public static int assetCount = 0;
    public static int assetBundleCount = 0;
    public static int assetDependsCount = 0;

    /// <summary>
    /// Poll interval in seconds. timer holds the next Time.time at which UpdateCheck may run, and
    /// its reset to 0 makes the first poll immediate.
    /// </summary>
    static float timeLine = 0.1f;
    static float timer = 0;

    /// <summary>
    /// StartAsyncLoad must supply both callbacks, because every finished item calls the first and
    /// the end of the pass calls the second.
    /// </summary>
    static LuaFunction luaAsyncLoadCall = null;
    static LuaFunction luaAsyncLoadEndCall = null;




}
