/*
 * Exercises the purchase and payment classes the way the game's Lua calls them. Each test runs
 * chunks in its own LuaEnv and registers a Lua table with SetSelf, so the C# callbacks hand that
 * table back as self. The test then reads whatever answer the callbacks wrote into the table.
 * Store answers and pay results arrive on later frames, so tests step Host until the table field
 * is set. The constructor makes the platform Android and clears Purchaser's static store fields;
 * Dispose switches subscriptions and WeChat's installed flag back off.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using XLua;
using Xunit;

// Store purchases (Purchaser, SubscriptionCtrl) and Alipay/WeChat pay (PayManager), driven from Lua.
public class BillingTests : IDisposable
{
    private readonly List<string> logs = new List<string>();
    private readonly LuaEnv env;

    public BillingTests()
    {
        Host.Reset();
        Application.platform = RuntimePlatform.Android;
        Application.logMessageReceived += (message, stack, type) => logs.Add(message);
        // The store controller is Purchaser's static: one store a process, as on the phone
        foreach (var name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
        {
            // Purchaser keeps its controller and extension provider in private statics; nulling
            // them by reflection leaves each test with no store until it calls Init, which
            // Buying_before_init relies on.
            typeof(Purchaser).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        env = new LuaEnv();
    }

    public void Dispose()
    {
        Application.platform = RuntimePlatform.Android;
        Constant.OpenSubscription = Constant.OpenSubscriptionBackstage = false;
        WeChatComponent.installed = false;
        Host.Reset();
        env.Dispose();
    }

    private object Lua(string chunk)
    {
        object[] ret = env.DoString(chunk);
        // DoString returns all of a chunk's values; only the first is used, and a chunk that
        // returns nothing gives null.
        return ret != null && ret.Length > 0 ? ret[0] : null;
    }

    // The shop's Lua side: a Purchaser on a GameObject, its table and both callbacks, one product
    private void LuaShop(bool init)
    {
        // The callbacks write into shop: "failed" on failure and the receipt on success, so Answer
        // stays null until one of them has run.
        Lua(@"
            purchaser = CS.UnityEngine.GameObject('Purchaser'):AddComponent(typeof(CS.Purchaser))
            shop = {}
            purchaser:SetSelf(shop)
            purchaser.PayFailedCallBack = function(self) self.answer = 'failed' end
            purchaser.PaySucceedCallBack = function(self, receipt) self.answer = receipt end
            purchaser:RegisterProductId(CS.Purchaser.kProductIDConsumable, CS.UnityEngine.Purchasing.ProductType.Consumable)");
        if (init)
        {
            Lua("purchaser:Init()");
            // Init finishes on later frames, and the PASS log marks the store as ready to sell.
            Assert.True(Host.StepUntil(() => logs.Contains("OnInitialized: PASS"), 2f));
        }
    }

    private object Answer()
    {
        return Lua("return shop.answer");
    }

    [Fact]
    public void An_unpaid_purchase_reaches_PayFailedCallBack()
    {
        LuaShop(true);
        Lua("purchaser:BuyProductID(CS.Purchaser.kProductIDConsumable)");
        // The purchase is never answered within the same call.
        Assert.Null(Answer());
        Assert.True(Host.StepUntil(() => Answer() != null, 2f));
        Assert.Equal("failed", Answer());
    }

    [Fact]
    public void A_paid_purchase_set_by_the_test_reaches_PaySucceedCallBack_with_its_receipt()
    {
        LuaShop(true);
        // Only the next purchase is answered as paid, and it carries this receipt.
        UnityPurchasing.AnswerNextPurchasePaid("receipt-42");
        Lua("purchaser:BuyProductID('music.diamond20')");
        Assert.True(Host.StepUntil(() => Answer() != null, 2f));
        Assert.Equal("receipt-42", Answer());
    }

    [Fact]
    public void Buying_before_init_or_an_unknown_product_asks_nothing()
    {
        LuaShop(false);
        Lua("purchaser:BuyProductID(CS.Purchaser.kProductIDConsumable)");
        // Before Init, the purchase is refused at once with a log line.
        Assert.Contains("BuyProductID FAIL. Not initialized.", logs);
        Lua("purchaser:Init()");
        Assert.True(Host.StepUntil(() => logs.Contains("OnInitialized: PASS"), 2f));
        Lua("purchaser:BuyProductID('no.such.product')");
        // There is still no answer after five frames, so an unknown product reaches neither
        // callback.
        for (int i = 0; i < 5; i++) Host.Step();
        Assert.Null(Answer());
    }

    [Fact]
    public void RestorePurchases_runs_only_on_Apple_platforms()
    {
        LuaShop(true);
        Lua("purchaser:RestorePurchases()");
        // On Android the call only logs its refusal, naming the current platform.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", logs);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Lua("purchaser:RestorePurchases()");
        Assert.True(Host.StepUntil(() => logs.Exists(l => l.StartsWith("RestorePurchases continuing: True")), 2f));
    }

    [Fact]
    public void Subscription_is_checked_on_resume_only_with_both_switches_on()
    {
        new GameObject("Subscription").AddComponent<SubscriptionCtrl>();
        Host.Step();
        // Logs are never cleared between rounds, so the one round expected to check comes last; if
        // it came earlier, its log line would make the later rounds look checked as well.
        foreach (var (open, backstage) in new[] { (true, false), (false, true), (true, true) })
        {
            Constant.OpenSubscription = open;
            Constant.OpenSubscriptionBackstage = backstage;
            Host.ApplicationPause(true);
            // Pausing alone never checks; only the resume does.
            Assert.DoesNotContain("CheckSubscribeReceiptAndorid", logs);
            Host.ApplicationPause(false);
            Assert.Equal(open && backstage, logs.Contains("CheckSubscribeReceiptAndorid"));
        }
    }

    // PayManager as Lua uses it: its table with both callbacks
    private void LuaPay()
    {
        // The Ali callback receives the result and the WeChat callback a state number, each stored
        // on payView.
        Lua(@"
            pay = CS.PayManager.Instance
            payView = {}
            pay:SetSelf(payView)
            pay.aliPayLuaCB = function(self, result) self.ali = result end
            pay.weChatPayLuaCB = function(self, state) self.weChat = state end");
    }

    [Fact]
    public void WeChat_missing_answers_minus_99()
    {
        LuaPay();
        // With WeChat not installed, the default that Dispose restores, the answer -99 arrives at
        // once without stepping a frame.
        Lua("pay:WeChatBuyShopItem('{}')");
        Assert.Equal(-99L, Lua("return payView.weChat"));
    }

    [Fact]
    public void Ali_and_WeChat_answers_reach_Lua_a_frame_later()
    {
        // With WeChat marked installed, both requests proceed and their answers come on later
        // frames.
        WeChatComponent.installed = true;
        LuaPay();
        Lua(@"pay:AliBuyShopItem('app_id=1&biz_content=x&sign=s')
              pay:WeChatBuyShopItem('{""appid"":""wx1"",""partnerid"":""p"",""prepayid"":""pp"",""noncestr"":""n"",""timestamp"":1700000000,""sign"":""s""}')");
        Assert.Null(Lua("return payView.ali"));
        Assert.Null(Lua("return payView.weChat"));
        // Lua's "and" yields a value only once ali is set, and then yields weChat, so the wait
        // ends when both are present.
        Assert.True(Host.StepUntil(() => Lua("return payView.ali and payView.weChat") != null, 2f));
        Assert.Equal(AliComponent.Cancelled, Lua("return payView.ali"));
        // Lua integers reach C# as long, hence the cast.
        Assert.Equal((long)WeChatComponent.Cancelled, Lua("return payView.weChat"));
        // Paying through Alipay added an AliComponent to PayManager's object.
        Assert.NotNull(PayManager.Instance.GetComponent<AliComponent>());
    }
}
