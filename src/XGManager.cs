/*
 * Wraps a push-notification SDK that is reached through methods on the running Android Unity
 * activity. Start fetches that activity, enables the other push channels and HuaWei push
 * debugging, then calls XGInit with the app key and the debug flag, and sets isInit. Every other
 * method forwards to a named Java method on the activity, so they all need Start to have run and
 * only work on Android.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class XGManager : SingletonMonoBehaviour<XGManager> {
    AndroidJavaClass javaClass;
    AndroidJavaObject javaActivity;

    string javaClassStr = "com.unity3d.player.UnityPlayer";
    string javaActivityStr = "currentActivity";

    protected void Start () {

        javaClass = new AndroidJavaClass (javaClassStr);
        // currentActivity is UnityPlayer's static field for the running activity; every later call
        // goes through this object.
        javaActivity = javaClass.GetStatic<AndroidJavaObject> (javaActivityStr);
        SetEnableOtherPush (true);
        SetHuaWeiPushDebug (true);
        /*
        * 云推送的具体初始化接口，下面两个参数分别是：
        * APP ID （必填） 可在信鸽后台创建应用后获得；
        * APP KEY （必填） 可在信鸽后台创建应用后获得；
        * 开发环境（false：代表应用在线上应用市场发布时使用 true：代表应用在调试包下使用，必填）， 调试代表这个设备接收的推送不计入你每日配额的统计中
        */
        javaActivity.Call ("XGInit", 0, "YOUR_XG_APP_KEY", Constant.GameIsDebug);

        // Only records that Start has finished; isXGInit also asks the Java side whether
        // initialisation really completed.
        isInit = true;
    }

    public bool isInit = false;

    //注册小米的推送消息，需要知道appid和appkey
    public void SetMiPush (string appid, string appkey) {
        javaActivity.Call ("SetMiPush", appid, appkey);
    }

    public void SetHuaWeiPushDebug (bool state) {
        javaActivity.Call ("SetHuaWeiPushDebug", state);
    }

    public void SetEnableOtherPush (bool state) {
        javaActivity.Call ("SetEnableOtherPush", state);

    }

    public void setMzPush (string appid, string appkey) {
        javaActivity.Call ("setMzPush", appid, appkey);
    }

    /// <summary>
    /// Returns false without calling Java before Start has run, since javaActivity is still null
    /// then.
    /// </summary>
    public bool isXGInit () {
        if (isInit) {
            return javaActivity.Call<bool> ("XGGetInitState");
        } else {
            return false;
        }
    }
    public void ClearLocalNotifications () {
        if (!isXGInit ()) {
            Debug.Log ("信鸽还未初始化!");
            return;
        }
        javaActivity.Call ("ClearLocalNotifications");
    }

    public void RegisterLocalNotification (string year, string month, string day, string hour, string minute, string title, string message) {
        // Each part must parse as an integer, or int.Parse throws. Example: month 3, day 7, hour 9
        // and minute 5 become "03", "07", "09" and "05", so date is the year followed by 0307.
        if (int.Parse (month) < 10) {
            month = "0" + month;
        }
        if (int.Parse (day) < 10) {
            day = "0" + day;
        }
        if (int.Parse (hour) < 10) {
            hour = "0" + hour;
        }
        if (int.Parse (minute) < 10) {
            minute = "0" + minute;
        }
        // The year is used exactly as passed, with no padding or check.
        string date = year + month + day;
        javaActivity.Call ("XGPushLocalNotification", date, hour, minute, title, message, -1);
    }

    public void CancelLocalNotification (int id) {
        javaActivity.Call ("CancelLocalNotification", id);
    }

    /// <summary>
    /// 获取App的授权状态
    /// </summary>
    /// <returns></returns>
    public bool IsUserNotificationEnable () {
        // Asks the Java side whether the user has allowed notifications for this app.
        return javaActivity.Call<bool> ("isNotificationOpened");
    }

    /// <summary>
    /// 添加一个标签
    /// </summary>
    /// <param name="tag"></param>
    public void SetTag (string tag) {
        javaActivity.Call ("XGSetTag", tag);
    }

    /// <summary>
    /// 删除一个标签
    /// </summary>
    /// <param name="tag"></param>
    public void ClearTag (string tag) {
        javaActivity.Call ("XGClearTag", tag);
    }

    /// <summary>
    /// 打开应用设置
    /// </summary>
    public void ToSetting () {
        javaActivity.Call ("toSetting");
    }
    /// <summary>
    /// 获取设备的Token
    /// </summary>
    /// <returns></returns>
    public string GetToken () {
        return javaActivity.Call<string> ("XGGetToken");
    }

}
