/*
 * Static hub that gameplay and UI code call to show player-facing messages. It resolves localized
 * text from the language table and opens named windows through UIWindowController. It hands
 * content to those windows through static events (tips, kill notices, combat power), through
 * ConfirmCancelWinProxy, or through Biz objects passed to OpenWindow. Tip and kill messages open
 * their window and then raise the event. The press tooltips share PressMousePosition, captured
 * when they open. A star-rating builder turns a rating type and a ';'-separated value into a
 * localized condition sentence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LuaInterface;

public static class GameMessage
{
    /// <summary>
    /// 飘字
    /// </summary>
    /// <param name="_content">内容</param>
    public delegate void TipsHandler(string _content);
    /// <summary>
    /// Raised by TipsMessage with the tip text; it stays null with no subscriber, which TipsMessage
    /// checks before invoking.
    /// </summary>
    public static event TipsHandler GeneralTipEvent;

    /// <summary>
    /// 杀死玩家提示信息
    /// </summary>
    public delegate void KillTipsHandler(bool _name1Red, string _name1, string _name2);
    /// <summary>
    /// Raised by KillTipsMessage after its window is opened; _name1Red and both names are passed
    /// through unchanged.
    /// </summary>
    public static event KillTipsHandler GeneralKillTipEvent;

    /// <summary>
    /// Arguments are combat power before and after the change, whether to play the effect, and a
    /// position, which is Vector3.zero from the overload without one.
    /// </summary>
    public delegate void CombatPowerHandler(int _before, int _after, bool _isShowEffect, UnityEngine.Vector3 _pos);
    /// <summary>
    /// Raised by both CombatPowerChangeNotify overloads, either at once or from the window-open
    /// callback.
    /// </summary>
    public static event CombatPowerHandler CombatPowerChangeEvent;
    /// <summary>
    /// 通用语言表查询接口
    /// </summary>
    public static string GetLang(string key)
    {
        // A null or empty key returns empty without a table lookup or error log.
        if (!string.IsNullOrEmpty(key))
        {
            RefLanguage refLanguage = RefLanguage.GetLanguage(key);
            // A missing row and a row with null or empty content are handled alike: logged as an
            // error and returned as empty, so this overload never returns null.
            if (refLanguage == null || refLanguage.Content == null || refLanguage.Content == string.Empty)
            {
                CatDebugger.LogError("语言表不存在这个key:" + key);
                return string.Empty;
            }
            else
            {
                return refLanguage.Content;
            }
        }
        else
        {
            return string.Empty;
        }

    }

    /// <summary>
    /// 格式化字符串
    /// </summary>
    public static string GetLang(string key, params object[] objs)
    {
        // This overload has no empty-key check; the key goes straight to the lookup.
        RefLanguage refLanguage = RefLanguage.GetLanguage(key);
        if (refLanguage == null || refLanguage.Content == null || refLanguage.Content == string.Empty)
        {
            CatDebugger.LogError("语言表不存在这个key:" + key);
            return string.Empty;
        }
        string _result = string.Empty;
        try
        {
            // Example: content "{0}/{1}" with objs 3 and 5 gives "3/5".
            _result = string.Format(refLanguage.Content, objs);
        }
        catch (Exception e)
        {
            // A FormatException, such as a {1} placeholder with only one argument, is logged at
            // normal level and the raw unformatted content is returned instead.
            CatDebugger.Log("语言表格式错误："+e);
            _result = refLanguage.Content;
        }
      
        return _result;
    }
    /// <summary>
    /// 装备提示
    /// </summary>
    /// <param name="_item_stack">掉落物品</param>
    /// <param name="_startPos">起始位置</param>
    /// <param name="_camera">世界坐标所在摄像机</param>
    public static void ItemDropMessage(ItemStack _item_stack, UnityEngine.Vector3 _startPos, UnityEngine.Camera _camera = null)
    {
        // Converts the world position into UGUI space with the given camera; the null default is
        // passed through to the converter.
        Vector3 _startPosUGUI = UI3DWidgetManager.WorldToUgui(_startPos, _camera);

        // TipMgr supplies the control for this stack, and on each call it is reparented onto the
        // tips canvas and activated.
        ItemDropTipController _control = TipMgr.RequireItemDropTipControl(_item_stack);
        _control.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform);
        _control.gameObject.SetActive(true);
        _control.transform.position = _startPosUGUI;
        // World position is set first, then local z is zeroed so the tip lies on the canvas plane
        // whatever depth the conversion produced.
        _control.transform.localPosition = new Vector3(_control.transform.localPosition.x, _control.transform.localPosition.y, 0);
    }
    public static void TipsMessage(string _content, float _offset = 200f, float _duration = 1f)
    {
        // The window is opened on every call, even when no handler is subscribed to receive the
        // text.
        CatDebugger.Log(string.Format("<color=yellow>TipsMessage :</color>{0}", _content));
        Singleton<UIWindowController>.Instance.OpenWindowSync("TipsMessageWin", null);

        if (GeneralTipEvent != null)
        {
            GeneralTipEvent.Invoke(_content);
        }
    }

    /// <summary>
    /// 击杀消息
    /// </summary>
    public static void KillTipsMessage(bool _name1Red, string _name1, string _name2) 
    {
        // Opened synchronously like TipsMessage; the names reach the window only through
        // GeneralKillTipEvent.
        Singleton<UIWindowController>.Instance.OpenWindowSync("KillTipsMessageWin", null);

        if (GeneralKillTipEvent != null) {
            GeneralKillTipEvent.Invoke(_name1Red, _name1, _name2);
        }
    }

    /// <summary>
    /// 提示消息
    /// </summary>
    /// <param name="_content">内容</param>
    /// <param name="_startPos">起始位置</param>
    /// <param name="_camera">世界坐标所在摄像机</param>
    public static void NotifyMessage(string _content, Vector3 _startPos, int _styleIndex = 1, UnityEngine.Camera _camera = null)
    {
        // Placed like ItemDropMessage: world-to-UGUI conversion, reparenting to the tips canvas,
        // activation and zeroed local z. _styleIndex defaults to 1 and is passed to TipMgr.
        Vector3 _startPosUGUI = UI3DWidgetManager.WorldToUgui(_startPos, _camera);

        NotifyControl _control = TipMgr.RequireNotifyControl(_content, _styleIndex);
        _control.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform);
        _control.gameObject.SetActive(true);
        _control.transform.position = _startPosUGUI;
        _control.transform.localPosition = new Vector3(_control.transform.localPosition.x, _control.transform.localPosition.y, 0);
    }

    /// <summary>
    /// A null or empty title is replaced by the ConfirmTitle entry, read directly from RefLanguage
    /// rather than through GetLang.
    /// </summary>
    public static void ConfirmCancelBox(string _content, string _cancel, string _ensure, System.Action _cancelEvent, System.Action _ensureEvent, string title = "", bool isPurchase = false)
    {
        if(string.IsNullOrEmpty(title))
        {
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        }
        // The window is opened before the proxy receives the content, button labels, callbacks,
        // title and purchase flag.
        Singleton<UIWindowController>.Instance.OpenWindow("ConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.ShowMessageBox(_content, _cancel, _ensure, _cancelEvent, _ensureEvent, title, isPurchase);
    }
    /// <summary>
    /// 消耗确认提示
    /// </summary>
    /// <param name="_content">内容</param>
    /// <param name="_cancelCallBack">取消回调</param>
    /// <param name="_ensureCallBack">确定回调</param>
    /// <param name="_costId">消耗Id</param>
    /// <param name="_costNum">消耗数量</param>
    public static void CostConfirmCancelBox(string _content, System.Action _cancelCallBack, System.Action _ensureCallBack, List<int> _costId, List<int> _costNum)
    {
        // Uses its own CostConfirmCancelWin with no title; _costId and _costNum go to the proxy as
        // parallel lists.
        Singleton<UIWindowController>.Instance.OpenWindow("CostConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.ShowCostMessageBox(_content, _cancelCallBack, _ensureCallBack, _costId, _costNum);
    }
    /// <summary>
    /// Overload for Lua callers. It wraps each LuaFunction in a System.Action that calls it only
    /// when it is non-null, so a null LuaFunction becomes a no-op action rather than a null
    /// callback.
    /// </summary>
    public static void ConfirmCancelBox(string _content, string _cancel, string _ensure, LuaFunction _cancelEvent, LuaFunction _ensureEvent, string title = "", bool isPurchase = false)
    {
        System.Action __cancelEvent = ()=>
        {
            if (_cancelEvent != null)
            {
                _cancelEvent.Call();
            }
        };

        System.Action __ensureEvent = () =>
        {
            if (_ensureEvent != null)
            {
                _ensureEvent.Call();
            }
        };
        // Same title default as the C# overload.
        if (string.IsNullOrEmpty(title))
        {
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        }
        Singleton<UIWindowController>.Instance.OpenWindow("ConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.ShowMessageBox(_content, _cancel, _ensure, __cancelEvent, __ensureEvent, title, isPurchase);
    }

    /// <summary>
    /// Variant that opens NetConfirmCancelWin and fills it through NetShowMessageBox; it has no
    /// isPurchase flag.
    /// </summary>
    public static void NetConfirmCancelBox(string _content, string _cancel, string _ensure, System.Action _cancelEvent, System.Action _ensureEvent, string title = "")
    {
        if (string.IsNullOrEmpty(title))
        {
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        }
        Singleton<UIWindowController>.Instance.OpenWindow("NetConfirmCancelWin");
        Singleton<ConfirmCancelWinProxy>.Instance.NetShowMessageBox(_content, _cancel, _ensure, _cancelEvent, _ensureEvent, title);
    }

    #region 资源弹窗
    /// <summary>
    /// 下载确认窗
    /// </summary>
    public static void DownloadConfirmCancelBox(string _content, string _cancel, string _ensure, System.Action _cancelEvent, System.Action _ensureEvent, string title = "")
    {
        if (string.IsNullOrEmpty(title))
        {
            title = RefLanguage.GetLanguage("ConfirmTitle").Content;
        }
        // Opened with OpenWindowFromLoading, unlike the other confirm boxes, which use OpenWindow.
        Singleton<UIWindowController>.Instance.OpenWindowFromLoading("DownloadPromptWin");
        Singleton<ConfirmCancelWinProxy>.Instance.DownloadShowMessageBox(_content, _cancel, _ensure, _cancelEvent, _ensureEvent, title);
    }

    /// <summary>
    /// 关闭下载确认窗口
    /// </summary>
    public static void CloseDownloadConfirmCancelBox()
    {
        // Closes the window opened by DownloadConfirmCancelBox, passing true as every close call
        // in this class does.
        Singleton<UIWindowController>.Instance.CloseWindow("DownloadPromptWin", true);
    }
    #endregion

    /// <summary>
    /// Maps a name validation error to its localized text. An unlisted enum value returns null,
    /// while a listed key missing from the table returns empty through GetLang.
    /// </summary>
    public static string ShowNameError(NameErrorType _errorType) {
        string _result = null;
        switch (_errorType) {
            case NameErrorType.Empty:
                _result = GetLang("NameIsEmpty");
                break;
            case NameErrorType.OverSize:
                _result = GetLang("NameIsTooLong");
                break;
            case NameErrorType.Illegal:
                _result = GetLang("NameContainIllegalCharactor");
                break;
            case NameErrorType.Occupied:
                _result = GetLang("NameBeOccupied");
                break;
        }
        return _result;
    }



    /// <summary>
    /// Same mapping as ShowNameError for password errors, with Inconformity in place of Occupied;
    /// unlisted values return null.
    /// </summary>
    public static string ShowPasswordError(PassWordErrorType _errorType) {
        string _result = null;
        switch (_errorType) {
            case PassWordErrorType.Empty:
                _result = GetLang("PassWordIsEmpty");
                break;
            case PassWordErrorType.OverSize:
                _result = GetLang("PassWordIsTooLong");
                break;
            case PassWordErrorType.Illegal:
                _result = GetLang("PassWordContainIllegalCharactor");
                break;
            case PassWordErrorType.Inconformity:
                _result = GetLang("PassWordInconformity");
                break;
        }
        return _result;
    }

    /// <summary>
    /// Screen-space mouse position captured by OpenPressTips and by the equip, star soul and hero
    /// tooltip openers; each call overwrites the shared value.
    /// </summary>
    public static Vector3 PressMousePosition;


    /// <summary>
    /// Item id for the press tips window, published as a ReactiveProperty. Setting the same id
    /// twice in a row does not notify again, because UniRx skips equal values by default.
    /// </summary>
    public static ReactiveProperty<int> PressItemId = new ReactiveProperty<int>();

    public static void OpenPressTips(int _id) {
        // Position and id are stored before OpenWindow is called, so both are already set when the
        // window opens.
        PressMousePosition = Input.mousePosition;
        PressItemId.Value = _id;
        Singleton<UIWindowController>.Instance.OpenWindow("PressTipsWin");
    }

    public static void ClosePressTips() {
        Singleton<UIWindowController>.Instance.CloseWindow("PressTipsWin", true);       
    }


    public static void OpenEquipToolTip(int _itemId)
    {
        PressMousePosition = Input.mousePosition;
        // Unlike OpenPressTips, the id travels in a Biz object passed to OpenWindow rather than
        // through a static property.
        EquipPressToolTipBiz _biz = new EquipPressToolTipBiz(_itemId);
        Singleton<UIWindowController>.Instance.OpenWindow("EquipPressToolTipWin", _biz);
    }

    public static void CloseEquipToolTip()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("EquipPressToolTipWin", true);
    }


    public static void OpenStarSoulToolTip(int _instanceId)
    {
        PressMousePosition = Input.mousePosition;
        StarSoulPressToolTipBiz _biz = new StarSoulPressToolTipBiz(_instanceId);
        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulPressToolTipWin", _biz);
    }

    public static void CloseStarSoulToolTip()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("StarSoulPressToolTipWin", true);
    }

    public static void OpenHeroToolTip(int _heroId)
    {
        PressMousePosition = Input.mousePosition;
        HeroTooltipBiz _biz = new HeroTooltipBiz(_heroId);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroPressTipsWin", _biz);
    }

    public static void CloseHeroToolTip()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("HeroPressTipsWin", true);
    }

    public static void CurrencyRecoverTips(Good good, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Does not update PressMousePosition; the pointer event data goes into the Biz along with
        // CurrencyMgr and the good.
        ItemRecoverBiz _biz = new ItemRecoverBiz(Singleton<CurrencyMgr>.Instance, good, eventData);
        Singleton<UIWindowController>.Instance.OpenWindow("ItemRecoverTipsWin", _biz);
    }

    public static void CloseCurrencyRecoverTips()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ItemRecoverTipsWin", true);
    }

    public static void CombatPowerChangeNotify(int _before, int _after, Vector3 _pos, bool _isShowEffect = true)
    {
        // If PowerChangeWin is closed, the event is raised from OpenWindow's callback, and only
        // when the callback receives a non-null window. If the window is already open, the event
        // is raised at once. Neither path does anything without a subscriber.
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("PowerChangeWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("PowerChangeWin", null , (_basewin) =>
            {
                if (CombatPowerChangeEvent != null && _basewin != null)
                {
                    CombatPowerChangeEvent.Invoke(_before, _after, _isShowEffect, _pos);
                }
            });
        }
        else
        {
            if (CombatPowerChangeEvent != null)
            {
                CombatPowerChangeEvent.Invoke(_before, _after, _isShowEffect, _pos);
            }
        }
    }

    /// <summary>
    /// Overload without a position; handlers receive Vector3.zero.
    /// </summary>
    public static void CombatPowerChangeNotify(int _before, int _after, bool _isShowEffect = true)
    {
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened("PowerChangeWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("PowerChangeWin", null , (_basewin) =>
            {
                if (CombatPowerChangeEvent != null && _basewin != null)
                {
                    CombatPowerChangeEvent.Invoke(_before, _after, _isShowEffect, Vector3.zero);
                }
            });
        }
        else
        {
            if (CombatPowerChangeEvent != null)
            {
                CombatPowerChangeEvent.Invoke(_before, _after, _isShowEffect, Vector3.zero);
            }
        }
    }

    /// <summary>
    /// _value holds a single number or, for some types, two fields split on ';'. Example:
    /// CollectItem with "1001;5" formats with "5" and the localized name of item row 1001. A parse
    /// failure, missing field or null row throws inside the try and leaves the result empty, as do
    /// unlisted types.
    /// </summary>
    public static string GetConditionString(StageStarRatingType _type, string _value)
    {
        string _result = string.Empty;
        try
        {
            switch (_type)
            {
                case StageStarRatingType.KillAll:
                    _result = GetLang("StageStarRatingTypeKillAll_OutSide");
                    break;
                case StageStarRatingType.DefendTargetHP:
                    // 0 selects the text without a number; any other value is parsed and formatted
                    // into the _OutSide02 text.
                    if (int.Parse(_value) == 0)
                    {
                        _result = GetLang("StageStarRatingTypeDefendTowerHP_OutSide");
                    }
                    else
                    {
                        _result = GetLang("StageStarRatingTypeDefendTowerHP_OutSide02", int.Parse(_value));
                    }
                    break;
                case StageStarRatingType.KillBoss:
                    // The value is an actor row id whose Name is itself a language key, so it is
                    // localized before being formatted in.
                    _result = GetLang("StageStarRatingTypeKillBoss_OutSide", GetLang(RefActor.GetRefData(int.Parse(_value)).Name));
                    break;
                case StageStarRatingType.LimitTime:
                    _result = GetLang("StageStarRatingTypeLimitTime_OutSide", _value);
                    break;
                case StageStarRatingType.PlayerHP:
                    _result = GetLang("StageStarRatingTypePlayerHP_OutSide", _value);
                    break;
                case StageStarRatingType.PlayerSurvive:
                    if (int.Parse(_value) == 0)
                    {
                        _result = GetLang("StageStarRatingTypePlayerSurvive_OutSide01");
                    }
                    else
                    {
                        _result = GetLang("StageStarRatingTypePlayerSurvive_OutSide", _value);
                    }
                    break;
                case StageStarRatingType.SiegeMode:
                    _result = GetLang("StageStarRatingTypeSiegeMode_OutSide");
                    break;
                case StageStarRatingType.UseComboKillBoss:
                    _result = GetLang("StageStarRatingTypeUseComboKillBoss_OutSide");
                    break;
                case StageStarRatingType.CollectItem:
                    string[] _itemValue = _value.Split(';');
                    // Field 0 is the item row id and field 1 the count, passed as a string and not
                    // parsed; the count is the first format argument.
                    _result = GetLang("StageStarRatingTypeCollectItem_OutSide", _itemValue[1], GetLang(RefUniformItem.GetRefdata(int.Parse(_itemValue[0])).Name));
                    break;
                case StageStarRatingType.BreakBox:
                    _result = GetLang("StageStarRatingTypeBreakBox_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.UseSkillKillBoss:
                    string[] _skillValue = _value.Split(';');
                    // Field 0 is the boss actor id and field 1 a skill id whose SkillNameKey is
                    // localized.
                    _result = GetLang("StageStarRatingTypeUseSkillKillBoss_OutSide", GetLang(RefActor.GetRefData(int.Parse(_skillValue[0])).Name), GetLang(RefSkill.GetRefData(int.Parse(_skillValue[1])).SkillNameKey));
                    break;
                case StageStarRatingType.UseHeroKillBoss:
                    _result = GetLang("StageStarRatingTypeUseHeroKillBoss_OutSide", GetLang(RefActor.GetRefData(int.Parse(_value)).Name));
                    break;
                case StageStarRatingType.UseHeroPassDungeon:
                    _result = GetLang("StageStarRatingTypeUseHeroPassDungeon_OutSide", GetLang(RefActor.GetRefData(int.Parse(_value)).Name));
                    break;
                case StageStarRatingType.RescueTargetCount:
                    string[] _lifeValue = _value.Split(';');
                    // Field 0 is the actor id and field 1 the count, which goes in as the first
                    // format argument.
                    _result = GetLang("StageStarRatingTypeRescueTargetCount_OutSide", int.Parse(_lifeValue[1]), GetLang(RefActor.GetRefData(int.Parse(_lifeValue[0])).Name));
                    break;
                case StageStarRatingType.ProtectTargetHP:
                    string[] _hpValue = _value.Split(';');
                    // Field 1 is the HP value, and 0 selects the _OutSide01 text with only the
                    // name. In the nonzero branch, a missing actor row or Name leaves the result
                    // empty instead of throwing.
                    if (int.Parse(_hpValue[1]) == 0)
                    {
                        _result = GetLang("StageStarRatingTypeProtectTargetHP_OutSide01", GetLang(RefActor.GetRefData(int.Parse(_hpValue[0])).Name));
                    }
                    else
                    {
                        RefActor refActor = RefActor.GetRefData(int.Parse(_hpValue[0]));
                        if (refActor != null && refActor.Name != null)
                        {
                            _result = GetLang("StageStarRatingTypeProtectTargetHP_OutSide", GetLang(refActor.Name), int.Parse(_hpValue[1]));
                        }
                    }
                    break;
                case StageStarRatingType.HeroHurtByTrap:
                    _result = GetLang("StageStarRatingTypeHeroHurtByTrap_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.CompleteStage:
                    _result = GetLang("StageStarRatingTypeCompleteStage");
                    break;
                case StageStarRatingType.SaveNPC:
                    _result = GetLang("StageStarRatingTypeSaveNPC_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.GetSceneBuff:
                    _result = GetLang("StageStarRatingTypeGetSceneBuff_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.TowerSurvive:
                    _result = GetLang("StageStarRatingTypeTowerSurvive");
                    break;
                case StageStarRatingType.BossKnockDown:
                    _result = GetLang("StageStarRatingBossKnockDown_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.KnockDownDamage:
                    _result = GetLang("StageStarRatingKnockDownDamage_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.PobatiDamage:
                    _result = GetLang("StageStarRatingPobatiDamage_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.PobatiTime:
                    // 0 selects the plain PobatiTime text; other values go into the _OutSide01
                    // text.
                    if (int.Parse(_value) == 0)
                    {
                        _result = GetLang("StageStarRatingPobatiTime");
                    }
                    else
                    {
                        _result = GetLang("StageStarRatingPobatiTime_OutSide01", int.Parse(_value));
                    }
                    break;
                case StageStarRatingType.PlayerKnockDown:
                    // Here 0 selects the _OutSide01 text, and other values are formatted into the
                    // plain key.
                    if (int.Parse(_value) == 0)
                    {
                        _result = GetLang("StageStarRatingPlayerKnockDown_OutSide01");
                    }
                    else
                    {
                        _result = GetLang("StageStarRatingPlayerKnockDown", int.Parse(_value));
                    }
                    break;
                case StageStarRatingType.RageKill:
                    _result = GetLang("StageStarRatingRageKill_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.RageSkillTime:
                    _result = GetLang("StageStarRatingRageSkillTime_OutSide", int.Parse(_value));
                    break;
                case StageStarRatingType.ZhanliLimit:
                    _result = GetLang("StageStarRatingZhanliLimit", int.Parse(_value));
                    break;
                case StageStarRatingType.SingleZhanli:
                    _result = GetLang("StageStarRatingSingleZhanli", int.Parse(_value));
                    break;
                case StageStarRatingType.Lianji:
                    _result = GetLang("StageStarRatingTypeLianji", int.Parse(_value));
                    break;
                case StageStarRatingType.FastKill:
                    string[] _fastKillValue = _value.Split(';');
                    // Field 0 is parsed as a float and field 1 as an int, so "2.5;3" gives 2.5 and
                    // 3. float.Parse follows the current culture's decimal separator.
                    _result = GetLang("StageStarRatingFastKill", float.Parse(_fastKillValue[0]), int.Parse(_fastKillValue[1]));
                    break;
                case StageStarRatingType.BossDebuff:
                    _result = GetLang("StageStarRatingBossDebuff", int.Parse(_value));
                    break;
                case StageStarRatingType.KnockDownNumber:
                    _result = GetLang("StageStarRatingKnockDownNumber", int.Parse(_value));
                    break;
                case StageStarRatingType.LianjiEvaluate:
                    // The value is not parsed but becomes the suffix of a second language key, so
                    // "S" looks up LianJiEvaluate_S.
                    _result = GetLang("StageStarRatingLianjiEvaluate", GetLang(string.Format("LianJiEvaluate_{0}", _value)));
                    break;
                case StageStarRatingType.HeroGender:
                    string[] _heroGenderValue = _value.Split(';');
                    // Field 0 equal to 1 picks the Males text and 2 the Females text; other codes
                    // leave the result empty.
                    if (int.Parse(_heroGenderValue[0]) == 1)
                    {
                        _result = GetLang("StageStarRatingHeroGenderMales", int.Parse(_heroGenderValue[1]));
                    }
                    else if (int.Parse(_heroGenderValue[0]) == 2)
                    {
                        _result = GetLang("StageStarRatingHeroGenderFemales", int.Parse(_heroGenderValue[1]));
                    }
                    break;
                case StageStarRatingType.HeroProfession:
                    string[] _heroProfessionValue = _value.Split(';');
                    // Field 0 from 1 to 3 picks the matching Profession text; other codes leave
                    // the result empty.
                    if (int.Parse(_heroProfessionValue[0]) == 1)
                    {
                        _result = GetLang("StageStarRatingProfession1", int.Parse(_heroProfessionValue[1]));
                    }
                    else if (int.Parse(_heroProfessionValue[0]) == 2)
                    {
                        _result = GetLang("StageStarRatingProfession2", int.Parse(_heroProfessionValue[1]));
                    }
                    else if (int.Parse(_heroProfessionValue[0]) == 3)
                    {
                        _result = GetLang("StageStarRatingProfession3", int.Parse(_heroProfessionValue[1]));
                    }
                    break;
            }
        }
        catch (Exception e)
        {
            // Only the exception message is logged, not the rating type or the value that failed.
            CatDebugger.LogError(string.Format("获取副本星级条件失败 Error: {0}", e.Message));
        }
        return _result;
    }

    public static void OpenGeneralRuleWin(int _id)
    {
        // The rule id is passed through a static field on the window class, so it must be set
        // before the window opens.
        GeneralRuleDescriptionWin.ruleId = _id;
        Singleton<UIWindowController>.Instance.OpenWindow("GeneralRuleDescriptionWin");
        
    }

    /// <summary>
    /// RefRule row ids of the rule windows opened by name: UGCPassivity, the UGC passive-skill
    /// rules.
    /// </summary>
    public static class GeneralRule
    {
        public const int UGCPassivity = 119;
    }
}
