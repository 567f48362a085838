// Stand-in for the WeChat SDK's Unity component: WeChat is not installed unless a test says so; pays a frame later, unpaid unless a test set paid.
using System;
using System.Collections;
using UnityEngine;

public class WeChatComponent : MonoBehaviour
{
    public const int Paid = 0;
    public const int Cancelled = -2;

    /// <summary>Stand-in only, for a test's own call: whether the WeChat app is on the phone.</summary>
    public static bool installed;
    private static bool paidNext;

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
        int result = paidNext ? Paid : Cancelled;
        paidNext = false;
        StartCoroutine(Answer(result));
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

    /// <summary>Stand-in only, for a test's own call: the next payment is paid.</summary>
    public static void AnswerNextPaid()
    {
        paidNext = true;
    }
}
