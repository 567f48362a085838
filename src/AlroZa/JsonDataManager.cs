using System.Collections.Generic;
using UnityEngine;
using LitJson;
using XLua;

namespace AlroZa
{
    //Json 文件版本管理
    public class BundleVersion
    {
        /// <summary>
        /// Paired with Count to give the major and minor parts of a bundle version.
        /// </summary>
        public string VersionName;  //大版本
        public int Count;      //小版本
    }

    //lua 文件版本管理
    public class LuaVersion
    {
        public int Version;
        public int Count;
    }

    //渠道相关
    public class DisseminationChannel
    {
        public string ChannelName;
        public string F;
        public string TalkingDataKey; //  Td推广使用
        public string ReYunKey;    //热云使用
        /// <summary>
        /// 穿山甲APPid
        /// </summary>
        public string TTappId;  //穿山甲使用
        /// <summary>
        /// 在 穿山甲的激励视频AdSlot.CodeID
        /// </summary>
        public string TTRewardAdKey;  //穿山甲使用
        /// <summary>
        /// 在 穿山甲的插屏广告AdSlot.CodeID
        /// </summary>
        public string TTinterstitialID;  //穿山甲使用

    }

    /// <summary>
    /// 公告
    /// </summary>
    public class UpdateAnnouncement
    {
        public bool OpenUpdateAnnouncement;  //是否开启
        public string Title;      //标题
        public string Content;    //内容
        public string Time;   //日期
    }


    //错误上报
    public class ErrorReporting {
        public bool OpenErrorReporting; //是否开启
        public string ReportingServer; //信息接受服务器
    }



    /// <summary>
    /// Json存储管理类
    /// </summary>
    public class JsonDataManager : Singleton<JsonDataManager>
    {
        /// <summary>
        /// 获取Json数据
        /// </summary>
        /// <returns></returns>
        public GlobalConfigJson GetGlobalConfig()
        {
            // Gives back fresh default settings; nothing is read from disk here.
            return new GlobalConfigJson();
        }


        public string GetGlobalConfigJson(GlobalConfigJson data)
        {   
            return Get<GlobalConfigJson>(data);
        }

        public GlobalConfigJson GetGlobalConfigJson(string data)
        {   
            return Get<GlobalConfigJson>(data);
        }

        /// <summary>
        /// 转成Json格式的数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string Get<T>(T data)
        {
            // JsonUtility writes only public or [Serializable] fields of plain classes, so these
            // settings classes must stay plain field holders.
            return JsonUtility.ToJson(data);
        }

        /// <summary>
        /// 获取json对应的对象
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public T Get<T>(string json)
        {
            // Invalid JSON throws inside JsonUtility; an empty string gives default or null.
            return JsonUtility.FromJson<T>(json);
        }


        /// <summary>
        /// 将指定数据写入到某个文件中
        /// </summary>
        /// <param name="data"></param>
        /// <param name="path"></param>
        public static void Set<T>(T data, string path)
        {
            // Pretty printed and written as UTF-8, replacing any existing file at path.
            string jsonData = JsonUtility.ToJson(data, true);
            System.IO.File.WriteAllText(path, jsonData, System.Text.Encoding.UTF8);
        }

        [System.Serializable]
        [LuaCallCSharp(GenFlag.No)]
        public class AssetBundleServerVersionJson {

            /// <summary>
            /// Ordered oldest to newest; the last entry is taken as the latest server version.
            /// </summary>
            public List<string> sourceDcitionary; 
        }

        [System.Serializable]
        [LuaCallCSharp(GenFlag.No)]
        public class GlobalConfigJson
        {
            public float MonsterSoundValue;  //怪物声音大小
            public float UISoundValue;   //UI声音大小
            public float BGMSoundVolume;   //背景音大小
            /// <summary>
            /// Stored as an int so it survives JsonUtility.
            /// </summary>
            public int CurLanguageType; //当前语言
        }

    }
}
