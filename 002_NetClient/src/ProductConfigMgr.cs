/*
 * Loads the shop catalogue from the PHP backend, keeps it in per-category dictionaries and hands
 * it to Lua and to the payment SDK. RequestProductConfig clears s_ProductConfigInitFinished and
 * starts a POST coroutine. Its callback, OnGetProductInfo, parses the JSON into PurchaseGood,
 * MonthCardGood, GrowUpGood and LimitGood objects and fills shared id, price and count lookups
 * along the way. If every field parses, the price and count lookups are pushed to the SDK;
 * whatever the outcome, the flag is set back to true so code polling it can continue. The
 * Get...Goods methods then lazily build and cache Lua tables, and display prices prefer the SDK's
 * answer over the backend's text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Runtime.InteropServices;
using LuaFramework;
using LuaInterface;

/// <summary>
/// One shared instance through Singleton&lt;ProductConfigMgr&gt;. The category dictionaries, shared
/// lookup tables and cached Lua tables below are instance state, while the init-finished flag and
/// the quit callback are static.
/// </summary>
public class ProductConfigMgr : Singleton<ProductConfigMgr>
{
    /// <summary>
    /// 充值得钻石界面商品信息
    /// </summary>
    public class PurchaseGood
    {
        /// <summary>
        /// Taken from k2 and used as the key in PurchaseGoodsDic and in the table from
        /// GetPurchaseGoods. It is set to -1 when k2 is missing, so such goods are still stored,
        /// under key -1.
        /// </summary>
        public int Sort; //排序
        public int GameGoodID; //商品id
        /// <summary>
        /// Taken from k4; used as the key for the SDK price query and for ShowPriceDic, PriceDic
        /// and GoodNumDic.
        /// </summary>
        public string AppGoodID; //平台商品ID
        public string Icon; //图标
        public float RechargePrice; //商品真实价格
        public int GemCount; //宝石数量
        /// <summary>
        /// Filled from the ';'-separated k9 string, for example "10;20" gives [10, 20]. Stays null
        /// when k9 is missing, and CreateLuaTable reads its Count, so it must be set before a Lua
        /// table is built.
        /// </summary>
        public List<int> GemBonusFirstTime; //宝石赠送
        public int GemBonusNormal; //宝石赠送
        /// <summary>
        /// Cache for CreateLuaTable; once built it is returned as is, so later field changes are
        /// not seen by Lua.
        /// </summary>
        private LuaTable goodsTable;
        /// <summary>
        /// Backing value holding the backend's k6 text from the config response, kept as the
        /// fallback when the SDK gives no price.
        /// </summary>
        private string showPrice;

        /// <summary>
        /// 商品显示价格
        /// </summary>
        public string ShowPrice
        {
            // Asks the payment SDK for the price of AppGoodID on every read. A non-empty reply
            // other than the literal "null" overwrites showPrice; otherwise the last stored value
            // (backend text or an earlier SDK reply) is returned.
            get
            {
                string spStr = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)STSDKConfigType.PAYMENT_INFO, ";_;_;", AppGoodID));
                if(!string.IsNullOrEmpty(spStr) && !spStr.Equals("null"))
                {
                    showPrice = spStr;
                }
                return showPrice;
            }
            set
            {
                showPrice = value;
            }
        }

        // 新建
        public LuaTable CreateLuaTable()
        {
            // The table is built once per object; OnGetProductInfo creates fresh objects on each
            // reload, which is how new data reaches Lua.
            if (goodsTable == null)
            {
                goodsTable = LuaFramework.UtilGame.CreateLuaTable();

                goodsTable["Sort"] = Sort;
                goodsTable["GameGoodID"] = GameGoodID;
                goodsTable["AppGoodID"] = AppGoodID;
                goodsTable["Icon"] = Icon;
                goodsTable["RechargePrice"] = RechargePrice;
                goodsTable["GemCount"] = GemCount;
                // The count is stored next to the array so Lua code can loop
                // 1..GemBonusFirstTimeCount.
                goodsTable["GemBonusFirstTimeCount"] = GemBonusFirstTime.Count;

                LuaTable GemBonusFirstTimeTable = LuaFramework.UtilGame.CreateLuaTable();
                for (int i = 0; i < GemBonusFirstTime.Count; i++)
                {
                    // Lua arrays are 1-based, so [10, 20] becomes {[1]=10, [2]=20}.
                    GemBonusFirstTimeTable[i + 1] = GemBonusFirstTime[i];
                }
                goodsTable["GemBonusFirstTime"] = GemBonusFirstTimeTable;
                goodsTable["GemBonusNormal"] = GemBonusNormal;
                // Reads the getter once, so the table holds the SDK price if one was available at
                // build time, else the backend text; it is not refreshed afterwards.
                goodsTable["ShowPrice"] = ShowPrice;
            }
            return goodsTable;
        }
    };

    /// <summary>
    /// 月卡永久卡商品信息
    /// </summary>
    public class MonthCardGood
    {
        /// <summary>
        /// Taken from k2 and used as the key in MonthCardGoodsDic; -1 when k2 is missing.
        /// </summary>
        public int Type;                                //type
        public int GameGoodID;                          //商品ID
        public string AppGoodID;                        //平台商品ID
        public float RechargePrice;                     //商品真实价格

        /// <summary>
        /// Taken from k8; also recorded in GoodNumDic as this good's count for the SDK payment
        /// info.
        /// </summary>
        public int Bonus;                               //奖励
        public int Reward;                              //每天的二次返还
        private LuaTable goodsTable;
        private string showPrice;

        /// <summary>
        /// 商品显示价格
        /// </summary>
        public string ShowPrice
        {
            get
            {
                // Same lookup as PurchaseGood.ShowPrice: a usable SDK reply replaces the stored
                // text, otherwise the stored text is returned.
                string spStr = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)STSDKConfigType.PAYMENT_INFO, ";_;_;", AppGoodID));
                if (!string.IsNullOrEmpty(spStr) && !spStr.Equals("null"))
                {
                    showPrice = spStr;
                }
                return showPrice;
            }
            set
            {
                showPrice = value;
            }
        }

        // 新建
        public LuaTable CreateLuaTable()
        {
            // Built once and cached like PurchaseGood's table, with ShowPrice captured at that
            // moment.
            if (goodsTable == null)
            {
                goodsTable = LuaFramework.UtilGame.CreateLuaTable();

                goodsTable["Type"] = Type;
                goodsTable["GameGoodID"] = GameGoodID;
                goodsTable["AppGoodID"] = AppGoodID;
                goodsTable["RechargePrice"] = RechargePrice;
                goodsTable["Bonus"] = Bonus;
                goodsTable["Reward"] = Reward;
                goodsTable["ShowPrice"] = ShowPrice;
            }
            return goodsTable;
        }
    };

    /// <summary>
    /// 升级/成长礼包商品信息
    /// </summary>
    public class GrowUpGood
    {
        /// <summary>
        /// Taken from k2; GrowUpGoodsDic is keyed by GameGoodID, not by this value.
        /// </summary>
        public int Type;                                //type
        public int GameGoodID;                          //商品ID
        public string AppGoodID;                        //平台商品ID
        public float RechargePrice;                     //商品真实价格

        public string TitleImage;                        //标题图片
        /// <summary>
        /// Taken from k9; also recorded in GoodNumDic for this AppGoodID.
        /// </summary>
        public int DiamondCount;                        //奖励的钻石数量
        /// <summary>
        /// Item id to count, parsed from a k10 string such as "1001:5;1002:3". It is null when k10
        /// is missing, and CreateLuaTable reads its Count, so it must be set before building.
        /// </summary>
        public Dictionary<int, int> RewaradDic;         //奖励列表
        private LuaTable goodsTable;
        private string showPrice;

        /// <summary>
        /// 商品显示价格
        /// </summary>
        public string ShowPrice
        {
            get
            {
                string spStr = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)STSDKConfigType.PAYMENT_INFO, ";_;_;", AppGoodID));
                if (!string.IsNullOrEmpty(spStr) && !spStr.Equals("null"))
                {
                    showPrice = spStr;
                }
                return showPrice;
            }
            set
            {
                showPrice = value;
            }
        }

        // 新建
        public LuaTable CreateLuaTable()
        {
            // Cached after the first build, like the other goods types.
            if (goodsTable == null)
            {
                goodsTable = LuaFramework.UtilGame.CreateLuaTable();

                goodsTable["Type"] = Type;
                goodsTable["GameGoodID"] = GameGoodID;
                goodsTable["AppGoodID"] = AppGoodID;
                goodsTable["RechargePrice"] = RechargePrice;
                goodsTable["TitleImage"] = TitleImage;
                goodsTable["DiamondCount"] = DiamondCount;
                goodsTable["RewaradCount"] = RewaradDic.Count;

                LuaTable list = LuaFramework.UtilGame.CreateLuaTable();
                int index = 1;
                // Builds a 1-based list of {ItemId, Count} tables in the dictionary's enumeration
                // order: {1001:5, 1002:3} gives list[1]={ItemId=1001, Count=5} and
                // list[2]={ItemId=1002, Count=3}.
                foreach (int itemID in RewaradDic.Keys)
                {
                    LuaTable tempTable = LuaFramework.UtilGame.CreateLuaTable();
                    // Converting the int key to a string and parsing it back yields the same int
                    // value.
                    tempTable["ItemId"] = int.Parse(itemID.ToString());
                    tempTable["Count"] = RewaradDic[itemID];
                    list[index] = tempTable;
                    ++index;
                }
                goodsTable["RewaradList"] = list;
                goodsTable["ShowPrice"] = ShowPrice;
            }
            return goodsTable;
        }
    };

    /// <summary>
    /// 限时礼包商品信息
    /// </summary>
    public class LimitGood
    {
        /// <summary>
        /// Taken from k2; -1 when missing. LimitGoodsDic is keyed by GameGoodID, so this id is only
        /// carried into the Lua table and log messages.
        /// </summary>
        public int ID;                                  //礼包ID
        public int GameGoodID;                          //商品ID
        public string AppGoodID;                        //平台商品ID
        public float RechargePrice;                     //商品真实价格

        /// <summary>
        /// Item id to count, parsed from k8 in the same "id:count;..." form as GrowUpGood; null
        /// when k8 is missing.
        /// </summary>
        public Dictionary<int, int> RewaradDic;         //奖励列表
        private LuaTable goodsTable;
        private string showPrice;

        /// <summary>
        /// 商品显示价格
        /// </summary>
        public string ShowPrice
        {
            get
            {
                string spStr = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)STSDKConfigType.PAYMENT_INFO, ";_;_;", AppGoodID));
                if (!string.IsNullOrEmpty(spStr) && !spStr.Equals("null"))
                {
                    showPrice = spStr;
                }
                return showPrice;
            }
            set
            {
                showPrice = value;
            }
        }

        // 新建
        public LuaTable CreateLuaTable()
        {
            // Same caching as the other goods: built once, with ShowPrice captured at build time.
            if (goodsTable == null)
            {
                goodsTable = LuaFramework.UtilGame.CreateLuaTable();

                goodsTable["ID"] = ID;
                goodsTable["GameGoodID"] = GameGoodID;
                goodsTable["AppGoodID"] = AppGoodID;
                goodsTable["RechargePrice"] = RechargePrice;

                goodsTable["RewaradCount"] = RewaradDic.Count;

                LuaTable list = LuaFramework.UtilGame.CreateLuaTable();
                int index = 1;
                // 1-based reward list with one {ItemId, Count} table per entry, matching
                // RewaradCount above.
                foreach (int itemID in RewaradDic.Keys)
                {
                    LuaTable tempTable = LuaFramework.UtilGame.CreateLuaTable();
                    tempTable["ItemId"] = int.Parse(itemID.ToString());
                    tempTable["Count"] = RewaradDic[itemID];
                    list[index] = tempTable;
                    ++index;
                }
                goodsTable["RewaradList"] = list;
                goodsTable["ShowPrice"] = ShowPrice;
            }
            return goodsTable;
        }
    };

    /// <summary>
    /// Cached Lua view of PurchaseGoodsDic, reset to null in OnGetProductInfo when a non-empty
    /// purchasegoods array arrives.
    /// </summary>
    private LuaTable PurchaseGoodsTablue;//lua table type

    public LuaTable GetPurchaseGoods()
    {
        // Keys are the Sort values themselves plus a string key "Count": sorts 1, 2 and 3 give
        // t[1], t[2], t[3] and t.Count = 3. Gaps in Sort leave gaps in the table, and a good
        // stored under -1 sits at t[-1].
        if (PurchaseGoodsTablue == null)
        {
            PurchaseGoodsTablue = LuaFramework.UtilGame.CreateLuaTable();
            PurchaseGoodsTablue["Count"] = PurchaseGoodsDic.Count;
            foreach (int sort in PurchaseGoodsDic.Keys)
            {
                PurchaseGoodsTablue[sort] = PurchaseGoodsDic[sort].CreateLuaTable();
            }
        }
        return PurchaseGoodsTablue;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so callers see later reloads and any change they
    /// make affects this manager.
    /// </summary>
    public Dictionary<int, PurchaseGood> GetPurchaseGoodsDic()
    {
        return PurchaseGoodsDic;
    }

    /// <summary>
    /// Cached Lua view of MonthCardGoodsDic, cleared on reload like the others.
    /// </summary>
    private LuaTable MonthCardGoodsTablue;//lua table type

    public LuaTable GetMonthCardGoods()
    {
        if (MonthCardGoodsTablue == null)
        {
            MonthCardGoodsTablue = LuaFramework.UtilGame.CreateLuaTable();
            MonthCardGoodsTablue["Count"] = MonthCardGoodsDic.Count;
            // Unlike the other tables, this one is keyed by position starting at 0, in dictionary
            // enumeration order. Two cards give t[0] and t[1] with t.Count = 2, so Lua code must
            // iterate 0..Count-1.
            int index = 0;
            foreach (int type in MonthCardGoodsDic.Keys)
            {
                MonthCardGoodsTablue[index] = MonthCardGoodsDic[type].CreateLuaTable();
                index++;
            }
        }
        return MonthCardGoodsTablue;
    }

    /// <summary>
    /// Cached Lua view of GrowUpGoodsDic.
    /// </summary>
    private LuaTable GrowUpGoodsTable;//lua table type

    public LuaTable GetGrowUpGoods()
    {
        if (GrowUpGoodsTable == null)
        {
            GrowUpGoodsTable = LuaFramework.UtilGame.CreateLuaTable();
            GrowUpGoodsTable["Count"] = GrowUpGoodsDic.Count;
            // The keys are the dictionary's GameGoodID keys, so entries are found by GameGoodID
            // next to the "Count" entry.
            foreach (int sort in GrowUpGoodsDic.Keys)
            {
                GrowUpGoodsTable[sort] = GrowUpGoodsDic[sort].CreateLuaTable();
            }
        }
        return GrowUpGoodsTable;
    }

    /// <summary>
    /// Cached Lua view of LimitGoodsDic.
    /// </summary>
    private LuaTable LimitGoodsTable;//lua table type

    public LuaTable GetLimitGoods()
    {
        if (LimitGoodsTable == null)
        {
            LimitGoodsTable = LuaFramework.UtilGame.CreateLuaTable();
            LimitGoodsTable["Count"] = LimitGoodsDic.Count;
            // Keyed by the dictionary key, which is the GameGoodID, not LimitGood.ID.
            foreach (int ID in LimitGoodsDic.Keys)
            {
                LimitGoodsTable[ID] = LimitGoodsDic[ID].CreateLuaTable();
            }
        }
        return LimitGoodsTable;
    }

    /// <summary>
    /// 充值界面商品字典,key：sort
    /// </summary>
    private Dictionary<int, PurchaseGood> PurchaseGoodsDic = new Dictionary<int, PurchaseGood>();
    /// <summary>
    /// 月卡永久卡商品字典,key：type
    /// </summary>
    private Dictionary<int, MonthCardGood> MonthCardGoodsDic = new Dictionary<int, MonthCardGood>();
    /// <summary>
    /// 升级/成长礼包商品字典,key：GameGoodID
    /// </summary>
    private Dictionary<int, GrowUpGood> GrowUpGoodsDic = new Dictionary<int, GrowUpGood>();
    /// <summary>
    /// 限时礼包商品字典,key：GameGoodID
    /// </summary>
    private Dictionary<int, LimitGood> LimitGoodsDic = new Dictionary<int, LimitGood>();    

    /// <summary>
    /// 获取充值界面商品信息
    /// </summary>
    /// <param name="_Sort"></param>
    /// <returns></returns>
    public PurchaseGood GetPurchaseGood(int _Sort)
    {
        // A missing key logs an error and returns a new, empty PurchaseGood that is not stored.
        // Its GemBonusFirstTime is null, so CreateLuaTable on it would throw.
        if (!PurchaseGoodsDic.ContainsKey(_Sort))
        {
            CatDebugger.LogError("获取充值界面商品 失败，sort：" + _Sort);
            return new PurchaseGood();
        }
        return PurchaseGoodsDic[_Sort];
    }

    /// <summary>
    /// 获取月卡永久卡商品信息
    /// </summary>
    /// <param name="_Type"></param>
    /// <returns></returns>
    public MonthCardGood GetMonthCardGood(int _Type)
    {
        // Same pattern: an unknown type logs and gets a new, empty, unstored MonthCardGood, so
        // callers never receive null.
        if (!MonthCardGoodsDic.ContainsKey(_Type))
        {
            CatDebugger.LogError("获取月卡/永久卡商品 失败，type:" + _Type);
            return new MonthCardGood();
        }
        return MonthCardGoodsDic[_Type];
    }

    /// <summary>
    /// 获取升级/成长礼包商品信息
    /// </summary>
    /// <param name="_Type"></param>
    /// <returns></returns>
    public GrowUpGood GetgGrowUpGood(int _Type)
    {
        // Looks up by the dictionary key, which is the GameGoodID; unknown keys log and return an
        // empty, unstored GrowUpGood.
        if (!GrowUpGoodsDic.ContainsKey(_Type))
        {
            CatDebugger.LogError("获取升级/成长礼包 失败，type:" + _Type);
            return new GrowUpGood();
        }
        return GrowUpGoodsDic[_Type];
    }

    /// <summary>
    /// 获取限时礼包商品信息
    /// </summary>
    /// <param name="_ID"></param>
    /// <returns></returns>
    public LimitGood GetLimitGood(int _ID)
    {
        // The dictionary key is GameGoodID, so _ID must be a GameGoodID rather than LimitGood.ID.
        // Unknown keys log and return an empty LimitGood.
        if (!LimitGoodsDic.ContainsKey(_ID))
        {
            CatDebugger.LogError("获取限时礼包 失败，ID:" + _ID);
            return new LimitGood();
        }
        return LimitGoodsDic[_ID];
    }

    /// <summary>
    /// 游戏商品ID到第三方平台商品ID的映射表
    /// </summary>
    private Dictionary<int, string> GoodIDDic = new Dictionary<int, string>();

    /// <summary>
    /// 根据游戏商品ID获取第三方平台商品ID
    /// </summary>
    /// <param name="_GameGoodID"></param>
    /// <returns></returns>
    public string GetAppGoodID(int _GameGoodID)
    {
        // GoodIDDic holds the first AppGoodID seen for each GameGoodID across all four categories;
        // an unknown id logs and yields an empty string.
        if (GoodIDDic.ContainsKey(_GameGoodID))
        {
            return GoodIDDic[_GameGoodID];
        }

        CatDebugger.LogError("根据游戏商品ID获取第三方商品ID出错，找不到该游戏商品ID对应的第三方商品ID，请检查传进来的游戏ID是否正确。GameGoodID:" + _GameGoodID);
        return string.Empty;
    }

    /// <summary>
    /// 商品ID到显示价格的映射表
    /// </summary>
    private Dictionary<string, string> ShowPriceDic = new Dictionary<string, string>();

    /// <summary>
    /// 商品ID到价格的映射表，不含货币符号
    /// </summary>
    private Dictionary<string, float> PriceDic = new Dictionary<string, float>();

    /// <summary>
    /// 商品ID到宝石的映射表
    /// </summary>
    private Dictionary<string, int> GoodNumDic = new Dictionary<string, int>();

    /// <summary>
    /// 返回商品信息是否获取完成
    /// </summary>
    public static bool s_ProductConfigInitFinished = false;

    private string mPHPRequestType = "401";

    /// <summary>
    /// 从第三方SDK获取商品信息
    /// </summary>
    /// <param name="_AppGoodID"></param>
    /// <returns></returns>
    public string GetGoodShowPrice(string _AppGoodID)
    {
        // A null or empty id returns an empty string at once, without querying the SDK or logging.
        if(string.IsNullOrEmpty( _AppGoodID))
        {
            return string.Empty;
        }

        // The SDK's answer wins when it is non-empty and not the literal "null"; the backend
        // display text stored in ShowPriceDic is the fallback.
        string spStr = Singleton<ThirdPlatformManager>.Instance.getSDKConfigInfo(StringUtil.StringBuild((int)STSDKConfigType.PAYMENT_INFO, ";_;_;", _AppGoodID));
        if (!string.IsNullOrEmpty(spStr) && !spStr.Equals("null"))
        {
            return spStr;
        }
        if (ShowPriceDic.ContainsKey(_AppGoodID))
        {
            return ShowPriceDic[_AppGoodID];
        }
        else
        {
            CatDebugger.LogError("根据第三方平台商品ID获取商品显示价格出错，找不到该第三方平台商品DI对应的价格显示，请检查传进来的商品ID是否正确，AppGoodID:" + _AppGoodID);

        }
        // Empty string when neither source knows the id.
        return string.Empty;
    }

    /// <summary>
    /// 请求商品配置信息
    /// </summary>
    public void RequestProductConfig()
    {
        // POST form fields: the game and platform ids from ThirdPlatformConfig, plus a client
        // platform value.
        Dictionary<string, string> requestParaDic = new Dictionary<string, string>();
        requestParaDic.Add("gameid", ThirdPlatformConfig.ThirdPlatform_GameID.ToString());
        requestParaDic.Add("platform", ThirdPlatformConfig.ThirdPlatform_PlatformID.ToString());
        // clientPlatform is always sent as "android", whatever platform the client runs on.
        requestParaDic.Add("clientPlatform", "android");

        CatDebugger.Log("请求获取PHP后台商品配置信息");

        // Cleared before the request so code polling the flag waits. OnGetProductInfo sets it true
        // on every exit path, including failures and exceptions.
        s_ProductConfigInitFinished = false;
        // The endpoint is the configured base URL with "/type/401" appended.
        string url = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL + "/type/401";
        // Runs the POST as a coroutine with a 10.0f timeout argument; OnGetProductInfo receives
        // the success flag and the raw response text.
        CoDelegator.Coroutine(Singleton<PHPDataCommMgr>.Instance.RequestDataForWWWPost(url, requestParaDic, 10.0f, OnGetProductInfo));
    }

    /// <summary>
    /// 接收商品配置信息
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="_ProductInfo"></param>
    private void OnGetProductInfo(bool isSuccess, String _ProductInfo)
    {
        // Everything is wrapped in try/catch, so a malformed response (JSON error or bad number)
        // still ends with the init flag set.
        try
        {
            CatDebugger.Log(String.Format("接收到PHP商品信息：，isSuccess：{0}，_ProductInfo：{1}", isSuccess.ToString(), _ProductInfo));

            // On request failure nothing is changed: the previous catalogue data stays, and the
            // flag is set so waiters continue.
            if (!isSuccess)
            {
                CatDebugger.LogError("获取商品信息失败");
                s_ProductConfigInitFinished = true;
                return;
            }

            if (isSuccess)
            {
                // An empty body or the literal "null" is treated as no configuration, and existing
                // data is kept.
                if (String.IsNullOrEmpty(_ProductInfo) || _ProductInfo == "null")
                {
                    CatDebugger.LogError("后台没有配置商品信息！");
                    s_ProductConfigInitFinished = true;
                    return;
                }
            }
            // LitJson parses the whole body; a syntax error throws and is handled by the catch
            // block.
            JsonData productData = JsonMapper.ToObject(_ProductInfo);
            if (productData == null)
            {
                CatDebugger.LogError("后台没有配置商品信息！");
                s_ProductConfigInitFinished = true;
                return;
            }
            //商品错误码
            if (productData.Keys.Contains("status") && productData["status"] != null)
            {
                // The status value is compared by its ToString form.
                string productStatus = productData["status"].ToString();
                // On this status, a localized tip with a quit button is shown, loading is marked
                // finished and GameBase.s_IpIntercept is raised. None of the goods sections are
                // read.
                if (productStatus.Equals("100100"))
                {
                    string strTips = GameMessage.GetLang("RegionmismatchTip");
                    string strQuitGame = GameMessage.GetLang("QuitGame");
                    string strCancle = string.Empty;
                    // The quit delegate is created once and kept in a static field, so repeated
                    // responses reuse the same instance.
                    if (s_OnClickQuitCallback == null)
                    {
                        s_OnClickQuitCallback = delegate()
                        {
                            GameMessage.CloseDownloadConfirmCancelBox();
                            UnityEngine.Application.Quit();
                        };
                    }

                    // The cancel text is empty and no cancel callback is passed; the action
                    // offered closes the box and quits the application.
                    GameMessage.DownloadConfirmCancelBox(strTips, strQuitGame, strCancle, s_OnClickQuitCallback, null, string.Empty);
                    s_ProductConfigInitFinished = true;
                    GameBase.s_IpIntercept = true;
                    return;
                }
            }

            // Set by any missing or malformed field in any section. Goods are still stored, but a
            // single failure blocks the SDK payment update at the end.
            bool parseFailed = false;

            //充值界面商品
            if (productData.Keys.Contains("purchasegoods") && productData["purchasegoods"] != null)
            {
                int purchasegoodscount = productData["purchasegoods"].Count;
                // A section is replaced only when its array is non-empty; an empty array or a
                // missing section leaves the previous goods and cached Lua table untouched.
                if (purchasegoodscount > 0)
                {
                    PurchaseGoodsDic.Clear();
                    // Dropping the cached table forces GetPurchaseGoods to rebuild from the new
                    // objects.
                    PurchaseGoodsTablue = null;
                }

                for (int i = 0; i < purchasegoodscount; i++)
                {
                    JsonData goodData = productData["purchasegoods"][i];
                    PurchaseGood purchasegoodsTemp = new PurchaseGood();

                    // Each field is read independently: a missing key logs, sets parseFailed and
                    // leaves the default value. A present but non-numeric value makes int.Parse
                    // throw into the catch, leaving this section only partly filled.
                    if (goodData != null && goodData.Keys.Contains("k2") && goodData["k2"] != null)
                    {
                        purchasegoodsTemp.Sort = int.Parse(goodData["k2"].ToString());
                    }
                    else
                    {
                        purchasegoodsTemp.Sort = -1;
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！Sort");
                    }

                    if (goodData != null && goodData.Keys.Contains("k3") && goodData["k3"] != null)
                    {
                        // Must be parsed before k4, because the GoodIDDic entry below is keyed by
                        // GameGoodID; if k3 was missing, that key is 0.
                        purchasegoodsTemp.GameGoodID = int.Parse(goodData["k3"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！GameGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k4") && goodData["k4"] != null)
                    {
                        // AppGoodID must be set before the price and count fields, which are keyed
                        // by it. When k4 is missing it stays null, and those later ContainsKey
                        // calls throw ArgumentNullException, ending parsing in the catch.
                        purchasegoodsTemp.AppGoodID = goodData["k4"].ToString();
                        // Only the first mapping per GameGoodID is kept, and GoodIDDic is never
                        // cleared here, so an id already seen in an earlier response keeps its old
                        // AppGoodID.
                        if (!GoodIDDic.ContainsKey(purchasegoodsTemp.GameGoodID))
                        {
                            GoodIDDic.Add(purchasegoodsTemp.GameGoodID, purchasegoodsTemp.AppGoodID);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！AppGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k5") && goodData["k5"] != null)
                    {
                        purchasegoodsTemp.Icon = goodData["k5"].ToString();
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！Icon");
                    }

                    if (goodData != null && goodData.Keys.Contains("k6") && goodData["k6"] != null)
                    {
                        // Uses the setter, storing the backend display text as the fallback for
                        // the SDK lookup.
                        purchasegoodsTemp.ShowPrice = goodData["k6"].ToString();
                        // ShowPriceDic, PriceDic and GoodNumDic, like GoodIDDic, only gain
                        // entries; the first value for an AppGoodID is kept across reloads.
                        if (!ShowPriceDic.ContainsKey(purchasegoodsTemp.AppGoodID))
                        {
                            ShowPriceDic.Add(purchasegoodsTemp.AppGoodID, purchasegoodsTemp.ShowPrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！ShowPrice");
                    }

                    if (goodData != null && goodData.Keys.Contains("k7") && goodData["k7"] != null)
                    {
                        // The numeric price goes to PriceDic, whose keys decide which goods are
                        // sent to the SDK at the end.
                        purchasegoodsTemp.RechargePrice = float.Parse(goodData["k7"].ToString());
                        if (!PriceDic.ContainsKey(purchasegoodsTemp.AppGoodID))
                        {
                            PriceDic.Add(purchasegoodsTemp.AppGoodID, purchasegoodsTemp.RechargePrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！RechargePrice");
                    }

                    if (goodData != null && goodData.Keys.Contains("k8") && goodData["k8"] != null)
                    {
                        // The gem count becomes this good's count in the SDK payment string.
                        purchasegoodsTemp.GemCount = int.Parse(goodData["k8"].ToString());
                        if (!GoodNumDic.ContainsKey(purchasegoodsTemp.AppGoodID))
                        {
                            GoodNumDic.Add(purchasegoodsTemp.AppGoodID, purchasegoodsTemp.GemCount);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！GemCount");
                    }

                    if (goodData != null && goodData.Keys.Contains("k9") && goodData["k9"] != null)
                    {
                        // Semicolon list of ints: "10;20;30" gives [10, 20, 30]. Empty segments
                        // are not skipped here, so "10;" makes int.Parse throw.
                        string GemBonusFirstTimeStr = goodData["k9"].ToString();
                        string[] GemBonusFirstTimeArray = GemBonusFirstTimeStr.Split(';');
                        purchasegoodsTemp.GemBonusFirstTime = new List<int>();
                        for (int j = 0; j < GemBonusFirstTimeArray.Length; j++)
                        {
                            purchasegoodsTemp.GemBonusFirstTime.Add(int.Parse(GemBonusFirstTimeArray[j]));
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！GemBonusFirstTime");
                    }

                    if (goodData != null && goodData.Keys.Contains("k10") && goodData["k10"] != null)
                    {
                        purchasegoodsTemp.GemBonusNormal = int.Parse(goodData["k10"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错！GemBonusNormal");
                    }

                    // A duplicate Sort value keeps the first good and only logs. This does not set
                    // parseFailed, so the SDK update still happens.
                    if (!PurchaseGoodsDic.ContainsKey(purchasegoodsTemp.Sort))
                    {
                        PurchaseGoodsDic.Add(purchasegoodsTemp.Sort, purchasegoodsTemp);
                    }
                    else
                    {
                        CatDebugger.LogError("PHP后台商品配置出错：充值界面商品配置出错,存在重复的 sort:" + purchasegoodsTemp.Sort);
                    }
                }
            }

            //月卡永久卡商品
            if (productData.Keys.Contains("monthcardgoods") && productData["monthcardgoods"] != null)
            {
                int monthcardgoodscount = productData["monthcardgoods"].Count;

                // Replaced only on a non-empty array, as with purchasegoods.
                if (monthcardgoodscount > 0)
                {
                    MonthCardGoodsDic.Clear();
                    MonthCardGoodsTablue = null;
                }

                for (int i = 0; i < monthcardgoodscount; i++)
                {
                    JsonData goodData = productData["monthcardgoods"][i];
                    MonthCardGood monthcardgoodTemp = new MonthCardGood();

                    // Month cards read k2, then k4 onward; k3 is not read in this section, so the
                    // keys are shifted by one compared with purchasegoods.
                    if (goodData != null && goodData.Keys.Contains("k2") && goodData["k2"] != null)
                    {
                        monthcardgoodTemp.Type = int.Parse(goodData["k2"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        monthcardgoodTemp.Type = -1;
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错！Type");
                    }

                    if (goodData != null && goodData.Keys.Contains("k4") && goodData["k4"] != null)
                    {
                        monthcardgoodTemp.GameGoodID = int.Parse(goodData["k4"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错！GameGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k5") && goodData["k5"] != null)
                    {
                        monthcardgoodTemp.AppGoodID = goodData["k5"].ToString();
                        if (!GoodIDDic.ContainsKey(monthcardgoodTemp.GameGoodID))
                        {
                            GoodIDDic.Add(monthcardgoodTemp.GameGoodID, monthcardgoodTemp.AppGoodID);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错！AppGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k6") && goodData["k6"] != null)
                    {
                        // Same setter and first-wins ShowPriceDic entry as for purchase goods.
                        monthcardgoodTemp.ShowPrice = goodData["k6"].ToString();
                        if (!ShowPriceDic.ContainsKey(monthcardgoodTemp.AppGoodID))
                        {
                            ShowPriceDic.Add(monthcardgoodTemp.AppGoodID, monthcardgoodTemp.ShowPrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错！ShowPrice");
                    }

                    if (goodData != null && goodData.Keys.Contains("k7") && goodData["k7"] != null)
                    {
                        monthcardgoodTemp.RechargePrice = float.Parse(goodData["k7"].ToString());
                        if (!PriceDic.ContainsKey(monthcardgoodTemp.AppGoodID))
                        {
                            PriceDic.Add(monthcardgoodTemp.AppGoodID, monthcardgoodTemp.RechargePrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错！RechargePrice");
                    }

                    if (goodData != null && goodData.Keys.Contains("k8") && goodData["k8"] != null)
                    {
                        // For month cards, Bonus is the value that goes into GoodNumDic and then
                        // into the SDK payment string.
                        monthcardgoodTemp.Bonus = int.Parse(goodData["k8"].ToString());
                        if (!GoodNumDic.ContainsKey(monthcardgoodTemp.AppGoodID))
                        {
                            GoodNumDic.Add(monthcardgoodTemp.AppGoodID, monthcardgoodTemp.Bonus);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错！Bonus");
                    }

                    if (goodData != null && goodData.Keys.Contains("k9") && goodData["k9"] != null)
                    {
                        monthcardgoodTemp.Reward = int.Parse(goodData["k9"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错！Reward");
                    }

                    // Keyed by Type; a duplicate keeps the first card and only logs, without
                    // setting parseFailed.
                    if (!MonthCardGoodsDic.ContainsKey(monthcardgoodTemp.Type))
                    {
                        MonthCardGoodsDic.Add(monthcardgoodTemp.Type, monthcardgoodTemp);
                    }
                    else
                    {
                        CatDebugger.LogError("PHP后台商品配置出错：月卡永久卡配置出错,存在重复的 type:" + monthcardgoodTemp.Type);
                    }
                }
            }

            //升级/成长礼包商品
            if (productData.Keys.Contains("growupgoods") && productData["growupgoods"] != null)
            {
                int growupgoodscount = productData["growupgoods"].Count;
                // A non-empty array replaces the previous grow-up goods and drops their cached Lua
                // table.
                if (growupgoodscount > 0)
                {
                    GrowUpGoodsDic.Clear();
                    GrowUpGoodsTable = null;
                }

                for (int i = 0; i < growupgoodscount; i++)
                {
                    JsonData goodData = productData["growupgoods"][i];
                    GrowUpGood growupgoodTemp = new GrowUpGood();

                    // Layout: k2 type, k4 game id, k5 app id, k6 title image, k7 display price, k8
                    // price, k9 diamonds, k10 rewards.
                    if (goodData != null && goodData.Keys.Contains("k2") && goodData["k2"] != null)
                    {
                        growupgoodTemp.Type = int.Parse(goodData["k2"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        growupgoodTemp.Type = -1;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！Type");
                    }

                    if (goodData != null && goodData.Keys.Contains("k4") && goodData["k4"] != null)
                    {
                        growupgoodTemp.GameGoodID = int.Parse(goodData["k4"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！GameGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k5") && goodData["k5"] != null)
                    {
                        growupgoodTemp.AppGoodID = goodData["k5"].ToString();
                        if (!GoodIDDic.ContainsKey(growupgoodTemp.GameGoodID))
                        {
                            GoodIDDic.Add(growupgoodTemp.GameGoodID, growupgoodTemp.AppGoodID);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！AppGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k6") && goodData["k6"] != null)
                    {
                        growupgoodTemp.TitleImage = goodData["k6"].ToString();
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！TitleImage");
                    }

                    if (goodData != null && goodData.Keys.Contains("k7") && goodData["k7"] != null)
                    {
                        // The display price here is k7 and the numeric price k8, one key later
                        // than for month cards, because k6 holds the title image.
                        growupgoodTemp.ShowPrice = goodData["k7"].ToString();
                        if (!ShowPriceDic.ContainsKey(growupgoodTemp.AppGoodID))
                        {
                            ShowPriceDic.Add(growupgoodTemp.AppGoodID, growupgoodTemp.ShowPrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！ShowPrice");
                    }

                    if (goodData != null && goodData.Keys.Contains("k8") && goodData["k8"] != null)
                    {
                        growupgoodTemp.RechargePrice = float.Parse(goodData["k8"].ToString());
                        if (!PriceDic.ContainsKey(growupgoodTemp.AppGoodID))
                        {
                            PriceDic.Add(growupgoodTemp.AppGoodID, growupgoodTemp.RechargePrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！RechargePrice");
                    }

                    if (goodData != null && goodData.Keys.Contains("k9") && goodData["k9"] != null)
                    {
                        // DiamondCount is the value recorded in GoodNumDic for grow-up goods.
                        growupgoodTemp.DiamondCount = int.Parse(goodData["k9"].ToString());
                        if (!GoodNumDic.ContainsKey(growupgoodTemp.AppGoodID))
                        {
                            GoodNumDic.Add(growupgoodTemp.AppGoodID, growupgoodTemp.DiamondCount);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！DiamondCount");
                    }

                    if (goodData != null && goodData.Keys.Contains("k10") && goodData["k10"] != null)
                    {
                        string rewaradListStr = goodData["k10"].ToString();
                        // The reward string "1001:5;1002:3" splits into "1001:5" and "1002:3"; a
                        // trailing ';' produces an empty segment, which is skipped below.
                        string[] rewaradListArray = rewaradListStr.Split(';');
                        growupgoodTemp.RewaradDic = new Dictionary<int, int>();
                        for (int j = 0; j < rewaradListArray.Length; j++)
                        {
                            if (string.IsNullOrEmpty(rewaradListArray[j]))
                            {
                                continue;
                            }
                            // Each entry must be exactly id:count. "1001" or "1001:5:2" is logged
                            // as a structure error, sets parseFailed and is skipped, while
                            // non-numeric parts make int.Parse throw.
                            string[] materialArray = rewaradListArray[j].Split(':');
                            if (materialArray.Length == 2)
                            {
                                int ItemID = int.Parse(materialArray[0]);
                                int Count = int.Parse(materialArray[1]);
                                // A repeated item id keeps the first count, logs the whole string
                                // and sets parseFailed.
                                if (!growupgoodTemp.RewaradDic.ContainsKey(ItemID))
                                {
                                    growupgoodTemp.RewaradDic.Add(ItemID, Count);
                                }
                                else
                                {
                                    parseFailed = true;
                                    CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！礼包列表(有重复的商品ID)：" + rewaradListStr);
                                }
                            }
                            else
                            {
                                parseFailed = true;
                                CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！礼包列表(结构错误)：" + rewaradListStr);
                            }
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！rewaradList");
                    }

                    // Keyed by GameGoodID; a duplicate keeps the first and logs its Type without
                    // setting parseFailed. A good whose k4 was missing is stored under 0.
                    if (!GrowUpGoodsDic.ContainsKey(growupgoodTemp.GameGoodID))
                    {
                        GrowUpGoodsDic.Add(growupgoodTemp.GameGoodID, growupgoodTemp);
                    }
                    else
                    {
                        CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错,存在重复的 type:" + growupgoodTemp.Type);
                    }
                }
            }

            //限时礼包商品
            if (productData.Keys.Contains("limitgoods") && productData["limitgoods"] != null)
            {
                int limitgoodscount = productData["limitgoods"].Count;
                // Same replace-on-non-empty rule as the other sections.
                if (limitgoodscount > 0)
                {
                    LimitGoodsDic.Clear();
                    LimitGoodsTable = null;
                }

                for (int i = 0; i < limitgoodscount; i++)
                {
                    JsonData goodData = productData["limitgoods"][i];
                    LimitGood limitgoodTemp = new LimitGood();

                    // Layout: k2 ID, k4 game id, k5 app id, k6 display price, k7 price, k8
                    // rewards; k3 is not read.
                    if (goodData != null && goodData.Keys.Contains("k2") && goodData["k2"] != null)
                    {
                        limitgoodTemp.ID = int.Parse(goodData["k2"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        limitgoodTemp.ID = -1;
                        CatDebugger.LogError("PHP后台商品配置出错：限时礼包配置出错！ID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k4") && goodData["k4"] != null)
                    {
                        limitgoodTemp.GameGoodID = int.Parse(goodData["k4"].ToString());
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：限时礼包配置出错！GameGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k5") && goodData["k5"] != null)
                    {
                        limitgoodTemp.AppGoodID = goodData["k5"].ToString();
                        if (!GoodIDDic.ContainsKey(limitgoodTemp.GameGoodID))
                        {
                            GoodIDDic.Add(limitgoodTemp.GameGoodID, limitgoodTemp.AppGoodID);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：限时礼包配置出错！AppGoodID");
                    }

                    if (goodData != null && goodData.Keys.Contains("k6") && goodData["k6"] != null)
                    {
                        limitgoodTemp.ShowPrice = goodData["k6"].ToString();
                        if (!ShowPriceDic.ContainsKey(limitgoodTemp.AppGoodID))
                        {
                            ShowPriceDic.Add(limitgoodTemp.AppGoodID, limitgoodTemp.ShowPrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：限时礼包配置出错！ShowPrice");
                    }

                    // Limit goods add no GoodNumDic entry, so unless the same AppGoodID got a
                    // count elsewhere, their count in the SDK string is 0.
                    if (goodData != null && goodData.Keys.Contains("k7") && goodData["k7"] != null)
                    {
                        limitgoodTemp.RechargePrice = float.Parse(goodData["k7"].ToString());
                        if (!PriceDic.ContainsKey(limitgoodTemp.AppGoodID))
                        {
                            PriceDic.Add(limitgoodTemp.AppGoodID, limitgoodTemp.RechargePrice);
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：限时礼包配置出错！RechargePrice");
                    }

                    // Parsed like the grow-up reward list, with empty segments skipped and each
                    // entry checked for the id:count structure.
                    if (goodData != null && goodData.Keys.Contains("k8") && goodData["k8"] != null)
                    {
                        string rewaradListStr = goodData["k8"].ToString();
                        string[] rewaradListArray = rewaradListStr.Split(';');
                        limitgoodTemp.RewaradDic = new Dictionary<int, int>();
                        for (int j = 0; j < rewaradListArray.Length; j++)
                        {
                            if (string.IsNullOrEmpty(rewaradListArray[j]))
                            {
                                continue;
                            }
                            string[] materialArray = rewaradListArray[j].Split(':');
                            if (materialArray.Length == 2)
                            {
                                int ItemID = int.Parse(materialArray[0]);
                                int Count = int.Parse(materialArray[1]);
                                if (!limitgoodTemp.RewaradDic.ContainsKey(ItemID))
                                {
                                    limitgoodTemp.RewaradDic.Add(ItemID, Count);
                                }
                                else
                                {
                                    parseFailed = true;
                                    CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！礼包列表(有重复的商品ID)：" + rewaradListStr);
                                }
                            }
                            else
                            {
                                parseFailed = true;
                                CatDebugger.LogError("PHP后台商品配置出错：升级成长礼包配置出错！礼包列表(结构错误)：" + rewaradListStr);
                            }
                        }
                    }
                    else
                    {
                        parseFailed = true;
                        CatDebugger.LogError("PHP后台商品配置出错：限时礼包配置出错！rewaradList");
                    }

                    // Keyed by GameGoodID; a duplicate keeps the first and only logs.
                    if (!LimitGoodsDic.ContainsKey(limitgoodTemp.GameGoodID))
                    {
                        LimitGoodsDic.Add(limitgoodTemp.GameGoodID, limitgoodTemp);
                    }
                    else
                    {
                        CatDebugger.LogError("PHP后台商品配置出错：限时礼包配置出错,存在重复的 ID:" + limitgoodTemp.ID);
                    }
                }
            }

            // Only a parse with no failures in any section pushes payment info to the SDK; the
            // dictionaries are updated either way.
            if (!parseFailed)
            {
                string productKey = string.Empty;
                // Iterates PriceDic, which also keeps entries from earlier responses, and builds
                // "appId:price:count" entries joined by ';'. With prices {"a": 6, "b": 0.99} and
                // counts {"a": 60}, the string is "a:6:60;b:0.99:0", in dictionary order.
                foreach (string appGoodID in PriceDic.Keys)
                {
                    // The separator goes before every entry but the first, so there is no leading
                    // or trailing ';'.
                    if (productKey.Length > 0)
                    {
                        productKey += ";";
                    }
                    // Goods without a count entry are sent with 0.
                    int count = 0;
                    if (GoodNumDic.ContainsKey(appGoodID))
                    {
                        count = GoodNumDic[appGoodID];
                    }
                    productKey += appGoodID + ":" + PriceDic[appGoodID] + ":" + count;
                }

                // Hands the whole string to the SDK under SET_PAYMENT_INFO, in the same
                // StringBuild form used for the PAYMENT_INFO price queries.
                Singleton<ThirdPlatformManager>.Instance.getSDKConfig(StringUtil.StringBuild((int)STSDKConfigType.SET_PAYMENT_INFO, ";_;_;", productKey));
            }

            // Reached after any completed parse, clean or not, so waiters continue.
            s_ProductConfigInitFinished = true;
        }
        catch(Exception e)
        {
            // Any exception leaves already-cleared sections partly filled, skips the SDK update
            // and still marks loading finished.
            CatDebugger.LogError(e);
            CatDebugger.LogError("处理商品信息出错: " + e.Message);
            s_ProductConfigInitFinished = true;
        }
    }

    /// <summary>
    /// Created on first use in OnGetProductInfo and then kept; it closes the download box and quits
    /// the application.
    /// </summary>
    private static System.Action s_OnClickQuitCallback = null;
}
