/*
 * Drives one experience-book slot of HeroAttributeWin: it shows the owned count, grays the icon
 * and offers a buy button when none are left, and turns a press into book use. Init must run
 * before any press, because it sets the book data, the parent window and the message handlers that
 * UnInit removes. While the slot is held, Update grows the number of books in use, and
 * RefreshEXPBook shows the remaining count and moves the parent's level bar. OnPointerUp or
 * OnDisable then sends one upgrade request. The parent's isHaveExpBookOnClick flag stops a second
 * slot from starting during a hold.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 英雄经验书长摁脚本
/// </summary>
public class ExpBookLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    //次数显示
    UnityEngine.UI.Text Txt_Num;
    //当前显示的经验书id
    int expBookID = -1;
    /// <summary>
    /// Table row for expBookID, supplying Exp per book, BuyLevel and CostDiamond.
    /// </summary>
    RefExpBook expBookData;
    HeroAttributeWin Parents;
    UnityEngine.UI.Button Btn_Add;
    ImageEffect IE_icon;

    /// <summary>
    /// EXPBookNum is still 0 before Init, so the count starts hidden. effect is the icon object:
    /// the long-press effect plays on it, and UnInit hides its effect children.
    /// </summary>
    void Awake() {    
        Txt_Num = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Txt_Num");
        Txt_Num.text = EXPBookNum.ToString();
        Txt_Num.gameObject.SetActive(EXPBookNum != 0 ? true : false);
        //长摁特效
        effect = gameObject.transform.Find("Img_ItemIcon").gameObject;
        //预加载音频
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UI_ExperienceBook_1", 1);
        Btn_Add = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Btn_Add");
    }

    /// <summary>
    /// The Add button shows only when no books are owned and team level has reached BuyLevel.
    /// Listeners are cleared first, so repeated Init calls leave one handler.
    /// </summary>
    public void Init(int _id, HeroAttributeWin _parents)
    {
        expBookID = _id;
        expBookData = RefExpBook.GetRefData(_id);
        EXPBookNum = Singleton<ItemManager>.Instance.GetItemNum(_id);
        Parents = _parents;
        if (Txt_Num != null)
        {
            Txt_Num.text = EXPBookNum.ToString();
            Txt_Num.gameObject.SetActive(EXPBookNum != 0 ? true : false);
        }
        MsgSender.RegisterMsg(SendType.HeroExpChange, OnHeroExpChange);
        MsgSender.RegisterMsg(SendType.BuyExpBookSuccess, OnBuyExpBookSuccess);
        Btn_Add = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Btn_Add");
        Btn_Add.gameObject.SetActive(EXPBookNum == 0 && expBookData.BuyLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        Btn_Add.onClick.RemoveAllListeners();
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);
        IE_icon = UGUITool.AddMissingComponent<ImageEffect>(transform.Find("Img_ItemIcon").gameObject);
    }

    public void Open() {
        if (EXPBookNum == 0)
        {
            IE_icon.BeginGray();
        }
        else
        {
            IE_icon.EndGray();
        }
    }

    /// <summary>
    /// Hides icon children named E_UI_ExperienceBook_1 and unregisters the two handlers registered
    /// in Init.
    /// </summary>
    public void UnInit()
    {
        //关掉特效
        if (effect != null)
        {
            for (int i = 0; i < effect.transform.childCount; i++)
            {
                if (effect.transform.GetChild(i).name == "E_UI_ExperienceBook_1")
                {
                    effect.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        MsgSender.UnregisterMsg(SendType.HeroExpChange, OnHeroExpChange);
        MsgSender.UnregisterMsg(SendType.BuyExpBookSuccess, OnBuyExpBookSuccess);
        Btn_Add.onClick.RemoveAllListeners();
    }
    
    /// <summary>
    /// Any hero experience change recounts the books and reapplies the count, Add-button and gray
    /// rules.
    /// </summary>
    void OnHeroExpChange(params object[] _objs)
    {
        EXPBookNum = Singleton<ItemManager>.Instance.GetItemNum(expBookID);
        Txt_Num.text = EXPBookNum.ToString();
        Txt_Num.gameObject.SetActive(EXPBookNum != 0 ? true : false);
        Btn_Add.gameObject.SetActive(EXPBookNum == 0 && expBookData.BuyLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        if (EXPBookNum == 0)
        {
            IE_icon.BeginGray();
        }
        else
        {
            IE_icon.EndGray();
        }
    }

    /// <summary>
    /// Only a purchase whose first argument equals this slot's id updates it.
    /// </summary>
    void OnBuyExpBookSuccess(params object[] _objs)
    {
        if (_objs.Length >= 1)
        {
            if ((int)_objs[0] == expBookID)
            {
                EXPBookNum = Singleton<ItemManager>.Instance.GetItemNum(expBookID);
                Txt_Num.text = EXPBookNum.ToString();
                if (EXPBookNum == 0)
                {
                    IE_icon.BeginGray();
                    Btn_Add.gameObject.SetActive(true && expBookData.BuyLevel <= Singleton<CharacterMgr>.Instance.TeamLevel.Value);
                    Txt_Num.gameObject.SetActive(false);
                }
                else
                {
                    IE_icon.EndGray();
                    Btn_Add.gameObject.SetActive(false);
                    Txt_Num.gameObject.SetActive(true);
                }
            }
        }
    }

    /////////////////////////////
    //长摁扩展功能
    /// <summary>
    /// 长摁特效的控制gameobject，也是触发点击方法的gameobject
    /// </summary>
    GameObject effect;
    /// <summary>
    /// 点击触发
    /// </summary>
    bool isPressing = false;
    /// <summary>
    /// 经验书使用速度
    /// </summary>
    float effectSpeed = 0.5f;
    /// <summary>
    /// 记录按下的时间
    /// </summary>
    float pressTime = 0f;

    /// <summary>
    /// 经验书使用数
    /// </summary>
    int EXPBookUseNum = 0;
    /// <summary>
    /// 经验书数量
    /// </summary>
    int EXPBookNum;               
    /// <summary>
    /// 禁止长摁副作用
    /// </summary>
    bool isStopUse = false;
    /// <summary>
    /// 长摁特效间隔
    /// </summary>
    float effectinterval = 0;

    /// <summary>
    /// Books already applied to the level bar in the current press. RefreshEXPBook animates only
    /// the gap between this and EXPBookUseNum. It is reset with the other press state when not
    /// pressing.
    /// </summary>
    int oldEXPBookUseNum = 0;

    /// <summary>
    /// While pressed, pressTime and effectinterval grow, and each time effectinterval passes
    /// effectSpeed the effect replays. The stages shorten that gap from 0.4 to 0.2 seconds. When
    /// not pressed, all press state resets and effectSpeed returns to 1. isStopUse freezes the
    /// count after the limit or stock is hit, until release. Under 0.3 seconds only one book is
    /// set; a tap is finished in OnPointerUp.
    /// </summary>
    void Update()
    {
        if (isPressing)
        {
            pressTime += Time.deltaTime;
            effectinterval += Time.deltaTime;
            if (effectinterval > effectSpeed)
            {
                effectinterval -= effectSpeed;
                Singleton<SFXPlay>.Instance.PlayUIEffect(effect, "E_UI_ExperienceBook_1", 1f, true, Parents.winInfo.windowType, 0);
            }
        }
        else
        {
            effectSpeed = 1;
            effectinterval = 0;
            EXPBookUseNum = 0;
            pressTime = 0;
            oldEXPBookUseNum = 0;
        }
        if (isStopUse)
        {
            return;
        }
        if (pressTime < 0.3f && pressTime != 0)
        {
            EXPBookUseNum = 1;
            if (GetUseExpBookLimitNum() < 1)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 0.3f && pressTime < 2.0f)
        {
            // The count grows from 1 at 10 per second, so at 1.0 s it is 1 + 7 = 8. Later stages
            // continue at 50 per second from 18, 100 from 68 and 200 from 168, with no jump at a
            // boundary. Each count is capped by owned books and GetUseExpBookLimitNum.
            effectSpeed = 0.4f;
            EXPBookUseNum = Mathf.Min(EXPBookNum, 1 + (int)((pressTime - 0.3f) * 10), GetUseExpBookLimitNum());
            RefreshEXPBook(0.1f);
            // The limit is compared with the uncapped count, so the tip appears as soon as the
            // schedule would pass it.
            if (GetUseExpBookLimitNum() < 1 + (int)((pressTime - 0.3f) * 10))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 2.0f && pressTime < 3.0f)
        {
            effectSpeed = 0.3f;
            EXPBookUseNum = Mathf.Min(EXPBookNum, 18 + (int)((pressTime - 2.0f) * 50), GetUseExpBookLimitNum());
            RefreshEXPBook(0.02f);
            if (GetUseExpBookLimitNum() < 18 + (int)((pressTime - 2.0f) * 50))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 3.0f && pressTime < 4.0f)
        {
            effectSpeed = 0.2f;
            EXPBookUseNum = Mathf.Min(EXPBookNum, 68 + (int)((pressTime - 3.0f) * 100), GetUseExpBookLimitNum());
            RefreshEXPBook(0.01f);
            if (GetUseExpBookLimitNum() < 68 + (int)((pressTime - 3.0f) * 100))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
                isStopUse = true;
                return;
            }
        }
        else if (pressTime > 4.0f)
        {
            EXPBookUseNum = Mathf.Min(EXPBookNum, 168 + (int)((pressTime - 4.0f) * 200), GetUseExpBookLimitNum());
            RefreshEXPBook(0.005f);
            if (GetUseExpBookLimitNum() < 168 + (int)((pressTime - 4.0f) * 200))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
                isStopUse = true;
                return;
            }
        }
    }

    /// <summary>
    /// 每帧都会更新界面由于需要动态持续显示，
    /// 防止长摁过程中使用超出英雄等级经验值而造成的油表与实际值不符
    /// </summary>
    /// <param name="_refreshTime"></param>
    void RefreshEXPBook(float _refreshTime)
    {
        if (oldEXPBookUseNum != EXPBookUseNum)
        {
            Txt_Num.text = (EXPBookNum - EXPBookUseNum).ToString();
            Txt_Num.gameObject.SetActive((EXPBookNum - EXPBookUseNum) == 0 ? false : true);
            // If the books in use would exceed the experience the hero may still gain, the count
            // is clamped and the bar moves only by what is left after the applied books. Otherwise
            // it moves by the new books: at 100 exp each, with 3 applied and 5 in use, it adds 200
            // starting from hero exp + 300.
            if (expBookData.Exp * EXPBookUseNum > this.GetHeroLevelLimitExp())
            {
                EXPBookUseNum = GetUseExpBookLimitNum();
                Parents.RefreshPgb_Shards_levelup(GetHeroLevelLimitExp() - oldEXPBookUseNum * expBookData.Exp, HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetCurrentHero()).exp + oldEXPBookUseNum * expBookData.Exp, _refreshTime);
            }
            else
            {
                Parents.RefreshPgb_Shards_levelup(expBookData.Exp * (EXPBookUseNum - oldEXPBookUseNum), HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetCurrentHero()).exp + expBookData.Exp * oldEXPBookUseNum, _refreshTime);
            }
            // Running out of books stops the count; the tip appears only for a hold, not a tap.
            if (EXPBookNum - EXPBookUseNum <= 0)
            {
                if (pressTime > 0.3f)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("ExpbookLack"), 200, 1);
                }
                isStopUse = true;
                return;
            }
            oldEXPBookUseNum = EXPBookUseNum;
        }
    }

    /// <summary>
    /// Books needed to reach the limit, rounded up: 249 exp at 100 per book gives 3. A limit of -1
    /// gives 0, which the callers treat as level max.
    /// </summary>
    int GetUseExpBookLimitNum()
    {
        int res = 0;
        res = Mathf.CeilToInt(this.GetHeroLevelLimitExp() / (float)this.expBookData.Exp);
        return res;
    }

    /// <summary>
    /// 获取英雄升到当前等级还需要的经验值
    /// </summary>
    /// <returns></returns>
    int GetHeroLevelLimitExp()
    {
        // Sums ActorExp from the current hero level up to and including the cap set by team level,
        // minus current exp and 1. For example, level 10 with 50 exp, cap 11, and ActorExp of 100
        // and 200 gives 300 − 50 − 1 = 249. Without a hero id above 0 it returns -1.
        var _boheroInfoStruct = HeroModule.BizHero.GetBoHeroData(HeroModule.BizHero.GetCurrentHero());
        if (_boheroInfoStruct.id > 0)
        {
            int curHeroLevel = _boheroInfoStruct.level;
            int userLevelLimit = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).heroLv;
            int heroExpLimit = -_boheroInfoStruct.exp;
            for (int i = curHeroLevel; i <= userLevelLimit; i++)
            {
                heroExpLimit += RefExp.GetRefData(i).ActorExp;
            }
            return heroExpLimit - 1;
        }
        return -1;
    }
    /// <summary>
    /// Repeats the release handling when the slot is disabled, so a tap or hold still sends its
    /// request; here the count is also capped by the limit.
    /// </summary>
    void OnDisable()
    {
        if (pressTime < 0.3f && pressTime != 0)
        {
            if (GetUseExpBookLimitNum() >= 1 && EXPBookNum > 0)
            {
                EXPBookUseNum = 1;
                RefreshEXPBook(0.3f);
                Singleton<SFXPlay>.Instance.PlayUIEffect(effect, "E_UI_ExperienceBook_1", 1f, true, Parents.winInfo.windowType, 0);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
            }
        }
        if (EXPBookUseNum != 0)
        {
            Parents.SetFightingAttributes();
            EXPBookUseNum = Mathf.Min(EXPBookNum, EXPBookUseNum, GetUseExpBookLimitNum());
            HeroModule.BizHero.HeroUpgradeLevel(HeroModule.BizHero.GetCurrentHero(), expBookID, Mathf.Min(EXPBookNum, EXPBookUseNum));
        }
        if (isPressing)
        {
            Parents.isHaveExpBookOnClick = false;
        }
        isStopUse = false;
        isPressing = false;
        if (Parents != null)
        {
            Parents.HideLvSliderMoveEffect();
        }
    }

    /// <summary>
    /// The interaction is reported even when the press is ignored. A press is ignored while another
    /// slot is held or HeroAttributeWin.isInquiringExpBook is set. With no books it becomes a
    /// purchase: it needs BuyLevel, a diamond shortage opens the item-lack flow, and otherwise
    /// ExpBookId is set before the purchase window opens. With no room to level, the max tip shows;
    /// otherwise the hold starts.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        //SDK上报游戏内交互数据
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        if (Parents.isHaveExpBookOnClick)
        {
            return;
        }
        if (HeroAttributeWin.isInquiringExpBook)
        {
            return;
        }
        if (EXPBookNum <= 0)
        {
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < expBookData.BuyLevel)
            {
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuyBookTips"), expBookData.BuyLevel), 200, 1);
            }
            else if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < expBookData.CostDiamond)
            {
                Singleton<ItemManager>.Instance.ProcessItemLack(1);
            }
            else
            {
                HeroAttributeExpbookPurchaseWin.ExpBookId = expBookID;
                Singleton<UIWindowController>.Instance.OpenWindow("HeroAttributeExpbookPurchaseWin", null, null);
                FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_generic", default(Vector3));
            }
            return;
        }
        else
        {
            if (GetUseExpBookLimitNum() < 1)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
                return;
            }
            isStopUse = false;
            isPressing = true;
            Parents.isHaveExpBookOnClick = true;
        }
    }
    /// <summary>
    /// A tap under 0.3 s uses one book if stock and room allow. Any nonzero count is sent in one
    /// HeroUpgradeLevel call, capped by owned books. The parent flag is released only if this slot
    /// took it, and the next Update zeroes the count.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (pressTime < 0.3f && pressTime != 0)
        {
            if (GetUseExpBookLimitNum() >= 1 && EXPBookNum > 0)
            {
                EXPBookUseNum = 1;
                RefreshEXPBook(0.3f);
                Singleton<SFXPlay>.Instance.PlayUIEffect(effect, "E_UI_ExperienceBook_1", 1f, true, Parents.winInfo.windowType, 0);
            }
            else
            {
                GameMessage.TipsMessage(GameMessage.GetLang("HeroLevelMax"), 200, 1);
            }
        }
        
        if (EXPBookUseNum != 0)
        {
            Parents.SetFightingAttributes();

            HeroModule.BizHero.HeroUpgradeLevel(HeroModule.BizHero.GetCurrentHero(), expBookID, Mathf.Min(EXPBookNum, EXPBookUseNum));
            EXPBookUseNum = Mathf.Min(EXPBookNum, EXPBookUseNum);
        }
        if (isPressing)
        {
            Parents.isHaveExpBookOnClick = false;
        }
        isStopUse = false;
        isPressing = false;
        Parents.HideLvSliderMoveEffect();
    }

    #region 请求购买经验书
    /// <summary>
    /// The same purchase rules as a press on an empty slot, applied only when no books are in use.
    /// </summary>
    void Btn_Add_OnClick()
    {
        if (EXPBookUseNum == 0)
        {
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < expBookData.BuyLevel)
            {
                GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BuyBookTips"), expBookData.BuyLevel), 200, 1);
            }
            else if (Singleton<CurrencyMgr>.Instance.DiamondCount.Value < expBookData.CostDiamond)
            {
                //钻石不够的时候，弹出快速获得钻石界面                                    
                Singleton<ItemManager>.Instance.ProcessItemLack(1);
            }
            else
            {
                HeroAttributeExpbookPurchaseWin.ExpBookId = expBookID;
                Singleton<UIWindowController>.Instance.OpenWindow("HeroAttributeExpbookPurchaseWin", null, null);
            }
        }
    }
    #endregion
}
