/*
 * Runs in-app purchases through Unity IAP and grants what they pay for. Init builds m_ProductStore
 * from the config rows for the current platform. With no platform it schedules
 * OnInitializedForDevelop; otherwise it starts Unity IAP, whose OnInitialized or
 * OnInitializeFailed callback finishes setup. BuyProduct checks init, the busy flag and the
 * product's validity, then starts a store purchase. The store answers through ProcessPurchase or
 * OnPurchaseFailed, and both pass the outcome to ProductFinish. ProductFinish clears the loading
 * mask and busy flag, grants rewards and buffs on success, and records analytics.
 */
using System.Collections.Generic;
using Player;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// 支付 Model
/// </summary>
public class PayModel : Model<PayModel, BaseModelEvent>, IStoreListener
{
    /// <summary>
    /// Set in OnInitialized and used to start purchases. It stays null on the development path.
    /// </summary>
    private IStoreController m_StoreController;
    private IExtensionProvider m_ExtensionProvider; //对第三方支付平台的相关服务

    /// <summary>
    /// True only after an initialization that reported success. It gates GetStore, GetProduct,
    /// BuyProduct and RestorePurchases.
    /// </summary>
    private bool m_IsInit = false;
    /// <summary>
    /// Set when a purchase is allowed to start and cleared in ProductFinish, so a second BuyProduct
    /// is refused until the first one finishes.
    /// </summary>
    private bool m_IsPurchasing = false;

    /// <summary>
    /// One-shot callbacks: each is cleared before it is invoked, so it cannot run twice.
    /// </summary>
    private System.Action<bool> m_PurchaseCallback;
    private System.Action<bool> m_InitCallback;

    /// <summary>
    /// Keyed by config ItemKey and filled in Init with the current platform's rows only. Entries
    /// stay in place after a failed init.
    /// </summary>
    private Dictionary<string, PayItemVo> m_ProductStore = new Dictionary<string, PayItemVo>();
    private CrossPlatformValidator m_PlatformValidator = null;

    public override string ModelName
    {
        get { return "PayModel"; }
    }

    public override void InitModelCacheData()
    {
    }

    #region  device produces init

    /// <summary>
    /// 供SDK初始化调用
    /// </summary>
    public void Init(System.Action<bool> callback)
    {
        // Once init has succeeded, further calls return before storing their callback, so that
        // callback is never invoked.
        if (m_IsInit)
        {
            return;
        }
        m_InitCallback = callback;

        // Only rows whose platform matches the app platform are added. A repeated ItemKey keeps
        // the first row and logs a warning.
        foreach (var item in PayItemConfgLO.Dictionary)
        {
            if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == item.Value.PlatformType)
            {
                //内购ID初始化一次
                if (!m_ProductStore.ContainsKey(item.Value.ItemKey))
                {
                    PayItemVo payItem = new PayItemVo();
                    payItem.IsValid = false;
                    payItem.Id = item.Value.ItemKey;
                    payItem.Lo = item.Value;
                    m_ProductStore.Add(item.Value.ItemKey, payItem);
                }
                else
                {
                    //一个KEY 在表中定义时对应多个商品。
                    Singleton<LogMgr>.Instance.LogWarning("Produces Info Error, Has Same PayKey In [PayConfig.xlsx]", item.Value.ItemKey);
                }
            }
        }

        // With no products there is nothing to initialize, so init ends at once as failed and the
        // callback receives false.
        if (m_ProductStore.Count <= 0)
        {
            Singleton<LogMgr>.Instance.LogWarning("Can't Found Any Produces Info. Please Check [PayConfig.xlsx]");
            OnInitializedCompete(false);
            return;
        }

        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.None)
        {
            // With no platform, Unity IAP is skipped and OnInitializedForDevelop is scheduled
            // through TimerHeap instead.
            Singleton<TimerHeap>.Instance.CallLaterForce(OnInitializedForDevelop);
        }
        else
        {
            //埋点 正式环境初始化内购， 看是否有调用超时
            Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.InitializePayStart);
            // The builder collects the product definitions that UnityPurchasing.Initialize
            // receives below.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Defaults to the Google Play name. The iOS platforms switch to the App Store name.
            string targetStore = "GooglePlay";
            switch (Model<UserModel, UserModelEventType>.Instance.AppPlatformType)
            {
                case AppPlatformType.Android_EN:
                case AppPlatformType.Android_CN:
                    targetStore = GooglePlay.Name;
                    break;
                case AppPlatformType.IOS_CN:
                case AppPlatformType.IOS_EN:
                    targetStore = AppleAppStore.Name;
                    break;
            }

            //调用add，添加商品。{1. 在谷歌平台配置的商品ID, 2. 商品类型，3. 将商品ID映射到商店, 谷歌IOS都是需要配置的}的实列
            //这里之所以加载到storeSpecificId:是将商品ID映射到商店， 方便统一处理。
            foreach (var item in m_ProductStore)
            {
                Singleton<LogMgr>.Instance.LogWarning("Add Produce Info: ", item.Value.Lo.ItemKey, item.Value.Lo.PlatformItemKey);
                // OnInitialized later finds each product by ItemKey. The PlatformItemKey is
                // attached as the id for the chosen store only.
                builder.AddProduct(item.Value.Lo.ItemKey, GetProductType(item.Value.Lo.PaySubType), new IDs()
                {
                    {item.Value.Lo.PlatformItemKey, targetStore}
                });
            }

            // Logs the builder's product list back, so the ids, enabled flags and types that will
            // be sent can be checked.
            foreach (var item in builder.products)
            {
                Singleton<LogMgr>.Instance.LogWarning("Recheck Produce Info: ", item.id, item.storeSpecificId, item.enabled, item.type);
            }

            // The loading mask opened here is closed by OnInitialized or OnInitializeFailed.
            Singleton<UIManager>.Instance.Open(typeof(LoadingMaskPanel), LayerType.Loading, LaMgr.GetLa("Loading_DefaultDesc"));
            Singleton<LogMgr>.Instance.LogWarning("Try To Start [PayMode] Now");
            // Unity IAP answers through this object's IStoreListener methods: OnInitialized,
            // OnInitializeFailed, ProcessPurchase and OnPurchaseFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        Singleton<LogMgr>.Instance.LogWarning("The [PayMode] Script Done");
    }

    /// <summary>
    /// 注意：商品类型：消耗性->恢复安装游戏后没消耗掉的道具会没掉； 非消耗性->不会；
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private ProductType GetProductType(PaySubType type)
    {
        // Unknown subtypes fall back to Consumable after a warning.
        switch (type)
        {
            case PaySubType.Consumable:
                return ProductType.Consumable;
            case PaySubType.NonConsumable:
                return ProductType.NonConsumable;
            case PaySubType.Subscription:
                return ProductType.Subscription;
            default:
                Singleton<LogMgr>.Instance.LogWarning("Invalid Product Type!!");
                return ProductType.Consumable;
        }
    }

    /// <summary>
    /// Finishes init without a store when no platform is set. Every product is marked valid, so
    /// BuyProduct can grant it directly.
    /// </summary>
    public void OnInitializedForDevelop()
    {
        Singleton<UIManager>.Instance.Close(typeof(LoadingMaskPanel), false);
        if (m_IsInit)
        {
            return;
        }

        foreach (var item in m_ProductStore)
        {
            item.Value.IsValid = true;
        }
        Singleton<LogMgr>.Instance.LogWarning(" [PayMode] Is Initialized");
        OnInitializedCompete(true);
    }

    /// <summary>
    /// Unity IAP初始化完成回调
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Singleton<LogMgr>.Instance.LogWarning("Receive [PayMode] Messages");
        //关闭
        Singleton<UIManager>.Instance.Close(typeof(LoadingMaskPanel), false);

        // A repeated callback after success only closes the mask.
        if (m_IsInit)
        {
            return;
        }

        // The controller and extension provider are kept for later purchases and restores.
        m_StoreController = controller;
        m_ExtensionProvider = extensions;

        foreach (var item in m_ProductStore)
        {
            Singleton<LogMgr>.Instance.LogWarning(" [PayMode] Try To Recheck Produce Item:", item.Value.Lo.ItemKey);

            // Products the store does not return keep IsValid false and a null Product, so
            // BuyProduct rejects them.
            Product product = m_StoreController.products.WithID(item.Value.Lo.ItemKey);
            if (product != null)
            {
                item.Value.IsValid = true;
                item.Value.Product = product;
                // The price text and numeric price come from the store's localized metadata, for
                // display.
                item.Value.PriceFlag = product.metadata.localizedPriceString;
                item.Value.Price = product.metadata.localizedPrice;

                Singleton<LogMgr>.Instance.LogWarning(" [PayMode] Produce Item:",
                    item.Value.Lo.ItemKey, "  PriceFlag:", product.metadata.localizedPriceString, "  Price:", product.metadata.localizedPrice);
            }
        }

        // The platform extensions are read here only to log product details. They change no state.
        switch (Model<UserModel, UserModelEventType>.Instance.AppPlatformType)
        {
            case AppPlatformType.Android_EN:
            case AppPlatformType.Android_CN:
                IGooglePlayStoreExtensions extensionGoogle = m_ExtensionProvider.GetExtension<IGooglePlayStoreExtensions>();
                if (extensionGoogle != null)
                {
                    Dictionary<string, string> productDetails = extensionGoogle.GetProductJSONDictionary();
                    if (productDetails != null)
                    {
                        foreach (var item in productDetails)
                        {
                            Singleton<LogMgr>.Instance.LogWarning("GooglePlay Produces Info:", item.Key, item.Value);
                        }
                    }
                }
                break;
            case AppPlatformType.IOS_CN:
            case AppPlatformType.IOS_EN:
                IAppleExtensions extensionApple = m_ExtensionProvider.GetExtension<IAppleExtensions>();
                if (extensionApple != null)
                {
                    Dictionary<string, string> localPrice = extensionApple.GetIntroductoryPriceDictionary();
                    if (localPrice != null)
                    {
                        foreach (var item in localPrice)
                        {
                            Singleton<LogMgr>.Instance.LogWarning("IOS Produces Info:", item.Key, item.Value);
                        }
                    }
                }
                break;
        }

        Singleton<LogMgr>.Instance.LogWarning("[PayMode] Is Initialized");

        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.InitializePayComplete);

        OnInitializedCompete(true);
    }

    private void OnInitializedCompete(bool result)
    {
        // A failed result leaves m_IsInit false, so Init can be called again.
        m_IsInit = result;

        if (m_InitCallback != null)
        {
            // The field is cleared before the call, so a callback that calls Init again can
            // register a new callback of its own.
            System.Action<bool> callback = m_InitCallback;
            m_InitCallback = null;
            callback(result);
        }
    }

    public void RestorePurchases()
    {
        if (!m_IsInit)
        {
            return;
        }

        // Restoring is done only on the iOS platforms. On any other platform the call does
        // nothing.
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType != AppPlatformType.IOS_CN
            && Model<UserModel, UserModelEventType>.Instance.AppPlatformType != AppPlatformType.IOS_EN)
        {
            return;
        }

        Singleton<UIManager>.Instance.Open(typeof(LoadingMaskPanel), LayerType.Loading, LaMgr.GetLa("Loading_DefaultDesc"));
        Singleton<LogMgr>.Instance.LogWarning("Start [PayMode] Restore");
        // The result flag only chooses the popup and the log line. Unity IAP delivers any restored
        // purchases through ProcessPurchase.
        m_ExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            Singleton<UIManager>.Instance.Close(typeof(LoadingMaskPanel), false);

            if (result)
            {
                Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("PayStore_Pop_RestoreSucceed"));
                Singleton<LogMgr>.Instance.LogWarning(" [PayMode] Restore Is Succeed!");
            }
            else
            {
                Singleton<LogMgr>.Instance.LogWarning(" [PayMode] Restore Is Failed!");
            }
        });
    }

    /// <summary>
    /// Unity IAP初始化失败回调
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        //关闭
        Singleton<UIManager>.Instance.Close(typeof(LoadingMaskPanel), false);

        Singleton<LogMgr>.Instance.LogWarning(" [PayMode] Is InitializeFailed!");
        // Only PurchasingUnavailable shows a message to the player. The other reasons are only
        // logged.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Singleton<LogMgr>.Instance.LogWarning(" [PayMode InitializeFailed] : Undefine App Info");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Singleton<LogMgr>.Instance.LogWarning(" [PayMode InitializeFailed] : There Is No Permission");
                Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("Pay_Pop_InitFailNoPermission"));
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Singleton<LogMgr>.Instance.LogWarning(" [PayMode InitializeFailed] : No Products Available");
                break;
        }

        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.InitializePayFailed);

        // m_IsInit is not changed here. The pending init callback receives false once and is
        // cleared.
        if (m_InitCallback != null)
        {
            System.Action<bool> callback = m_InitCallback;
            m_InitCallback = null;
            callback(false);
        }
    }

    /// <summary>
    /// 调用平台购买 获取结果调用的回调
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        try
        {
            // The receipt is checked and split into per-store receipts. A failed check throws
            // IAPSecurityException, which the catch below handles.
            var resultingReceipts = m_PlatformValidator.Validate(e.purchasedProduct.receipt);//获取支付收据
            foreach (IPurchaseReceipt productReceipt in resultingReceipts)
            {
                var appleReceipt = productReceipt as AppleInAppPurchaseReceipt;//ios收据
                if (appleReceipt != null)
                {
                    var purchaseDate = string.Format("Apple ID:{0} ProductID:{1} Transaction:{2} ExpDate:{3} CancelDate:{4} ",
                 appleReceipt.originalTransactionIdentifier,
                 appleReceipt.productID,
                 appleReceipt.transactionID,
                 appleReceipt.subscriptionExpirationDate,
                 appleReceipt.cancellationDate
                );
                    Singleton<LogMgr>.Instance.LogWarning("IOS Pay Result:", purchaseDate);

                    // The purchase is matched to m_ProductStore by the product definition id,
                    // which is the ItemKey used at registration.
                    PayItemVo vo = GetProduct(e.purchasedProduct.definition.id);
                    if (vo != null)
                    {
                        ProductFinish(vo.Id, true);
                    }
                }

                var googleReceipt = productReceipt as GooglePlayReceipt;//android收据
                if (googleReceipt != null)
                {
                    var purchaseDate = string.Format("Google ID:{0} ProductID:{1} Transaction:{2}", googleReceipt.packageName, googleReceipt.productID, googleReceipt.transactionID);
                    Singleton<LogMgr>.Instance.LogWarning("GooglePlay Pay Result:", purchaseDate);

                    PayItemVo vo = GetProduct(e.purchasedProduct.definition.id);
                    if (vo != null)
                    {
                        ProductFinish(vo.Id, true);
                    }
                }
            }
        }
        catch (IAPSecurityException ex)
        {
            Singleton<LogMgr>.Instance.LogWarning("Invalid Pay Reslut:", ex);
            // With no key, ProductFinish records an invalid-item event and stops before any reward
            // or purchase callback.
            ProductFinish();
        }

        Singleton<LogMgr>.Instance.LogWarning("Pay Succeed");
        // Complete is returned on every path that reaches here, including after a validation
        // exception.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Receives the purchase failure.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="r">被拒原因.</param>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Singleton<LogMgr>.Instance.LogWarning("Pay Failed:", item.definition.id,
            "  TransactionID:", item.transactionID, "  StoreSpecificId:", item.definition.storeSpecificId, "  Reason:", r.ToString());
        //根据玩家当前的状态，回调有错误的信息就在此 可以根据产品退货状态得到相应的提示：售价取消，不允许付款，商品无效，网络连接异常等等。
        //不管是什么原因导致的支付失败，我们的游戏里头应该不会对玩家造成任何的损失，所以我们可以在ProductFinish函数中处理。

        PayItemVo vo = GetProduct(item.definition.id);
        // A failure for a product not in the store goes through ProductFinish without a key.
        if (vo != null)
        {
            ProductFinish(vo.Id, false);
        }
        else
        {
            ProductFinish();
        }
    }

    #endregion

    #region  user select

    /// <summary>
    /// 供模块界面显示
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, PayItemVo> GetStore()
    {
        if (!m_IsInit)
        {
            Singleton<LogMgr>.Instance.LogWarning("PayStore Must Init First");
            return null;
        }

        // The live dictionary is returned, so changes the caller makes affect this model.
        return m_ProductStore;
    }

    /// <summary>
    /// 供模块界面调用
    /// </summary>
    /// <param name="itemType"></param>
    public void BuyProduct(PayItemType itemType, System.Action<bool> callback)
    {
        // The enum name must equal a config ItemKey for the lookup to succeed.
        BuyProduct(itemType.ToString(), callback);
    }

    /// <summary>
    /// 供模块界面调用
    /// </summary>
    /// <param name="key"></param>
    public void BuyProduct(string key, System.Action<bool> callback)
    {
        // Stored first so ProductFinish can report to it. ProductFinish only invokes it when the
        // key resolves to a known product.
        m_PurchaseCallback = callback;

        //正常支付
        if (!m_IsInit)
        {
            Singleton<LogMgr>.Instance.LogWarning("PayStore Must Init First");
            ProductFinish(key, false);
            return;
        }

        if (m_IsPurchasing)
        {
            Singleton<LogMgr>.Instance.LogWarning("IsPurchasing Now");
            ProductFinish(key, false);
            return;
        }

        if (!m_ProductStore.ContainsKey(key))
        {
            Singleton<LogMgr>.Instance.LogWarning("Invalid Produce Item", key);
            ProductFinish(key, false);
            return;
        }

        PayItemVo item = m_ProductStore[key];
        if (!item.IsValid)
        {
            Singleton<LogMgr>.Instance.LogWarning("Invalid Produce Item:", key);
            ProductFinish(key, false);
            return;
        }

        m_IsPurchasing = true;
        // Without a platform the purchase is granted at once, with no store call.
        if (Model<UserModel, UserModelEventType>.Instance.AppPlatformType == AppPlatformType.None)
        {
            ProductFinish(key, true);
            return;
        }

        // Checked after m_IsPurchasing is set; ProductFinish clears the flag again on this early
        // exit.
        if (item.Product == null || !item.Product.availableToPurchase)
        {
            Singleton<LogMgr>.Instance.LogWarning("Invalid Produce Item:", key);
            ProductFinish(key, false);
            return;
        }

        //埋点记录下- 发起购买
        string pointType = AnalyzeEventType.AskToPayItem + "_" + item.Lo.ItemKey;
        // The event name is the AskToPayItem enum name, an underscore and the ItemKey.
        Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(pointType);

        //显示loading界面
        Singleton<UIManager>.Instance.Open(typeof(LoadingMaskPanel), LayerType.Loading, LaMgr.GetLa("Loading_DefaultDesc"));
        Singleton<LogMgr>.Instance.LogWarning("Start Pay Produce Item:", item.Product.definition.id, item.Product.definition.storeSpecificId);

        //开始支付
        m_StoreController.InitiatePurchase(item.Product); //---调用PurchaseProcessingResult
    }

    /// <summary>
    /// With the default arguments, a call records an invalid-item event and ends without rewards.
    /// </summary>
    private void ProductFinish(string key = null, bool result = false)
    {
        Singleton<LogMgr>.Instance.LogWarning("Pay Result:", key, result);
        //关闭loading
        Singleton<UIManager>.Instance.Close(typeof(LoadingMaskPanel), false);
        // The busy flag is cleared for every result, including the early rejections in BuyProduct.
        m_IsPurchasing = false;

        if (string.IsNullOrEmpty(key))
        {
            Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.PayItemInvalid);
        }

        // An unknown key, or any call before init, ends here without rewards or the purchase
        // callback.
        PayItemVo vo = GetProduct(key);
        if (vo == null)
        {
            Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(AnalyzeEventType.PayItemInvalid);
            return;
        }

        // On success, one purchase of the key is recorded in UserModel and the config rewards are
        // written in. Pay buffs are reapplied when the item has any.
        if (result)
        {
            //获得资源
            Model<UserModel, UserModelEventType>.Instance.SetPayInfo(key, 1);

            if (vo.Lo.Rewards != null)
            {
                //奖励列表
                RewardList list = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(vo.Lo.Rewards, 1);
                if (list != null)
                {
                    list.WriteIn();
                }
            }

            if (vo.Lo.Buffs != null)
            {
                RefreshPayBuffs();
            }

            //埋点记录下-购买成功
            string pointType = AnalyzeEventType.PayItemSucceed + "_" + vo.Lo.ItemKey;
            Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(pointType);
        }
        else
        {
            //埋点记录下-购买失败
            string pointType = AnalyzeEventType.PayItemFailed + "_" + vo.Lo.ItemKey;
            Model<NetRecordModel, NetRecordModelEventType>.Instance.RecordEvent(pointType);
        }

        if (m_PurchaseCallback != null)
        {
            // Cleared before the call, so a callback that starts another purchase keeps its new
            // callback.
            System.Action<bool> callback = m_PurchaseCallback;
            m_PurchaseCallback = null;
            callback(result);
        }
    }

    #endregion

    #region  info

    public PayItemVo GetProduct(PayItemType type)
    {
        // Looks the product up by the enum name.
        return GetProduct(type.ToString());
    }

    public PayItemVo GetProduct(string key)
    {
        // Returns null before init, even for configured keys.
        if (!m_IsInit)
        {
            Singleton<LogMgr>.Instance.LogWarning("PayStore Must Init First");
            return null;
        }

        if (m_ProductStore.ContainsKey(key))
        {
            return m_ProductStore[key];
        }

        return null;
    }

    public PayItemConfgLO GetLo(string key)
    {
        PayItemConfgLO lo = null;
        // Linear search over the config, limited to the current platform. The first matching
        // ItemKey wins, and null means no match.
        foreach (var item in PayItemConfgLO.Dictionary)
        {
            if (item.Value.PlatformType == Model<UserModel, UserModelEventType>.Instance.AppPlatformType)
            {
                if (item.Value.ItemKey == key)
                {
                    lo = item.Value;
                    break;
                }
            }
        }
        return lo;
    }

    #endregion

    #region  buff

    /// <summary>
    /// 刷新支付购买产品得到的BUFF
    /// </summary>
    public void RefreshPayBuffs()
    {
        //主城不刷新
        if (Singleton<StageManager>.Instance.CurStageType != StageType.Game)
        {
            return;
        }

        // Each purchase key with a positive count reapplies every buff in its config row through
        // PlayerBuffModel.
        Dictionary<string, int> infos = Model<UserModel, UserModelEventType>.Instance.GetPayInfos();
        if (infos != null && infos.Count > 0)
        {
            foreach (var info in infos)
            {
                if (info.Value > 0)
                {
                    PayItemConfgLO lo = GetLo(info.Key);
                    if (lo != null && lo.Buffs != null && lo.Buffs.Count > 0)
                    {
                        for (int i = 0; i < lo.Buffs.Count; i++)
                        {
                            Model<PlayerBuffModel, PlayerBuffModelEventType>.Instance.AddBuff(lo.Buffs[i], true);
                        }
                    }
                }
            }
        }
    }

    #endregion

    public bool IsInit
    {
        get
        {
            return m_IsInit;
        }
    }

    public override void SaveCacheData()
    {
    }

    public override void ClearCacheData()
    {
        base.ClearCacheData();
    }

}
