/*
 * Lua-facing controller for subscription checks. When the app resumes and both subscription flags
 * in Constant are on, it runs CheckSubScribe. CheckSubscribeReceipt reads the Apple app receipt
 * from a fresh IAP configuration and passes it to the Lua ServerCheck function, with the table set
 * by SetSelf as the first argument.
 */
using System;
using AlroZa;
using UnityEngine;
using UnityEngine.Purchasing;
using XLua;

[LuaCallCSharp]
public class SubscriptionCtrl : MonoBehaviour {

    private LuaTable self;

    public void Start () {

    }
    public void SetSelf (LuaTable env) {
        self = env;
    }

    public LuaFunction ServerCheck;

    public void CheckOk () {
    }
    public void CheckWrong () {
    }

    public void CheckSubscribeReceiptAndorid () {

        Debug.Log ("CheckSubscribeReceiptAndorid");
    }
    public void CheckSubScribe () {
        CheckSubscribeReceiptAndorid ();
    }

    /// <summary>
    /// pauseStatus is false when the app returns to the foreground, so the check runs on resume,
    /// not on pause.
    /// </summary>
    void OnApplicationPause (bool pauseStatus) {
        if (!pauseStatus && Constant.OpenSubscriptionBackstage && Constant.OpenSubscription) {
            CheckSubScribe ();
        }
    }

    public void CheckSubscribeReceipt () {
        try {
            Debug.Log ("CheckSubscribeReceipt");
            var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
            var apple = builder.Configure<IAppleConfiguration> ();

            // With no receipt there is nothing to verify, so Lua is not called.
            if (apple == null || string.IsNullOrEmpty (apple.appReceipt)) {
                return;
            }

            // Lua is called only after SetSelf has provided its table.
            if (self != null) {
                ServerCheck.Call (self, apple.appReceipt);
            }
        } catch (Exception ex) {
            Debug.Log (ex);
        }
    }

}
