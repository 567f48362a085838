// Stand-in for the Alipay SDK's Unity component: answers a frame later, unpaid unless a test set paid.
using System;
using System.Collections;
using UnityEngine;

public class AliComponent : MonoBehaviour
{
    public const string Paid = "9000";
    public const string Cancelled = "6001";

    private static bool paidNext;

    public Action<string> aliPayCallBack;
    private string callbackObject;

    public void Init(string gameObjectName)
    {
        callbackObject = gameObjectName;
    }

    public void AliPay(string orderInfo)
    {
        string result = paidNext ? Paid : Cancelled;
        paidNext = false;
        StartCoroutine(Answer(result));
    }

    private IEnumerator Answer(string result)
    {
        yield return null;
        Debug.Log("AliPay result to " + callbackObject + ": " + result);
        if (aliPayCallBack != null)
        {
            aliPayCallBack(result);
        }
    }

    /// <summary>Stand-in only, for a test's own call: the next payment is paid.</summary>
    public static void AnswerNextPaid()
    {
        paidNext = true;
    }
}
