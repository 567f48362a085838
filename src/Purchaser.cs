/*
 * Drives Unity IAP for Lua. Products are registered first; Init then builds a store configuration
 * from them and starts initialisation with this object as the listener. Unity IAP calls
 * OnInitialized to hand over the controller and extensions. For each purchase started by
 * BuyProductID, it later calls ProcessPurchase or OnPurchaseFailed, and these forward the outcome
 * to the Lua success or failure callback with the table set through SetSelf.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using XLua;

[LuaCallCSharp]
public class Purchaser : MonoBehaviour, IStoreListener {
    public static string kProductIDConsumable = "music.diamond20";

    /// <summary>
    /// Static, so a store initialised through one instance is seen by others, and Init does not
    /// start it again.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Set while a purchase waits for its result; either purchase callback clears it.
    /// </summary>
    private bool m_PurchaseInProgress;
    private ITransactionHistoryExtensions m_TransactionHistoryExtensions;
    private LuaTable self;
    public LuaFunction PayFailedCallBack;
    public LuaFunction PaySucceedCallBack;

    /// <summary>
    /// Must hold at least one entry before InitializePurchasing runs, because its foreach
    /// enumerates this list.
    /// </summary>
    private List<ProductItemData> productItemDatas;

    void Start () {

    }

    /// <summary>
    /// 添加待买商品
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public void RegisterProductId (string id, ProductType type) {
        // Created lazily, so products can be registered over any number of calls before Init.
        // Duplicate ids are added as separate entries.
        if (productItemDatas == null) {
            productItemDatas = new List<ProductItemData> ();
        }

        // Uses the two-argument constructor, so _ids stays null and AddProduct gets no
        // store-specific IDs.
        productItemDatas.Add (new ProductItemData (id, type));
    }

    public void SetSelf (LuaTable env) {
        self = env;
    }
    public void Init () {
        // Checks only the static controller, so a call after a successful initialisation does
        // nothing.
        if (m_StoreController == null) {
            InitializePurchasing ();
        }
    }
    // 初始化设置
    public void InitializePurchasing () {

        if (IsInitialized ()) {
            return;
        }

        var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
        // 添加商品，需要商品ID和对应商品类型
        foreach (var itemdata in productItemDatas) {
            // Each registered item becomes one product definition, keyed by its Id and Type.
            builder.AddProduct (itemdata.Id, itemdata.Type, itemdata._ids);
        }
        //这个是重点来的：其中 参数1：Unity.Purchasing.IStoreListener的子类的引用类似C的函数指针的啦。会触发一系列的回调事件的处理
        UnityPurchasing.Initialize (this, builder);
    }

    // 是否初始化过
    private bool IsInitialized () {
        // All three must be set. Checking productItemDatas too means an instance that registered
        // nothing is not counted as ready.
        return m_StoreController != null && m_StoreExtensionProvider != null && productItemDatas != null;
    }

    //添加可以执行支付的类方法
    public void BuyProductID (string productId) {
        if (IsInitialized ()) {
            // WithID returns null for an id that was not in the configuration, and the check below
            // catches that.
            Product product = m_StoreController.products.WithID (productId);

            if (product != null && product.availableToPurchase) {
                Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id)); // ... continue with the Purchase flow
                // 标记为等待支付结果状态
                m_PurchaseInProgress = true;
                // 开始购买
                m_StoreController.InitiatePurchase (product);

            } else {
                Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }

        } else {
            Debug.Log ("BuyProductID FAIL. Not initialized.");
        }
    }
    //  回复购买，仅请ios使用 （Google Play用户设置在自动登录，因此不要使用此功能来存储客户的购买。
    //  iOS Store用户可使用它将购买链接到他们的iOS设备，方便他们在移动新设备上可以继续购买项目。
    //  iOS是唯一可以通过这种方式重新分发购买的商店。无法重新分发已购项目对用户而言可能十分困惑。
    public void RestorePurchases () {
        if (!IsInitialized ()) {
            Debug.Log ("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore applies only to Apple stores; on other platforms the method just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log ("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
            // 进入恢复流程
            apple.RestoreTransactions ((result) => {
                Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

            });
        } else {
            Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }

    }

    //  完成了在调用 UnityPurchasing.Initialize()方法初始化完成时的处理
    /// 初始化成功  
    /// controller 结果代理对象  
    /// extensions 平台相关支付接口代理集合  
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
        //设置抽象工厂和抽象扩展实例
        Debug.Log ("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        // Kept for OnPurchaseFailed, which reads the store's last error code and failure
        // description from it.
        m_TransactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions> ();
    }

    // 初始化失败处理  
    public void OnInitializeFailed (InitializationFailureReason error) {
        Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // 支付失败处理
    public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {

        Debug.Log ("Store specific error code: " + m_TransactionHistoryExtensions.GetLastStoreSpecificPurchaseErrorCode ());
        if (m_TransactionHistoryExtensions.GetLastPurchaseFailureDescription () != null) {
            Debug.Log ("Purchase failure description message: " + m_TransactionHistoryExtensions.GetLastPurchaseFailureDescription ().message);
        }
        // Lua gets no product or reason here, only the table set by SetSelf.
        PayFailedCallBack.Call (self);
        // 修改购买状态至开始   
        m_PurchaseInProgress = false;

    }

    /// <summary>
    /// 购买成功  
    /// </summary>
    /// <param name="args">交易事件参数</param>
    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
        Debug.Log ("Purchase OK: " + args.purchasedProduct.definition.id);
        Debug.Log ("Receipt: " + args.purchasedProduct.receipt);

        // 修改购买状态至开始   
        m_PurchaseInProgress = false;

        // Lua receives the raw receipt string from the store.
        PaySucceedCallBack.Call (self, args.purchasedProduct.receipt);
        // Returning Complete marks the transaction as finished, so it is not replayed to
        // ProcessPurchase later; the item must be granted in the Lua callback above.
        return PurchaseProcessingResult.Complete;

    }

}

/// <summary>
/// Holds one product registration; _ids optionally maps store names to store-specific product ids.
/// </summary>
public class ProductItemData {
    public string Id;
    public UnityEngine.Purchasing.ProductType Type;
    public UnityEngine.Purchasing.IDs _ids;
    public ProductItemData (string id, ProductType type) {
        Id = id;
        Type = type;
    }

    public ProductItemData (string id, ProductType type, IDs ids) {
        Id = id;
        Type = type;
        _ids = ids;
    }
}
