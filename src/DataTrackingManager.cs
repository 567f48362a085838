/*
 * Event tracking that only logs: each event name, followed by any key=value pairs in dictionary
 * order, becomes one GameLog line.
 */
using System.Collections.Generic;
using AlroZa;

/// <summary>
/// 数据打点：统计服务在外部，事件写入游戏日志
/// </summary>
public class DataTrackingManager : SingletonMonoBehaviour<DataTrackingManager>
{
    public void InitAppConfig()
    {
        GameLog.Log("InitAppConfig", "DataTrackingManager");
    }

    public void SetTrackEvent(string eventName)
    {
        trackEvent(eventName, null);
    }

    public void trackEvent(string eventName, Dictionary<string, string> data)
    {
        string content = eventName;
        // Null data logs the bare event name.
        if (data != null)
        {
            foreach (var pair in data)
            {
                content += " " + pair.Key + "=" + pair.Value;
            }
        }
        GameLog.Log("trackEvent " + content, "DataTrackingManager");
    }
}
