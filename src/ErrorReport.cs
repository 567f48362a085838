/*
 * Hooks Unity's log stream and posts each error or exception to a reporting server over HTTP, with
 * throttling. GetInstance lazily creates the single instance, configures it and subscribes the log
 * handler. AddError filters each message, builds a text report with build and device details, puts
 * a length header in front and sends it on its own thread.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using AlroZa;
using UnityEngine;

public class ErrorReport {
    private static MessageBuffer messageBuffer;
    private int timeOut;
    private System.DateTime lastPostTime;
    private string lastErr;
    private int maxSameMsgCount;
    /// <summary>
    /// Counts repeats of lastErr that arrive inside the minimum send interval; once it passes
    /// maxSameMsgCount, that condition is banned.
    /// </summary>
    private int currSameMsgCount;
    private static ErrorReport instance;
    /// <summary>
    /// Set when building or sending a report throws; from then on AddError ignores every error.
    /// </summary>
    private bool isSelfError = false;
    /// <summary>
    /// Holds conditions that repeated too often; any condition in this list is dropped for the rest
    /// of the session.
    /// </summary>
    private static List<string> errList;

    public static ErrorReport GetInstance () {
        if (instance == null) {
            instance = new ErrorReport ();
            // Uses the server from Constant, a 5000 ms timeout, a 5 s minimum interval between
            // identical errors and 3 allowed rapid repeats.
            instance.Init (Constant.ReportingServer, 5000, 5, 3);
            errList = new List<string> ();
            // Subscribed only when the instance is first created, so the handler is registered
            // once.
            Application.logMessageReceived += CSLogErrorHandler;
            Debug.Log ("错误日志汇报系统初始化");
        }
        return instance;
    }

    private static void CSLogErrorHandler (string condition, string stackTrace, LogType type) {
        if (type == LogType.Error || type == LogType.Exception) {
            GetInstance ().AddError (condition, stackTrace);
        }
    }

    //serverUrl 服务器地址
    //_timeout res超时时间
    //_messageSendMinInterval 单个错误的最小发送速度
    //_maxSameMsgCount 相同的错误发送指定次数后不再发送
    public void Init (string _serverUrl, int _timeout = 5000, int _messageSendMinInterval = 5, int _maxSameMsgCount = 3) {
        messageBuffer = new MessageBuffer ();
        serverUrl = _serverUrl;
        timeOut = _timeout;
        lastErr = string.Empty;
        messageSendMinInterval = _messageSendMinInterval;
        maxSameMsgCount = _maxSameMsgCount;
    }

    string serverUrl = string.Empty;
    int messageSendMinInterval = 5;

    //添加汇报错误
    public void AddError (string condition, string stackTrace) {
        // An empty server URL turns reporting off entirely.
        if (serverUrl == string.Empty || isSelfError) {
            return;
        }

        if (errList.Contains (condition)) {
            return;
        }

        //如果当前错误和上一次的错误相同，发送超出指定次数后不再发送
        if (currSameMsgCount > maxSameMsgCount && lastErr == condition) {
            errList.Add (lastErr);
            currSameMsgCount = 0;
            lastErr = string.Empty;
            return;
        }

        //如果两次快速发送同一错误不在发送
        if ((System.DateTime.Now - lastPostTime).TotalSeconds < messageSendMinInterval && lastErr == condition) {
            currSameMsgCount++;
            return;
        }

        try {
            currSameMsgCount = 0;
            lastErr = condition;
            lastPostTime = System.DateTime.Now;

            string buildInfo = "Time:\n" + System.DateTime.Now.ToString() + "\nPlayerId:\n"+PlayerPrefs.GetString("currPlayerID", string.Empty)+"\n" + "LuaVer:" + Constant.LuaVersion + "\t" + "AppVer:" + Constant.AppVersion + "\t" + "ResVer:" + Constant.AssetBundleVersion +
                "\t" + "DeviceInfo:" + DeviceInfo.Instance.Device + "\t" + DeviceInfo.Instance.DeviceType + "\t" + DeviceInfo.Instance.DeviceVersion + "\n" + "ErrorCondition:" + condition + "\n" + "ErrorStackTrace" + stackTrace;
            byte[] bytesMsg = Encoding.Default.GetBytes (buildInfo);
            int dataLen = bytesMsg.Length + 4;

            ByteBuffer writeBuffer = null;
            // Short messages start with the length as a 16-bit value. Longer ones start with a
            // zero short, followed by the length as 4 bytes in the reverse of BitConverter's
            // order.
            if (dataLen > short.MaxValue) {
                dataLen += 4;
                writeBuffer = new ByteBuffer (dataLen);
                writeBuffer.PutShort (0);
                byte[] lenBytes = System.BitConverter.GetBytes (dataLen);
                System.Array.Reverse (lenBytes);
                writeBuffer.Put (lenBytes);
            } else {
                writeBuffer = new ByteBuffer (dataLen);
                writeBuffer.PutShort ((short) dataLen);
            }

            writeBuffer.Put (bytesMsg);
            writeBuffer.SetPosition (0);
            byte[] data = new byte[dataLen];
            writeBuffer.Get (data);

            // The completion callback ignores the server's response.
            HTTPRequest req = new HTTPRequest (serverUrl, "POST", timeOut, x=>{});
            req.SetPostBytes (data);
            Debug.Log ("错误日志汇报:");
            // Sent on a separate thread so the logging call does not wait for the request to
            // finish.
            Thread thread = new Thread (req.Start);
            thread.Start ();
        } catch (System.Exception e) {
            System.Console.WriteLine (e);
            isSelfError = true;
        }
    }
}
