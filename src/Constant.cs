/*
 * Holds app-wide settings as public statics. Configuration values, feature switches and update
 * bookkeeping start at default values and are set at run time, while resource folder prefixes and
 * file paths are built from the streaming-assets and persistent-data roots. The two roots come
 * from CommonUtils through lazily cached properties, and the derived paths are field initializers
 * that call those properties, so they are fixed once the class is first touched. Platform is
 * always "Android", which fixes the platform folder in the streaming-assets paths.
 */
using RenteNor.Utils;
using AlroZa;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 所有常量
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public static class Constant
{

    /// <summary>
    /// None of these runtime fields is assigned in this class, so each holds null, false or 0 until
    /// it is set.
    /// </summary>
    public static string LocalAppConfigJson;     //本地APPConfig配置文件
    public static string WebAppConfigJson;       //网络APPConfig配置文件
    public static string WebJson;                //网络上传App的Json参数
    public static string WebJsonType;            //网络上传App的Json当前数据源平台

    public static string F;                      //验证参数
    public static string TalkingDataKey;         //Talking Data Key
    public static string ReYunKey;               //热云Act Key
    public static string TTappId;                //头条APPID           
    public static string TTRewardAdKey;          //头条广告Key  
    public static string TTinterstitialID;       //头条插屏Key  

    public static bool OpenPay;                      //打开APP内购
    public static bool OpenAdHorizontal;             //广告横版
    public static bool OpenSubscription;             //打开月卡订阅
    public static bool OpenSubscriptionBackstage;    //打开后台月卡订阅
    public static bool OpenAd;                       //打开广告
    public static bool OpenRewardAd;                 //打开奖励广告
    public static bool OpenTurntable;                //打开转盘
    public static bool OpenWelfare;                  //打开福利
    public static bool OpeninterstitialID;           //打开插屏广告
    public static bool IsLocalNotification;          //Localnotification通知
    public static bool IsEvaluate;                   //是否评价
    public static bool GameIsDebug;                  //是否开启日志打印

    public static bool IsArraignment;               //是否是提审状态，控制提审现实内容

    public static string SeverUrl;                  //App包内服务选项:正服
    public static string TestSeverUrl;              //App包内服务选项:测试服
    public static string ConfigSever;               //App的配置服

    public static string AppVersion;                //App版本号
    public static string AssetBundleVersion;        //服务器AssetBundle版本
    public static string LocalAssetBundleVersion;   //本地AssetBundle版本
    public static string realLocalAssetBundleVersion;//本地AssetBundle版本真实的记录相对Lua版本
    public static int realLuaVersion;
    public static int LuaVersion;                   //本地Lua版本
    public static int LuaFilesCount;                //本地Lua资源数
    public static int WebLuaVersion;                //服务器Lua版本
    public static int WebFilesCount;                //服务器Lua资源数
    public static string ForcedUpdateUrl;              //强制更新地址
    public static string UpdatePackageName;            //跳转更新打开的包名

    /// <summary>
    /// AppUpdate and ForcedUpdate are separate flags; nothing here keeps them consistent with each
    /// other or with ForcedUpdateUrl.
    /// </summary>
    public static bool AppUpdate;                      //App自动更新状态
    public static bool ForcedUpdate;                   //App强制更新状态

    /// <summary>
    /// These lists start null and must be created before items are added.
    /// </summary>
    public static List<string> SourceDcitionary;       //待下载的资源包更新列表
    public static List<string> SourceNamesDcitionary;  //本次更新的资源包的文件名列表

    public static List<BundleVersion> SourceVersionManagement;    //资源包更新管理

    public static int MaxFault_Tolerance;           //资源下载的最大容错次数
    public static string ReleaseSourceVersion;        //当前资源版本
    /// <summary>
    /// ReleaseUdid is a list, unlike the other Release fields, and it also starts null.
    /// </summary>
    public static List<string> ReleaseUdid;           //当前启动渠道
    public static string ReleaseVersion;              //当前发布版本
    public static bool IsRelease;                     //当前发布状态
    public static bool OpenErrorReporting;            //是否开启错误上报
    public static string ReportingServer;             //错误收集服务地址

    /// <summary>
    /// Writes the private platform field on every read and returns the fixed "Android", whatever
    /// device is running.
    /// </summary>
    public static string Platform    //平台（Android/IOS/Window）
    {
        get
        {
            platform = "Android";
            return platform;
        }
    }

    //StreamingAsset目录的路径
    private static string streamingAssetPath;
    public static string StreamingAssetPath
    {
        get
        {
            // Cached on the first read; a null result is not cached and is requested again on the
            // next read. These backing fields must keep having no initializers: the path fields
            // below call the getters during type initialization, and a later initializer would
            // overwrite the cached value.
            if (streamingAssetPath == null)
            {
                streamingAssetPath = CommonUtils.GetStreamingAssetsPath();
            }
            return streamingAssetPath;
        }
    }

    //Application.persistentDataPath目录路径
    private static string persistentDataPath;
    public static string PersistentDataPath
    {
        get
        {
            if (persistentDataPath == null)
            {
                persistentDataPath = CommonUtils.GetPersistentDataPath();
            }
            return persistentDataPath;
        }
    }

    private static string platform, persistentDataPathPlatformPath;
    /// <summary>
    /// 包含平台的(安卓/IOS/Window)的持久化路径
    /// </summary>
    public static string PersistentDataPathPlatformPath
    {
        get
        {
            if (persistentDataPathPlatformPath == null)
            {
                // This is the same string as PersistentDataPath, with no platform folder added, so
                // BundlePath and AssetBundlePersistentPath sit directly under the persistent root.
                persistentDataPathPlatformPath = PersistentDataPath;
            }
            return persistentDataPathPlatformPath;
        }
    }
    private static string assetBundleLocalPath;
    public static string AssetBundleLocalPath
    {
        get
        {
            if (assetBundleLocalPath == null)
            {
                // Joins without separators, so a streaming root of R/ gives R/Android/; the root
                // must end in a separator for this to be a folder path.
                assetBundleLocalPath = StreamingAssetPath + Platform + "/";
            }

            return assetBundleLocalPath;
        }
    }

    public static readonly string User_Landarex = "landarex";                       //UserName

    /// <summary>
    /// Evaluated once at type initialization. A 420 dpi screen gives 60 pixels, and if Screen.dpi
    /// reports 0, both thresholds are 0.
    /// </summary>
    public static readonly float DRAG_THRESHOLD = Screen.dpi / 7;                        //拖动距离阈值
    public static readonly float MOVE_TRIGGER_THRESHOLD = Screen.dpi / 7;                //移动距离阈值

    /// <summary>
    /// Joined with backslashes onto Application.dataPath; LandDir ends with one and MapDir does
    /// not.
    /// </summary>
    public static readonly string MapDir = Application.dataPath + "\\Game\\Res\\Maps";   //地图存储位置
    public static readonly string LandDir = Application.dataPath + "\\Game\\Res\\Lands\\";  //地图存储位置

    /// <summary>
    /// Folder prefixes end in a slash so a resource name can be appended. Three of them share
    /// ImageAtlas/Menu/.
    /// </summary>
    public static readonly string TILE_PREFABS = "Prefabs/Tiles/";                        //地格物体存储位置
    public static readonly string LANDBACKGROUND_PREFABS = "Prefabs/LandBackGround/";   //大陆背景物体存储位置
    public static readonly string LANDSPRITE_SPRITE = "Images/Land/";                    //大陆背景图片存储位置
    public static readonly string IMAGE_SPRITE_PATH = "ImageAtlas/Grid/";                //地格图标位置
    public static readonly string MENU_SPRITE_PATH = "ImageAtlas/Menu/";                 //Menu图标位置
    public static readonly string TASK_SPRITE_PATH = "ImageAtlas/TaskIcon/";             //任务标签图标位置
    public static readonly string MONSTER_SPRITE_PATH = "Images/Monster/";               //怪物图标位置
    public static readonly string MONSTER_PATH = "Prefabs/Monster/";                     //怪物物体位置
    public static readonly string PLACEMENT_PATH = "Prefabs/Placement/";                 //占位物体位置
    public static readonly string BUILD_SPRITE_PATH = "ImageAtlas/Structure/";           //建筑图标位置
    public static readonly string OBSTACLES_SPRITE_PATH = "ImageAtlas/Obstacles/";       //障碍物图标位置
    public static readonly string DECORATION_SPRITE_PATH = "ImageAtlas/Decorations/";    //装饰物图标位置
    public static readonly string LANG_PATH = "ImageAtlas/Lang/";                        //国际化文字图标位置
    public static readonly string NEW_MENU_SPRITE_PATH = "ImageAtlas/Menu/";             //Menu图标位置2
    public static readonly string MONSTER_NATURE_ICON_PATH = "ImageAtlas/MonsterNatureIcon/"; //怪物属性图标位置
    public static readonly string MENU_ICON_PATH = "ImageAtlas/Menu/";                   //Menu图标位置3
    public static readonly string SHOP_ICON_PATH = "ImageAtlas/ShopIcon/";               //商店图标位置
    public static readonly string HEAD_ICON_PATH = "ImageAtlas/Head/";                   //头像位置
    public static readonly string LAND_ICON_PATH = "ImageAtlas/LandIcon/";               //地图图标位置
    public static readonly string BUILD_PATH = "Prefabs/Build/";                         //建筑物体位置
    public static readonly string PROGRESS_PATH = "UI/Progress/";                        //进度条物体位置
    public static readonly string PARTICLE_SPRITE_PATH = "Images/Particles/";            //粒子图标位置
    public static readonly string SPORE_SPRITE_PATH = "ImageAtlas/Spore/";               //引导界面的孢子图标位置
    public static readonly string FOOD_SPRITE_PATH = "ImageAtlas/Food/";                 //食物图标位置
    public static readonly string BUBBLE_PATH = "UI/Bubble/";                            //气泡物体位置
    public static readonly string MUSIC_PATH = "Music/";                                 //音频位置
    public static readonly string ELEMENT_PATH = "UI/ElementPrefab/";                    //装备界面中的元素物体位置
    public static readonly string ELEMENT_SPRITE_PATH = "Images/Element/";               //装备界面中的元素图标位置
    public static readonly string TIPS_PATH = "Prefabs/Tips/";                           //各种提示物体位置
    public static readonly string PREFABS_PATH = "UI/Prefabs/";

    /// <summary>
    /// Same value as StreamingAssetPath, read once at type initialization; the Lua zip and version
    /// paths below are built from it.
    /// </summary>
    public static readonly string PATH = StreamingAssetPath;

    /// <summary>
    /// The local config sits in the Android folder under streaming assets. The other copy is under
    /// the persistent root, with an extra slash before the file name.
    /// </summary>
    public static readonly string AppConfigJsonLocalPath = StreamingAssetPath + Platform + "/AppConfig.json"; // AppConfig的本地路径(Application.streamingAssetsPat)
    public static readonly string AppConfigJsonPath = PersistentDataPath + "/AppConfig.json";      // AppConfig的Web路径(Application.persistentDataPath)
    public static string AppConfigJsonWebPath;
    /// <summary>
    /// Not readonly, unlike the paths above, so it can be pointed elsewhere at run time; it starts
    /// as the persistent root.
    /// </summary>
    public static string ZipOutPutPath = PersistentDataPath;
    public static readonly string ANITMATION_PATH = "Animation/";                       //Cell各种状态的动画物体位置
    public static readonly string OptionsWindow_SPRITE_PATH = "Images/UI/Window/OptionsWindow/";  //设置界面按钮图标位置


    #region LuaHelper相关
    //ContorlAndLua文件夹: LuaScripts的路径(项目中实际位置)。
    public static string[] LuaFile = { "Assets/LuaScripts", };

    //Android中打Lua的AB包用到的路径
    public static string[] LuaZipFilePath = { PersistentDataPath + "LuaScripts" };
    /// <summary>
    /// The streaming and persistent copies share the LuaScripts.zip name, and LuaLoaclZipUrl equals
    /// LuaZipPath because PATH is the streaming root.
    /// </summary>
    public static string LuaZipPath = StreamingAssetPath + "LuaScripts.zip";
    public static string LuaZipPersistentPath = PersistentDataPath + "LuaScripts.zip";
    public static string LuaLoaclZipUrl = PATH + "LuaScripts.zip"; //本地Lua补丁路径
    /// <summary>
    /// Starts null, like AssetBundleZipUrl and AppConfigJsonWebPath; none of them has an
    /// initializer.
    /// </summary>
    public static string LuaWebZipUrl;                             //服务器Lua补丁路径
    public static string LuaVersionZipUrl = PATH + "LuaSourceVersion.json";//本地Lua补丁版本
    public static string LuaResourceVersionPath = PersistentDataPath + "LuaSourceVersion.json";//Lua资源版本信息
    public static bool luaNeedUpdate; //是否需要更新
    #endregion

    #region AssetBundle相关
    public static bool assetNeedUpdate;
    public static string AssetBundleZipUrl;
    /// <summary>
    /// For a streaming root R this gives R/Android/AssetBundle/, beside the Android/AssetBundle.zip
    /// named by AssetBundleZipStreamingAssetPath.
    /// </summary>
    public static string LocalBundlePath = AssetBundleLocalPath + "AssetBundle/"; //本地AssetBundle目录
    public static string BundlePath = PersistentDataPathPlatformPath + "AssetBundle/"; //最终会用的AssetBundle目录(也就是拷贝到持久化目录下)

    //Android中打AssetBundle的AB包用到的路径
    public static string[] AssetBundleFile = { "Assets/TempAssetBundle/AssetBundle", };                   //ContorlAndLua文件夹: AssetBundle资源目录的路径(项目中实际位置)。
    /// <summary>
    /// Holds one source folder, the persistent AssetBundle directory, without a trailing slash.
    /// </summary>
    public static string[] AssetBundleZipFilePath = { PersistentDataPathPlatformPath + "AssetBundle" }; //用作Android打AssetBundle的AB包的源目录
    public static string AssetBundleZipStreamingAssetPath = StreamingAssetPath + Platform + "/AssetBundle.zip";//StreamingAsset下默认的AssetBundle.zip
    /// <summary>
    /// Differs from AssetBundleZipStreamingAssetPath because this zip sits at the streaming root,
    /// without the Android folder.
    /// </summary>
    public static string AssetBundleZipFilePathName = StreamingAssetPath + "AssetBundle.zip";
    /// <summary>
    /// Android、IOS、Window平台打AssetBundle的AB包用到的路径
    /// </summary>
    public static string AssetBundlePersistentPath = PersistentDataPathPlatformPath + "AssetBundle.zip";//比如：Android的是：Application.persistentDataPath/Android/AssetBundle.zip
    /// <summary>
    /// Like LuaResourceVersionPath, this JSON sits directly under the persistent root.
    /// </summary>
    public static string ResourceVersionPath = PersistentDataPath + "SourceVersion.json";               //资源下载时的补丁包资源信息

    #endregion
}
