// Stand-in for the Alipay SDK's Unity component: answers unpaid a frame later.
using System;
using System.Collections;
using UnityEngine;

public class AliComponent : MonoBehaviour
{
    public const string Cancelled = "6001";

    public Action<string> aliPayCallBack;
    private string callbackObject;

    public void Init(string gameObjectName)
    {
        callbackObject = gameObjectName;
    }

    public void AliPay(string orderInfo)
    {
        // orderInfo is ignored and no payment page opens, unlike the Alipay SDK.
        StartCoroutine(Answer(Cancelled));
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
}
