/*
 * Drives XGManager from C# and from Lua, then checks the Android calls it records against the
 * current activity and the messages it logs. The constructor resets the host and starts collecting
 * log messages. Dispose resets the host again and closes the Lua environment, so each test starts
 * with an empty call list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using Xunit;

// Push and local notifications, XGManager reaching the device through the current activity.
public class PushTests : IDisposable
{
    private const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";
    private readonly List<string> logs = new List<string>();
    private readonly LuaEnv env = new LuaEnv();

    public PushTests()
    {
        Host.Reset();
        Application.logMessageReceived += (message, stack, type) => logs.Add(message);
    }

    public void Dispose()
    {
        Host.Reset();
        env.Dispose();
    }

    private (string target, string method, object[] args) LastCall()
    {
        // Calls are appended in order, so the last entry is the most recent Android call. This
        // throws if nothing has been called yet.
        return AndroidJavaObject.Calls[AndroidJavaObject.Calls.Count - 1];
    }

    [Fact]
    public void A_local_notification_pads_month_day_hour_and_minute()
    {
        env.DoString("xg = CS.XGManager.Instance");
        // One frame lets the singleton initialise, and that is when XGInit reaches the activity.
        Host.Step();
        Assert.Contains((Activity, "XGInit"), AndroidJavaObject.Calls.ConvertAll(c => (c.target, c.method)));
        env.DoString("xg:RegisterLocalNotification('2024', '3', '5', '7', '9', 'Title', 'Come back')");
        Assert.Equal((Activity, "XGPushLocalNotification"), (LastCall().target, LastCall().method));
        // Single-digit values are padded to two digits. Month '3' and day '5' join the year in one
        // string, hour '7' becomes '07' and minute '9' becomes '09'. The title and text follow,
        // and -1 ends the arguments.
        Assert.Equal(new object[] { "20240305", "07", "09", "Title", "Come back", -1 }, LastCall().args);
        env.DoString("xg:RegisterLocalNotification('2024', '12', '25', '23', '45', 'Title', 'Come back')");
        Assert.Equal(new object[] { "20241225", "23", "45", "Title", "Come back", -1 }, LastCall().args);
    }

    [Fact]
    public void ClearLocalNotifications_refuses_before_init()
    {
        XGManager xg = XGManager.Instance;
        // No frame has run, so the manager has not initialised. It logs the warning and makes no
        // Android call.
        xg.ClearLocalNotifications();
        Assert.Contains("信鸽还未初始化!", logs);
        Assert.Empty(AndroidJavaObject.Calls);
    }
}
