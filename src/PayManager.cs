/*
 * Connects Lua to the Alipay and WeChat payment components on the same GameObject and routes their
 * results back to Lua callbacks. Each component is fetched, or added, on first use and initialised
 * with the object's name. Each result goes to the matching LuaFunction, which gets the table set
 * through SetSelf as its first argument.
 */
using AlroZa;
using LitJson;
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class PayManager : SingletonMonoBehaviour<PayManager> {
    private LuaTable self;

    public void SetSelf (LuaTable _self) {
        self = _self;
    }

    public LuaFunction weChatPayLuaCB;
    public LuaFunction aliPayLuaCB;

    public AliComponent aliPay;

    public void InitAliPay () {
        aliPay = gameObject.GetComponent<AliComponent> ();
        if (aliPay == null) {
            aliPay = gameObject.AddComponent<AliComponent> ();
        }
        aliPay.Init (gameObject.name);
    }

    public void AliBuyShopItem (string shopInfo) {
        if (aliPay == null) {
            InitAliPay ();
        }
        aliPay.AliPay (shopInfo);
        // The callback is assigned after AliPay starts, so it reaches Lua only if the component
        // calls it later rather than during AliPay.
        aliPay.aliPayCallBack = AliPayCallBack;
    }

    public void AliPayCallBack (string result) {
        aliPayLuaCB.Call (self, result);
    }

    public WeChatComponent weChatPay;

    public void InitWeChatPay () {
        weChatPay = gameObject.GetComponent<WeChatComponent> ();
        if (weChatPay == null) {
            weChatPay = gameObject.AddComponent<WeChatComponent> ();
        }

        weChatPay.Init (gameObject.name);
        // The callback is wired once during init, so every later WeChat result, including the
        // not-installed case, goes to weChatPayLuaCB.
        weChatPay.weChatPayCallback = WeChatCallBack;
    }

    public void WeChatBuyShopItem (string orderInfo) {
        if (weChatPay == null) {
            InitWeChatPay ();
        }
        if (!weChatPay.IsWechatInstalled ()) {
            // -99 tells Lua that WeChat is not installed; the order is never parsed in that case.
            WeChatCallBack (-99);
            return;
        }

        // orderInfo must be a JSON object with the keys appid, partnerid, prepayid, noncestr,
        // timestamp and sign.
        JsonData data = JsonMapper.ToObject (orderInfo);
        string appId = data["appid"].ToString ();
        string partnerId = data["partnerid"].ToString ();
        string prepayId = data["prepayid"].ToString ();
        string nonceStr = data["noncestr"].ToString ();
        string timestamp = data["timestamp"].ToString ();
        string sign = data["sign"].ToString ();
        Debug.Log (appId + partnerId + prepayId + nonceStr + timestamp);
        weChatPay.WeChatPay (appId, partnerId, prepayId, nonceStr, timestamp, sign);
    }

    public void WeChatCallBack (int state) {
        weChatPayLuaCB.Call (self, state);
    }
}
