// Stand-in for the WeChat SDK's Unity component: WeChat is not installed unless a test says so; answers unpaid a frame later.
using System;
using System.Collections;
using UnityEngine;

public class WeChatComponent : MonoBehaviour
{
    public const int Cancelled = -2;

    /// <summary>Stand-in only, for a test's own call: whether the WeChat app is on the phone.</summary>
    public static bool installed;

    public Action<int> weChatPayCallback;
    private string callbackObject;

    public void Init(string gameObjectName)
    {
        callbackObject = gameObjectName;
    }

    public bool IsWechatInstalled()
    {
        return installed;
    }

    public void WeChatPay(string appId, string partnerId, string prepayId, string nonceStr, string timestamp, string sign)
    {
        StartCoroutine(Answer(Cancelled));
    }

    private IEnumerator Answer(int result)
    {
        yield return null;
        Debug.Log("WeChatPay result to " + callbackObject + ": " + result);
        if (weChatPayCallback != null)
        {
            weChatPayCallback(result);
        }
    }
}
