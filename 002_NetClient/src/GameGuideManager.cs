/*
 * Tracks tutorial progress as bit flags in a 32-byte array that is loaded from server data, marked
 * locally and sent back whole, and decides which guide to show next. Update walks a fixed priority
 * chain of checks on chapter stars, island state and heroes to pick nextFuncGuideStep. Process and
 * OpenGuide then start that step in the Lua GameGuides module, and CloseGuide ends it. Init must
 * run first, since it allocates the array. In battle, the per-frame GuideSkill waits for an enemy
 * in range, then a Start method highlights a skill button and freezes time until a click runs the
 * matching Stop method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static HeroModule;
using LuaFramework;
using NetClient;
using UnityEngine;
using UnityEngine.UI;

public class GameGuideManager : Singleton<GameGuideManager>
{
    /// <summary>
    /// When true, Update returns before choosing any step, so no functional guide is picked or
    /// opened automatically.
    /// </summary>
    public bool DebugMode;

    public BuildingType CurrentBuilding;

    public NewGuideClickType ClickType;

    /// <summary>
    /// Response code that GuideListenRespondHandler compares against; only a matching code reaches
    /// Guidehandler.
    /// </summary>
    private int listenCode;
    /// <summary>
    /// Multicast callback; GuideListenCode adds OnGuideNotify to it on every call, and
    /// OnGuideNotify removes one copy each time it runs.
    /// </summary>
    public Action<NetClient.InCodes> Guidehandler;
    public bool IsLevelChallengeToAirShip = false;
    /// <summary>
    /// Progress buffer of 32 bytes. Guide steps are stored one bit each from byte 0 upward; bytes
    /// 28, 29, 30 and 31 hold single values (first-world-map flag, story chapter, story process,
    /// format version). It is null before Init and after UnInit.
    /// </summary>
    byte[] steps;

    /// <summary>
    /// Set by SetGuideStep when steps 0 to 98 are all finished; together with curLevelGuidOver it
    /// lets Update return at once.
    /// </summary>
    bool guideAllOver = false;
    /// <summary>
    /// True from OpenGuide until CloseGuide; while set, OpenGuide refuses a new step and Update
    /// does nothing.
    /// </summary>
    bool inGuiding = false;
    /// <summary>
    /// Team level at which GetOpenGuideList last found no limit data; a later call at the same
    /// level returns with an empty queue.
    /// </summary>
    int cacheTeamLevel = 0;
    /// <summary>
    /// Set once Update finds nothing pending and nothing open, which also sends GuideOver; Init
    /// clears it so the message can be sent again.
    /// </summary>
    bool curLevelGuidOver = false;

    /// <summary>
    /// Time of the last Update pass that got past the throttle; non-forced calls within 0.5 seconds
    /// of it are skipped.
    /// </summary>
    float lastTime = 0;

    /// <summary>
    /// Created on first use in IsHaveChestAward and reused, with its reward flag refreshed on every
    /// check.
    /// </summary>
    StageStarRewardBiz stageStarRewardBiz;

    /// <summary>
    /// Set true by IsEquipmentGuide when the equipment guide applies; only Init resets it.
    /// </summary>
    public bool isEquipmentGuide = false;

    /// <summary>
    /// Button currently highlighted by a battle guide. TimeScaleZero freezes time only if this was
    /// set, and StopSuperArmorGuide acts only while it is non-null, so clearing it makes a second
    /// stop call do nothing.
    /// </summary>
    GameObject guideButton = null;

    /// <summary>
    /// Step currently shown by the Lua module, or None; CloseGuide(false) resets it.
    /// </summary>
    GuideType curGuideStep = GuideType.None;

    public delegate void GameGuideEvent();
    public event GameGuideEvent OpenMoba1;

    /// <summary>
    /// Filled by GetforceList from the semicolon-separated GuideForce setting.
    /// </summary>
    List<int> forceList = new List<int>();
    /// <summary>
    /// Names of the Lua functions called on the module returned by GetGameGuideModule.
    /// </summary>
    string openGuideFunc = "OpenGuide";
    string closeGuideFunc = "CloseGuide";
    string clickEvent = "OnClick";

    /// <summary>
    /// Lua module name used for every guide step and for the Next call in OnGuideNotify.
    /// </summary>
    static string gameGuideModule = "GameGuides";

    #region OpenGuide数据中间参数
    /// <summary>
    /// Snapshot of the step and index taken in OpenGuide, because OpenLuaGuide may run later as a
    /// callback from SystemOpenShowWin, after OpenGuide has already reset starIndex to 1.
    /// </summary>
    GuideType tempGuideType = GuideType.None;
    private int tempStarIndex = 1;
    #endregion

    #region 指引功能列表
    /// <summary>
    /// Unfinished guides for the current team level, in table order; Update dequeues one when no
    /// fixed check matches.
    /// </summary>
    Queue<GuideType> surplusFuncGuideList = new Queue<GuideType>();

    /// <summary>
    /// Step chosen by Update for Process to open. OpenGuide clears it when it opens that same step,
    /// and SaveAllPoint and SetGuideStep clear it as well.
    /// </summary>
    GuideType nextFuncGuideStep = GuideType.None;

    #endregion
    #region FuncGuideMessageBox
    /// <summary>
    /// Index passed to Lua with the step. Update and the public setters may raise it to 2, and
    /// OpenGuide sets it back to 1 after each call except when the step is None.
    /// </summary>
    public int starIndex = 1;
    /// <summary>
    /// Last list given to ActiveSkillButton; it starts as { 1 }.
    /// </summary>
    public List<int> ActiveButtonList = new List<int>() { 1 };

    #endregion

    /// <summary>
    /// Forwards a response to Guidehandler only when its code matches the one set by
    /// GuideListenCode; other codes are dropped.
    /// </summary>
    public void GuideListenRespondHandler(int _code, InCodes _Incode)
    {
        if (listenCode == _code)
        {
            if (Guidehandler != null)
                Guidehandler(_Incode);
        }
    }
    /// <summary>
    /// Each call adds OnGuideNotify again, so two calls before a response put it in the list twice
    /// and both copies run on the next notify.
    /// </summary>
    public void GuideListenCode(int _code)
    {
        listenCode = _code;
        Guidehandler += OnGuideNotify;
    }
    /// <summary>
    /// Allocates the progress array only when it is null, so a repeated Init keeps loaded progress
    /// while clearing the per-session flags and the pending step. SpecialSkillGuide is registered
    /// here for the whole session.
    /// </summary>
    public void Init()
    {
        if (steps == null)
        {
            steps = new byte[32];
        }
        IsLevelChallengeToAirShip = false;
        isEquipmentGuide = false;
        curLevelGuidOver = false;
        guideAllOver = false;
        nextFuncGuideStep = GuideType.None;

        MsgSender.RegisterMsg(SendType.SpecialSkillGuide, SpecialSkillGuide);
    }

    /// <summary>
    /// Drops the progress array, so IsGuideStepFinished returns false for every step until Init
    /// runs again; also unregisters the super-armor handler that OpenCustomsGuide may have
    /// registered.
    /// </summary>
    public void UnInit()
    {
        if (steps != null)
        {
            steps = null;
        }

        MsgSender.UnregisterMsg(SendType.SpecialSkillGuide, SpecialSkillGuide);
        MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, SuperArmorGuide);
    }

    /// <summary>
    /// A listed failure code closes the open guide and clears its step, and any other code advances
    /// the Lua guide with Next. In both cases one OnGuideNotify subscription is then removed, so
    /// each GuideListenCode call handles one response.
    /// </summary>
    public void OnGuideNotify(NetClient.InCodes _incodes)
    {
        switch (_incodes)
        {
            case InCodes.OpNg:
            case InCodes.NotFound:
            case InCodes.OutOfResource:
            case InCodes.OpNg2:
            case InCodes.NameAlreadyExists:
                Singleton<GameGuideManager>.Instance.CloseGuide(false);
                break;
            default:
                Util.CallMethod(gameGuideModule, "Next");
                break;
        }
        if (Guidehandler != null)
        {
            Guidehandler -= OnGuideNotify;
        }

    }

    #region 指引状态
    /// <summary>
    /// Read by GetGuideHero and by other code to know which guide is on screen.
    /// </summary>
    public GuideType CurGuideStep
    {
        get
        {
            return curGuideStep;
        }
    }

    /// <summary>
    /// Sets the current step directly without opening anything or changing inGuiding.
    /// </summary>
    public void SetGuideStep(GuideType _curGuideStep)
    {
        curGuideStep = _curGuideStep;
    }

    //初始化部分强制指引的列表
    private void GetforceList()
    {
        forceList.Clear();
        string fiels = RefGeneral.GetStringValue("GuideForce", string.Empty);
        string[] fielsArr = fiels.Split(new char[] { ';' });
        foreach (string fiel in fielsArr)
        {
            int fielIndex;
            if (int.TryParse(fiel, out fielIndex))
            {
                forceList.Add(fielIndex);
            }
        }
    }

    //给中的上传数据中增加ugc指引
    private void SaveUgcGuide()
    {
        List<int> listArray = RefGeneral.GetListValue<int>("GuideUgc");
        for (int i = 0; i < listArray.Count; i++)
        {
            if (!IsGuideStepFinished((GuideType)listArray[i]))
            {
                SaveGuideStep(listArray[i]);
            }
        }

        ProtoSender.Send_SetGuideData(steps, OnRecv_SetGuideData, false);
    }
    /// <summary>
    /// Loads server progress into the array; Init must have run and _data may hold at most 32
    /// bytes, and bytes past _data.Count keep their earlier values. It then sets guideAllOver,
    /// migrates older data and clears the pending step.
    /// </summary>
    public void SetGuideStep(List<byte> _data)
    {
        int i;
        for (i = 0; i < _data.Count; i++)
        {
            steps[i] = _data[i];
        }

        int startStep = 0;
        int lenth = 99;
        bool _isHNoviceGuideFinished = true;
        // Stops at the first unfinished step, so guideAllOver is true only when steps 0 to 98 are
        // all set.
        for (int _i = startStep; _i < lenth; _i++)
        {
            _isHNoviceGuideFinished = _isHNoviceGuideFinished && IsGuideStepFinished((GuideType)_i);
            if (_isHNoviceGuideFinished == false)
            {
                break;
            }
        }

        guideAllOver = _isHNoviceGuideFinished;

        // Version byte below 4 means older or empty data. An all-zero array (new player) only gets
        // version 4 written. Any non-zero byte instead marks steps 0 to 98 finished. Either way
        // the array is sent back.
        if (GetVersion() < 4)
        {
            if (GetTotal() == 0)
            {
                SaveVersion(4);
            }
            else if (GetTotal() > 0 && GetVersion() < 4)
            {
                // Steps 0 to 98 occupy bytes 0 to 12, so bytes 28 to 31 are untouched.
                for (int step = 0; step < 99; step++)
                {
                    SaveGuideStep(step);
                }
            }
            ProtoSender.Send_SetGuideData(steps, OnRecv_SetGuideData, false);
        }
        nextFuncGuideStep = GuideType.None;
    }

    /// <summary>
    /// Marks one step and sends the whole array at once, so every SavePoint is a separate server
    /// request.
    /// </summary>
    public void SavePoint(GuideType _curGuideStep)
    {
        SaveGuideStep((int)_curGuideStep);
        SaveToServer();
    }
    /// <summary>
    /// Sends the whole array with the final argument true, while SetGuideStep and SaveUgcGuide pass
    /// false.
    /// </summary>
    public void SaveToServer()
    {
        ProtoSender.Send_SetGuideData(steps, OnRecv_SetGuideData, true);
    }
    /// <summary>
    /// Marks steps 0 to 97 through SavePoint, which sends the array once per step, 98 requests in
    /// all. An exception stops the loop but is swallowed, and the guide is still closed and the
    /// pending step cleared.
    /// </summary>
    public void SaveAllPoint()
    {
        int startStep = 0;
        int lenth = 98;
        try
        {
            for (int _i = startStep; _i < lenth; _i++)
            {
                SavePoint((GuideType)_i);
            }
        }
        catch (Exception)
        {
            //忽略存档服务器处理中的异常
        }

        CloseGuide(false);
        nextFuncGuideStep = GuideType.None;
    }

    /// <summary>
    /// Only logs the outcome; on failure the local array keeps its marked bits, and codes other
    /// than OpOk and OpNg are ignored.
    /// </summary>
    private void OnRecv_SetGuideData(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.OpOk:
                {
                    CatDebugger.Log("指引进度保存成功");
                    break;
                }
            case NetClient.InCodes.OpNg:
                {
                    CatDebugger.Log("指引进度保存失败");
                    break;
                }
        }
    }

    /// <summary>
    /// Sets the step's bit without sending anything. Step 13 gives byte 1, bit 5, so steps[1] |=
    /// 0x20. Setting an already set bit changes nothing. The array must exist and the step must be
    /// below 256.
    /// </summary>
    public void SaveGuideStep(int _guideStep)
    {
        int step = _guideStep;
        int byteIndex = step / 8;
        int bit = step % 8;
        steps[byteIndex] |= (byte)(1 << bit);
    }
    /// <summary>
    /// Sums all 32 bytes, including bytes 28 to 31, so it is zero only when every byte is zero;
    /// SetGuideStep uses this to tell a new player apart. The largest sum is 32 × 255 = 8160.
    /// </summary>
    public int GetTotal()
    {
        int total = 0;
        for (int i = 0; i < steps.Length; i++)
        {
            total += steps[i];
        }
        return total;
    }
    /// <summary>
    /// The format version stored in the last byte of the array.
    /// </summary>
    public byte GetVersion()
    {
        return steps[31];
    }

    public void SaveVersion(byte _version)
    {
        steps[31] = _version;
    }

    //进入世界地图播放标记
    public void SaveFirstIntoWorldMap(byte isPlay)
    {
        steps[28] = isPlay;
        SaveToServer();
    }
    public byte GetFirstIntoWorldMap()
    {
        return steps[28];
    }

    /// <summary>
    /// Stored locally only; it reaches the server with the next SavePoint, SaveToServer or other
    /// send of the array.
    /// </summary>
    public void SaveStoryChapter(byte _chapter)
    {
        steps[29] = _chapter;
    }

    public byte GetStoryChapter()
    {
        return steps[29];
    }

    public byte GetSaveStoryProcess()
    {
        return steps[30];
    }

    public void SaveStoryProcess(byte _process)
    {
        steps[30] = _process;
    }

    /// <summary>
    /// Reads the step's bit, using the same byte and bit split as SaveGuideStep. It returns false
    /// before Init, after UnInit or when the byte index is outside the 32 bytes, so callers see
    /// such steps as unfinished.
    /// </summary>
    public bool IsGuideStepFinished(GuideType _guideStep)
    {
        int step = (int)_guideStep;
        int byteIndex = step / 8;
        int bit = step % 8;
        if (steps != null)
        {
            if (byteIndex >= 0 && byteIndex < steps.Length)
            {
                byte _steps = steps[byteIndex];
                return (((_steps >> bit) & 1) == 1);
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    #endregion

    //重连接之后
    void Reconnected()
    {
    }


    #region PVP
    /// <summary>
    /// Shows the battle-failure guide only while GuideAward is still unfinished.
    /// </summary>
    void OpenPVPFailGuide(params object[] objs)
    {
        if (!IsGuideStepFinished(GuideType.GuideAward))
        {
            OpenGuide(GuideType.battle_failure_1);
        }
    }
    #endregion

    /// <summary>
    /// Calls SetStep on the Lua GameGuide module, which is a different module from the one
    /// OpenGuide uses.
    /// </summary>
    public void SetCurrentProgress(int _step)
    {
        Util.CallMethod("GameGuide", "SetStep", _step);
    }
    /// <summary>
    /// Closes the current guide and the function-guide message box; CloseGuide already closes that
    /// box too.
    /// </summary>
    public void ClosedPromptWin()
    {
        CloseGuide();
        FuncGuideMessageBox.CloseFunGuideMsgBox();
    }

    #region 开启关闭指引
    /// <summary>
    /// Linear scan of BizHero.GetBoHeroList(true, false) by id; an empty list gives false.
    /// </summary>
    public bool IsOwnHero(int _heroID)
    {
        List<BoHero> boList = BizHero.GetBoHeroList(true,false);
        for (int i = 0; i < boList.Count; i++)
        {
            if (_heroID == boList[i].id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the same module for every step, so all steps go to GameGuides.
    /// </summary>
    string GetGameGuideModule(GuideType _step)
    {
        return gameGuideModule;
    }

    public bool InGuiding
    {
        get
        {
            return inGuiding;
        }
    }

    /// <summary>
    /// Sends the step number and the step's enum name to the Lua FirstFightGuide module; inGuiding
    /// is not changed.
    /// </summary>
    public void OpenFightGuide(int _step, GuideType _curGuideStep)
    {
        Util.CallMethod("FirstFightGuide", "Step", _step, _curGuideStep.ToString());
    }

    /// <summary>
    /// 开始指引
    /// </summary>
    /// <param name="_step" > 指引索引</param>
    /// <param name="_index" > 显示不同下标的指引</param>
    /// <param name="_force" > 是否强制指引</param>
    public void OpenGuide(GuideType _step, int _index = 0, bool _force = true)
    {
        if (!inGuiding)
        {
            if (_step == GuideType.None)
            {
                return;
            }
            curGuideStep = _step;

            inGuiding = true;
            // An index of 0 keeps the starIndex already set by Update or WorldMapCheckGuide.
            if (_index != 0)
            {
                starIndex = _index;
            }
            CatDebugger.Log(string.Format("指引 {0} 开启", _step));
            // Clears the pending step only when it is the one being opened, so Process does not
            // open it again.
            if (nextFuncGuideStep == _step)
            {
                CatDebugger.Log(string.Format("下一步指引 {0} 置为 None", nextFuncGuideStep));
                nextFuncGuideStep = GuideType.None;
            }

            try
            {
                tempGuideType = curGuideStep;
                tempStarIndex = starIndex;

                ShowSystemWin();
            }
            catch (Exception _e)
            {
                CatDebugger.LogError("呼叫lua指引模块失败 " + _e.Message);
                CloseGuide(false);
            }
        }
        else
        {
            CatDebugger.Log(string.Format("{0} 指引正在进行中 不能开启指引 {1}", curGuideStep, _step));
        }
        // Reached on every path except the None return, so the next step starts from index 1
        // unless its caller sets another.
        starIndex = 1;
    }

    /// <summary>
    /// Runs either directly from ShowSystemWin or later as the SystemOpenShowWin callback, which is
    /// why it reads the snapshot instead of curGuideStep and starIndex.
    /// </summary>
    private void OpenLuaGuide()
    {
        //转盘界面点开功能指引地关闭转盘
        Singleton<UIWindowController>.Instance.CloseWindow("ActivityFlashSalesWin", true);
        string module = GetGameGuideModule(tempGuideType);
        Util.CallMethod(module, openGuideFunc, tempGuideType.ToString(), tempStarIndex);
    }

    // 开启指引前的系统开启提示判断
    private void ShowSystemWin()
    {
        List<int> systemOpenIds = RefFunctionOpen.GetFunctionOpenListByLevel(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        if (systemOpenIds != null && systemOpenIds.Count > 0 && Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            RayCasterManager.SetTipRaycaster(true);
            var _bizWin = new SystemOpenShowBiz(systemOpenIds, OpenLuaGuide);
            Singleton<UIWindowController>.Instance.OpenWindow("SystemOpenShowWin", _bizWin);
        }
        else
        {
            OpenLuaGuide();
        }
    }
    /// <summary>
    /// Waits half a second and then until AwardReceiveWin has closed, shows NewbieGuideWin with the
    /// forceGuideHit text, and closes it after 2 seconds of Time.time.
    /// </summary>
    private IEnumerator OpenGuideOverHint()
    {
        yield return new WaitForSeconds(0.5f);
        while (Singleton<UIWindowController>.Instance.IsWindowOpened("AwardReceiveWin"))
            yield return null;
        NoviceGuideBiz _guide = new NoviceGuideBiz(GameMessage.GetLang("forceGuideHit"));
        yield return null;
        Singleton<UIWindowController>.Instance.OpenWindow("NewbieGuideWin", _guide);
        var _openTime = Time.time;
        while (Time.time - _openTime < 2f)
            yield return null;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
    }

    /// <summary>
    /// Passing true keeps curGuideStep so the step can still be identified after inGuiding is
    /// cleared. NewGuideMgr responses are switched back on, which undoes FirstToCity turning them
    /// off. The pending next step is left as it is.
    /// </summary>
    public void CloseGuide(bool _isLuckDraw = false)
    {
        inGuiding = false;
        if (!_isLuckDraw)
        {
            curGuideStep = GuideType.None;
        }
        Singleton<NewGuideMgr>.Instance.RespondSwitch(true);
        FuncGuideMessageBox.CloseFunGuideMsgBox();
    }
    /// <summary>
    /// Sends the clicked object to the Lua OnClick function only while a guide is open with a real
    /// step.
    /// </summary>
    public void OnClickEvent(GameObject go)
    {
        if (inGuiding)
        {
            if (curGuideStep != GuideType.None)
            {
                string module = GetGameGuideModule(curGuideStep);
                Util.CallMethod(module, clickEvent, go);
            }
        }
    }
    #endregion

    #region 指引按钮
    /// <summary>
    /// Loads the guide window prefab ahead of time only when Update has left a step pending.
    /// </summary>
    public void PreLoad()
    {
        if (nextFuncGuideStep != GuideType.None)
        {
            Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Win_NewbieGuide", false, true);
        }
    }

    //获取当前等级开启的所有指引
    void GetOpenGuideList()
    {
        surplusFuncGuideList.Clear();

        int _teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value; //显示等级
        if (cacheTeamLevel == _teamLevel)
        {
            return;
        }

        RefGuideLimit _limitData = RefGuideLimit.GetRefData(_teamLevel);
        if (_limitData.Level == 0)
        {
            cacheTeamLevel = _teamLevel;
            return;
        }
        for (int i = 0; i < _limitData.GuideList.Count; i++)
        {
            if (!IsGuideStepFinished(_limitData.GuideList[i]))
            {
                surplusFuncGuideList.Enqueue(_limitData.GuideList[i]);
            }
        }
    }
    public GuideType NextFuncGuideStep
    {
        get
        {
            return nextFuncGuideStep;
        }
    }

    /// <summary>
    /// 设置下次开启指引
    /// </summary> <param name="_type" > 将要开启的指引类型 </param>
    public void SetNextFuncGuideStep(GuideType _type)
    {
        nextFuncGuideStep = _type;
    }

    /// <summary>
    /// Runs Update past the 0.5-second throttle, which may open the guide through Process. If a
    /// step is still pending, NewGuideMgr responses are switched off until CloseGuide turns them
    /// back on.
    /// </summary>
    public void FirstToCity()
    {
        Update(true);
        if (nextFuncGuideStep != GuideType.None)
        {
            Singleton<NewGuideMgr>.Instance.RespondSwitch(false);
        }
    }

    /// <summary>
    /// Picks the next guide and, unless _getNext is true, tries to open it. It returns early when
    /// all guides are done, in DebugMode, while a guide is open, or within 0.5 seconds of the last
    /// pass unless forced. The first branch that matches wins, so the order of the chain is the
    /// order of the tutorial. Several checks call SavePoint when they find their step already
    /// passed, so a pass can send progress.
    /// </summary>
    public void Update(bool _updateForce = false, bool _getNext = false)
    {
        if (guideAllOver && curLevelGuidOver)
        {
            return;
        }
        if (DebugMode)
        {
            return;
        }
        if (inGuiding)
        {
            return;
        }
        if (!_updateForce)
        {
            if (Time.time - lastTime < 0.5f)
            {
                return;
            }
        }
        lastTime = Time.time;

        // Example: FightToLevel1 to TaskAward1 finished, hero 113 not active, challenge 1002
        // starred and 1003 not, so IsGoGoldFlashCard matches and FreeFlashCard is chosen with
        // starIndex 2.
        if (!IsGuideStepFinished(GuideType.FightToLevel1))
        {
            nextFuncGuideStep = GuideType.FightToLevel1;
        }
        else if (!IsGuideStepFinished(GuideType.FuWen))
        {
            starIndex = 1;
            nextFuncGuideStep = GuideType.FuWen;
        }
        else if (!IsGuideStepFinished(GuideType.FightToLevel2))
        {
            nextFuncGuideStep = GuideType.FightToLevel2;
        }
        else if (!IsGuideStepFinished(GuideType.TaskAward1))
        {
            nextFuncGuideStep = GuideType.TaskAward1;
        }
        else if (IsGoGoldFlashCard())
        {
            starIndex = 2;
            nextFuncGuideStep = GuideType.FreeFlashCard;
        }
        else if (!IsGuideStepFinished(GuideType.FightToLevel3))
        {
            nextFuncGuideStep = GuideType.FightToLevel3;
        }
        else if (!IsGuideStepFinished(GuideType.TaskAward2))
        {
            nextFuncGuideStep = GuideType.TaskAward2;
        }
        else if (IsBuildingUnlockMainCity())
        {
            nextFuncGuideStep = GuideType.BuildingUnlockMainCity;
        }
        else if (!IsGuideStepFinished(GuideType.FightToLevel4))
        {
            nextFuncGuideStep = GuideType.FightToLevel4;
        }
        else if (!IsGuideStepFinished(GuideType.FuWenZiDong))
        {
            nextFuncGuideStep = GuideType.FuWenZiDong;
        }
        else if (!IsGuideStepFinished(GuideType.GuideAward))
        {
            nextFuncGuideStep = GuideType.GuideAward;
        }
        else if (IsGoDiamondFlashCard())
        {
            starIndex = 2;
            nextFuncGuideStep = GuideType.DiamondFlashCard;
        }
        else if (IsHaveChestAward())
        {
            nextFuncGuideStep = GuideType.ChestsAward1;
        }
        else if (NewUgcFightTo1())
        {
            starIndex = 1;
            nextFuncGuideStep = GuideType.UGCguide101;
        }
        else if (NewUgcFightToGold())
        {
            starIndex = 1;
            nextFuncGuideStep = GuideType.UGCguide104Data;
        }
        else if (IsGotoUgcLandStationHero())
        {
            starIndex = 1;
            nextFuncGuideStep = GuideType.UGCStation;
        }
        else if (UgcFightTo2())
        {
            starIndex = 1;
            nextFuncGuideStep = GuideType.UGCguide102Data;
        }
        else if (IsShowUgcTip())
        {
            nextFuncGuideStep = GuideType.UGCguide105Data;
            starIndex = 1;
        }
        else if (IsOpenHeroStar())
        {
            nextFuncGuideStep = GuideType.ShengXing;
        }
        else if (IsEliteLevel())
        {
            nextFuncGuideStep = GuideType.JingYing;
            starIndex = 1;
        }
        else
        {
            // When the level queue is empty too, nextFuncGuideStep keeps whatever value it had
            // before this pass.
            GetOpenGuideList();
            if (surplusFuncGuideList.Count > 0)
            {
                nextFuncGuideStep = surplusFuncGuideList.Dequeue();
            }
        }
        // With _getNext only the choice is made; LookLastChapterCheckGuide and WorldMapCheckGuide
        // use this to inspect the result without opening it.
        if (!_getNext)
        {// 获取下一个指引指不进行指引流程
            Process();
        }

        // curLevelGuidOver makes GuideOver go out once per Init, even though later passes may
        // reach this point again.
        if (nextFuncGuideStep == GuideType.None && curGuideStep == GuideType.None && !inGuiding && !curLevelGuidOver)
        {
            CatDebugger.Log("引导结束");

            curLevelGuidOver = true;
            MsgSender.SendMsg(SendType.GuideOver);
        }
    }


    /// <summary>
    /// Opens the pending step only outside story mode, when in the AirShip area or for BossRaid,
    /// with MainWin fully opened and no guide running. Award and full-screen windows are closed
    /// first so they do not cover the guide. Otherwise the step stays pending and only a warning is
    /// logged.
    /// </summary>
    public void Process()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("StoryModeNewWin"))
        {
            return;
        }
        if (nextFuncGuideStep == GuideType.None)
        {
            return;
        }
        MainWin _mainWin = Singleton<UIWindowController>.Instance.GetWindow<MainWin>("MainWin");
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip || nextFuncGuideStep == GuideType.BossRaid)
        {
            if (!inGuiding && _mainWin != null && _mainWin.windowState == UIBaseWindow.WindowState.Opened)
            {
                Singleton<UIWindowController>.Instance.CloseWindow("AwardReceiveWin");
                Singleton<UIWindowController>.Instance.CloseFullScreenAndModelWindow();
                OpenGuide(nextFuncGuideStep);
                return;
            }
        }
        if (!inGuiding)
        {
            CatDebugger.LogWarning("有功能指引需要开启, 但是没有回到主城 无法开启!!");
        }
    }

    /// <summary>
    /// Marks steps 0 to 19 except 5 and 7 locally; the SavePoint that follows sends them together
    /// with FuWenZiDong in one request. It then closes the current guide and opens GuideAward at
    /// index 1. Steps 5 and 7 keep their previous state.
    /// </summary>
    public void SkipForceGuide()
    {
        for (int i = 0; i < 20; i++)
        {
            if (i == 7 || i == 5)
            {
                continue;
            }

            Singleton<GameGuideManager>.Instance.SaveGuideStep(i);
        }
        SavePoint(GuideType.FuWenZiDong);
        CloseGuide(false);
        OpenGuide(GuideType.GuideAward, 1);
    }

    /// <summary>
    /// 判断是否需要开始建筑解锁的指引
    /// </summary>
    /// <returns></returns>
    bool IsBuildingUnlockMainCity()
    {
        // True while the building unlock step is unfinished and CatGameGuide.CityCanLock returns
        // false.
        return !IsGuideStepFinished(GuideType.BuildingUnlockMainCity) && !CatGameGuide.CityCanLock();
    }

    /// <summary>
    /// True when JingYing is unfinished, the elite chapter 1 is unlocked and the team level reaches
    /// MLToughStageUnlockLevel; it has no save side effect.
    /// </summary>
    public bool IsEliteLevel()
    {
        bool _result = IsGuideStepFinished(GuideType.JingYing);
        if (_result)
        {
            return false;
        }
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();

        bool _isOpen = _chaptetModel.CheckChapterIsUnlock(1, ChapterLevelType.Elite);
        return _isOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefGeneral.GetIntValue("MLToughStageUnlockLevel", 0);
    }

    /// <summary>
    /// Marks ShengXing finished and returns false when the boss challenge already has stars or any
    /// owned hero's star level differs from its table starLv divided by 10; table starLv 30 expects
    /// level 3, so a hero at 4 triggers the save. Otherwise it is true only when the boss challenge
    /// has no stars and the preceding challenge has some.
    /// </summary>
    public bool IsOpenHeroStar()
    {
        bool _result = IsGuideStepFinished(GuideType.ShengXing);
        if (_result)
        {
            return false;
        }
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        int _bossChanllengID = RefGeneral.GetIntValue("GuideAddStarChallID", 0);
        if (_chaptetModel.GetChallengeStarData(_bossChanllengID) > 0)
        {
            SavePoint(GuideType.ShengXing);
            return false;
        }
        bool _isAddStarHero = false;
        List<BoHero> boHeroList = BizHero.GetBoHeroList(true,false);
        for (int i = 0; i < boHeroList.Count; i++)
        {
            RefHeroStar heroStar = RefHeroStar.GetRefData(boHeroList[i].id);
            if (boHeroList[i].starLevel.Value != heroStar.starLv / 10)
            {
                _isAddStarHero = true;
                SavePoint(GuideType.ShengXing);
                break;
            }
        }
        int _lastChallengId = RefGeneral.GetIntValue("GuideAddStarPrChallID", 0);
        bool b = false;
        b = !_isAddStarHero && _chaptetModel.GetChallengeStarData(_bossChanllengID) == 0
            && _chaptetModel.GetChallengeStarData(_lastChallengId) > 0;
        return b;
    }

    /// <summary>
    /// Marks ChestsAward1 finished once challenge 1007 has stars. Before that, it is true only when
    /// 1006 has stars and the star reward object, refreshed with the current reward flag, reports
    /// some reward to claim.
    /// </summary>
    public bool IsHaveChestAward()
    {
        if (!IsGuideStepFinished(GuideType.ChestsAward1))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (_chaptetModel.GetChallengeStarData(1007) > 0)
            {
                SavePoint(GuideType.ChestsAward1);
                return false;
            }
            bool _bool = _chaptetModel.GetChallengeStarData(1006) > 0 && !(_chaptetModel.GetChallengeStarData(1007) > 0);
            if (_bool)
            {
                if (stageStarRewardBiz == null)
                {
                    stageStarRewardBiz = new StageStarRewardBiz();
                }
                stageStarRewardBiz.stageStarRewardFlag = _chaptetModel.GetStarRewardFlag();
                return stageStarRewardBiz.haveStarRewardAtAll();
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// An active hero 113 marks FreeFlashCard finished and returns false; otherwise it is true only
    /// between starring challenge 1002 and starring 1003.
    /// </summary>
    private bool IsGoGoldFlashCard()
    {
        if (!IsGuideStepFinished(GuideType.FreeFlashCard))
        {
            if (!BizHero.IsHeroActived(113))//上古棱镜是否解锁
            {
                ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                bool _result = _chaptetModel.GetChallengeStarData(1002) > 0 && !(_chaptetModel.GetChallengeStarData(1003) > 0);
                return _result;
            }
            else
            {
                SavePoint(GuideType.FreeFlashCard);
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs Update without opening anything and reports true when no step is pending; the checks'
    /// save side effects and the GuideOver message can still happen.
    /// </summary>
    public bool LookLastChapterCheckGuide()//查看洗炼协议是否开始指引
    {
        Update(true, true);
        return nextFuncGuideStep == GuideType.None;
    }

    #region UGC指引新手引导
    /// <summary>
    /// Marks UGCguide104Data finished and sends the array.
    /// </summary>
    public void SaveUgcGold1()
    {
        SavePoint(GuideType.UGCguide104Data);
    }

    /// <summary>
    /// Star-only check used by BattleVictoryCheckGuide, true between starring 2009 and 2010; unlike
    /// NewUgcFightTo1 it ignores the island step and never saves.
    /// </summary>
    private bool IsGoNewUgcFightTo1()
    {
        if (!IsGuideStepFinished(GuideType.UGCguide101))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            return _chaptetModel.GetChallengeStarData(2009) > 0 && !(_chaptetModel.GetChallengeStarData(2010) > 0);
        }
        return false;
    }

    /// <summary>
    /// Star-only check between challenges 3006 and 3007, with no island check and no save.
    /// </summary>
    private bool IsUgcFightToGold()
    {
        if (!IsGuideStepFinished(GuideType.UGCguide104Data))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            return _chaptetModel.GetChallengeStarData(3006) > 0 && !(_chaptetModel.GetChallengeStarData(3007) > 0);
        }
        return false;
    }

    /// <summary>
    /// Marks UGCguide105Data finished once challenge 4002 has stars; before that it is true only
    /// when 4001 has stars.
    /// </summary>
    private bool IsShowUgcTip()
    {
        if (!IsGuideStepFinished(GuideType.UGCguide105Data))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            if (_chaptetModel.GetChallengeStarData(4002) > 0)
            {
                SavePoint(GuideType.UGCguide105Data);
                return false;
            }
            if (_chaptetModel.GetChallengeStarData(4001) > 0 && _chaptetModel.GetChallengeStarData(4002) <= 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Saves the step once 2010 has stars or the base island step is past 1. Example:
    /// Baseislandstep 2 saves and returns false. Step 1 with 2009 starred and 2010 not returns
    /// true. Step 0 returns false without saving.
    /// </summary>
    private bool NewUgcFightTo1()
    {
        if (!IsGuideStepFinished(GuideType.UGCguide101))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            if (_chaptetModel.GetChallengeStarData(2010) > 0 || _worldMapModel.Baseislandstep > 1)
            {
                SavePoint(GuideType.UGCguide101);
                return false;
            }
            if (_chaptetModel.GetChallengeStarData(2009) > 0 && _chaptetModel.GetChallengeStarData(2010) <= 0 && _worldMapModel.Baseislandstep == 1)
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Same pattern as NewUgcFightTo1, using challenges 3006 and 3007 and the resource island step.
    /// </summary>
    private bool NewUgcFightToGold()
    {
        if (!IsGuideStepFinished(GuideType.UGCguide104Data))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            if (_chaptetModel.GetChallengeStarData(3007) > 0 || _worldMapModel.Resislandstep > 1)
            {
                SavePoint(GuideType.UGCguide104Data);
                return false;
            }
            if (_chaptetModel.GetChallengeStarData(3006) > 0 && _chaptetModel.GetChallengeStarData(3007) <= 0 && _worldMapModel.Resislandstep == 1)
            {
                return true;
            }

        }
        return false;
    }
    /// <summary>
    /// Saves the step once challenge 4001 has stars or fog area 4 is unlocked; before that it is
    /// true after challenge 3011 has stars.
    /// </summary>
    private bool UgcFightTo2()
    {
        if (!IsGuideStepFinished(GuideType.UGCguide102Data))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            if (_chaptetModel.GetChallengeStarData(4001) > 0 || _worldMapModel.GetUnlockFogId(4))
            {
                SavePoint(GuideType.UGCguide102Data);
                return false;
            }
            if (_chaptetModel.GetChallengeStarData(3011) > 0 && _chaptetModel.GetChallengeStarData(4001) <= 0 && !_worldMapModel.GetUnlockFogId(4))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same save-or-check pattern, with both challenge ids read from GeneralDefine.
    /// </summary>
    public bool IsCanBossRaid()
    {
        if (!IsGuideStepFinished(GuideType.BossRaid))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (_chaptetModel.GetChallengeStarData(Singleton<GeneralDefine>.Instance.GuideBossgodxRear) > 0)
            {
                SavePoint(GuideType.BossRaid);
                return false;
            }
            if (_chaptetModel.GetChallengeStarData(Singleton<GeneralDefine>.Instance.GuideBossgodx) > 0 && _chaptetModel.GetChallengeStarData(Singleton<GeneralDefine>.Instance.GuideBossgodxRear) <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports true when the island is unknown or is not a resource island, so only a known
    /// resource island without a garrisoned hero gives false.
    /// </summary>
    public bool IsUgcLandHaveHero(int _index)
    {
        WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        WorldMapModel.UGCIsland _islandInfo = null;
        if (_worldMapModel.TryGetUGCIslandInfo(_index, out _islandInfo))
        {
            if (_islandInfo.islandType == WorldMapModel.IslandType.UgcResIsland)
            {
                var _resInfo = _islandInfo as WorldMapModel.UgcResIslandInfo;
                return _resInfo.garrisonedHero;
            }
            else
            {
                return true;
            }

        }
        else
        {
            return true;
        }

    }

    /// <summary>
    /// Saves the step once challenge 3007 has stars. It is true only when 3006 has stars, island 4
    /// has no hero and the resource island step is exactly 2.
    /// </summary>
    public bool IsGotoUgcLandStationHero()
    {
        if (!IsGuideStepFinished(GuideType.UGCStation))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            if (_chaptetModel.GetChallengeStarData(3007) > 0)
            {
                SavePoint(GuideType.UGCStation);
                return false;
            }

            if (_chaptetModel.GetChallengeStarData(3006) > 0 &&
                _chaptetModel.GetChallengeStarData(3007) <= 0 &&
                !IsUgcLandHaveHero(4) &&
                _worldMapModel.Resislandstep == 2)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only cloud id 4 opens UGCguide103Data, at index 2, while it is unfinished; OpenGuide still
    /// refuses if another guide is open.
    /// </summary>
    public void CloudUnlockShowGuide(int _id)
    {
        int _i = _id;
        if (_i == 4)
        {
            if (!IsGuideStepFinished(GuideType.UGCguide103Data))
            {
                OpenGuide(GuideType.UGCguide103Data, 2);
            }
        }

    }
    #endregion
    /// <summary>
    /// Runs Update without opening, and if something is pending and no guide is open, picks a step
    /// through its own shorter chain with its own indexes. The checks run again, so a save side
    /// effect can send a second time. Example: every check false but FightToLevel4 pending, so
    /// LevelToCity opens at index 1.
    /// </summary>
    public void WorldMapCheckGuide()
    {
        Update(true, true);

        if (nextFuncGuideStep != GuideType.None)
        {
            GuideType _GuideStep = GuideType.None;
            int starIndex2 = 1;
            if (!Singleton<GameGuideManager>.Instance.InGuiding)
            {
                if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.FuWen))
                {
                    _GuideStep = GuideType.FuWen;
                }
                else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.TaskAward1))
                {
                    _GuideStep = GuideType.TaskAward1;
                }
                else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.TaskAward2))
                {
                    _GuideStep = GuideType.TaskAward2;
                }
                else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.FuWenZiDong))
                {
                    _GuideStep = GuideType.FuWenZiDong;
                }
                else if (IsGoDiamondFlashCard())
                {
                    _GuideStep = GuideType.DiamondFlashCard;
                }
                else if (IsHaveChestAward())
                {
                    _GuideStep = GuideType.ChestsAward1;
                    starIndex2 = 2;
                }
                else if (NewUgcFightTo1())
                {
                    _GuideStep = GuideType.UGCguide101;
                    starIndex2 = 2;
                }
                else if (NewUgcFightToGold())
                {
                    _GuideStep = GuideType.UGCguide104Data;
                    starIndex2 = 2;
                }
                else if (IsGotoUgcLandStationHero())
                {
                    _GuideStep = GuideType.UGCStation;
                }
                else if (UgcFightTo2())
                {
                    _GuideStep = GuideType.UGCguide102Data;
                    starIndex2 = 2;
                }
                else if (IsShowUgcTip())
                {
                    _GuideStep = GuideType.UGCguide105Data;
                }
                else if (IsEliteLevel())
                {
                    _GuideStep = GuideType.JingYing;
                    starIndex2 = 2;
                }
                else if (Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.None)
                {
                    _GuideStep = GuideType.LevelToCity;
                }
                if (_GuideStep != GuideType.None)
                {
                    Singleton<GameGuideManager>.Instance.OpenGuide(_GuideStep, starIndex2);
                }
            }
        }
    }
    /// <summary>
    /// Chooses the hero for the current step's guide; DiamondFlashCard and None give -1, listed
    /// steps use a configured id or FiltrateMainHero, and any other step gives 113.
    /// </summary>
    public int GetGuideHero()
    {
        int _heroId = -1;
        switch (CurGuideStep)
        {
            case GuideType.DiamondFlashCard:
                break;
            case GuideType.HeroUpgrade:
                _heroId = RefGeneral.GetIntValue("GuideHeroUpgradeHeroID", 0);
                break;
            case GuideType.TuPo:
                _heroId = FiltrateMainHero(false);
                break;
            case GuideType.FuWen:
            case GuideType.TaskAward1:
                _heroId = FiltrateMainHero(false);
                break;
            case GuideType.ShengXing:
                {
                    _heroId = RefGeneral.GetIntValue("GuideAddStarHeroID", 0);
                    break;
                }
            case GuideType.PeiYang:
                {
                    _heroId = FiltrateMainHero(true);
                    break;
                }
            case GuideType.Mobaskill:
            case GuideType.ZhuanShu:
                _heroId = FiltrateMainHero(false);
                break;
            case GuideType.Wearequipment:
            case GuideType.FuWenZiDong:
                _heroId = FiltrateMainHero(false);
                break;
            case GuideType.None:
                break;
            default:
                _heroId = 113;
                break;
        }
        return _heroId;
    }

    /// <summary>
    /// true :战斗力最大武将 false : 默认武将
    /// </summary>
    int FiltrateMainHero(bool IsFightMax)
    {
        List<int> boHeroList = BizHero.SortOriginalHeroList();
        if (IsFightMax == false)
        {
            if (BizHero.IsHeroActived(111))
            {
                return 111;
            }
            else if (BizHero.IsHeroActived(120))
            {
                return 120;
            }
            else if (BizHero.IsHeroActived(129))
            {
                return 129;
            }
        }
        else
        {
            if (boHeroList != null && boHeroList.Count > 0)
            {
                return boHeroList[0];
            }
        }
        return 113;
    }

    /// <summary>
    /// Only in a level challenge, reports a fixed code for challenges 1001, 1005 and 1007 to the
    /// Guide/index path of the PHP URL; other challenges send nothing.
    /// </summary>
    public void SellingPoint()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            RefChallenge _refchallenge = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
            switch (_refchallenge.id)
            {
                case 1001:
                    UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70116);
                    break;
                case 1005:
                    UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 71301);
                    break;
                case 1007://第一次爬塔
                    UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 71701);
                    break;
            }
        }
    }

    /// <summary>
    /// 受到战斗胜利的判断之后调用指引
    /// </summary>
    public GuideType BattleVictoryCheckGuide()
    {
        if (!IsGuideStepFinished(GuideType.FightToLevel1))
        {
            return GuideType.FightToLevel1Over;
        }
        if (IsLevel2Over() && Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            // The super-armor boss guide is no longer wanted once this marker is returned.
            MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, SuperArmorGuide);
            return GuideType.FightToLevel2Over;
        }
        if (!IsGuideStepFinished(GuideType.FightToLevel3))
        {
            return GuideType.FightToLevel3Over;
        }

        if (!IsGuideStepFinished(GuideType.FightToLevel4))
        {
            return GuideType.FightToLevel4Over;
        }
        if (IsLevel5Over() && Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            return GuideType.FightToLevel5Over;
        }
        if (IsHaveChestAward() && Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            return GuideType.FightToLevel6Over;
        }
        if (IsEquipmentGuide())
        {
            return GuideType.FightToLevelOverGeneral;
        }
        if (IsGoNewUgcFightTo1())
        {
            return GuideType.FightToLevelOverGeneral;
        }

        if (IsUgcFightToGold())
        {
            return GuideType.FightToLevelOverGeneral;
        }

        if (IsShowUgcTip())
        {
            return GuideType.FightToLevelOverGeneral;
        }

        if (IsOpenHeroStar() && Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            return GuideType.ShengXingStart;
        }
        return GuideType.None;
    }

    /// <summary>
    /// Applies only in a Tower dungeon while Wearequipment is unfinished. When
    /// CatGameGuide.IsWearequipment returns true the step is saved and false returned; otherwise
    /// isEquipmentGuide is set and true returned.
    /// </summary>
    public bool IsEquipmentGuide()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower && !IsGuideStepFinished(GuideType.Wearequipment))
        {
            ITowerModel _towerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            RefTower _refTower = RefTower.GetRefdata(_towerModel.GetFightTowerId());
            if (CatGameGuide.IsWearequipment())
            {
                SavePoint(GuideType.Wearequipment);
                return false;
            }
            isEquipmentGuide = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// An active hero 110 marks DiamondFlashCard finished and returns false; otherwise it is true
    /// only between starring challenge 1005 and starring 1006.
    /// </summary>
    private bool IsGoDiamondFlashCard()
    {
        if (!IsGuideStepFinished(GuideType.DiamondFlashCard))
        {
            if (!BizHero.IsHeroActived(110))//幻梦神殿是否解锁
            {
                ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                bool _result = _chaptetModel.GetChallengeStarData(1005) > 0 && !(_chaptetModel.GetChallengeStarData(1006) > 0);
                return _result;
            }
            else
            {
                SavePoint(GuideType.DiamondFlashCard);
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    #region 关卡指引
    /// <summary>
    /// Reads the FightToLevel5Over bit but does not set it; true between starring 1005 and 1006
    /// while hero 110 is not active.
    /// </summary>
    private bool IsLevel5Over()
    {
        if (!IsGuideStepFinished(GuideType.FightToLevel5Over))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (_chaptetModel.GetChallengeStarData(1005) > 0 && _chaptetModel.GetChallengeStarData(1006) <= 0 && !BizHero.IsHeroActived(110))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True between starring challenge 1002 and starring 1003 while FightToLevel2Over is
    /// unfinished; nothing is saved.
    /// </summary>
    private bool IsLevel2Over()
    {
        if (!IsGuideStepFinished(GuideType.FightToLevel2Over))
        {
            ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (_chaptetModel.GetChallengeStarData(1002) > 0 && _chaptetModel.GetChallengeStarData(1003) <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True while challenge 1001 has no stars.
    /// </summary>
    public bool IsGuideCustomsFirst()//引导关检查怪物展示界面
    {
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        return _chaptetModel.GetChallengeStarData(1001) <= 0;
    }

    /// <summary>
    /// The challenge id comes from GuideAutoID, and 0 is used when that setting is missing.
    /// </summary>
    public bool IsOpenAotoFight()//引导关自动战斗指引检查
    {
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        return _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("GuideAutoID", 0)) > 0;
    }

    public bool IsViewOpen()
    {
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        return _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("GuideViewOpenID", 0)) > 0;
    }
    #endregion

    #endregion

    #region 战斗玩法指引
    /// <summary>
    /// Guide-time permissions: GuideSkill sets a flag true once an enemy is in range for that
    /// skill, its init step sets it false, and UnitGuideAdd clears all of them;
    /// IsSkillInGuideCanUse ORs them with the permanent unlock.
    /// </summary>
    bool IsMobaSkill01CanUse = false;// 判断MOBA技能1是否可用
    bool IsMobaSkill02CanUse = false;// 判断MOBA技能2是否可用
    bool IsRageSkill01CanUse = false;// 判断怒气技能一是否可用
    bool IsRageSkill02CanUse = false;// 判断怒气技能二是否可用
    bool IsRageSkill03CanUse = false;// 判断怒气技能三是否可用
    bool IsSpecialSkillCanUse = false;// 判断特殊技能是否可用
    bool IsTeamSkillCanUse = false;// 判断组合技能是否可用
    /// <summary>
    /// Skill that GuideSkill is waiting to teach; each starter sets it, and StopCommonAttackGuild
    /// resets it to None.
    /// </summary>
    GuideSkillType guideTypeSkill = GuideSkillType.None;
    /// <summary>
    /// Team energy given to the player when the team-skill guide triggers, read from
    /// CanUseTeamSkillEnergyLimit.
    /// </summary>
    int maxEnergy = 0;
    /// <summary>
    /// False makes the next GuideSkill tick reload the skill and range; each starter clears it
    /// before adding GuideSkill.
    /// </summary>
    private bool GuidelastInit = false;
    /// <summary>
    /// Range handed to the nearest-enemy search: (Distance_f × 0.0001) squared plus a margin.
    /// Distance_f 20000 gives 2, squared 4, plus 8 for normal attack gives 12.
    /// </summary>
    private float GuideAlertRange = 0;
    RefSkill skill = null;
    /// <summary>
    /// Button added to the boss blood bar by StarOpenSuperArmorGuide so it can be tapped;
    /// StopSuperArmorGuide removes its listener and destroys it.
    /// </summary>
    Button SuperArmorBtn = null;
    /// <summary>
    /// Effect from StartSwitchTeammate, kept so StopSwitchGuild can clear its callback.
    /// </summary>
    UnscaledTimeEffect unscaledTimeEffect = null;
    /// <summary>
    /// Clears every guide-time skill permission and stops GuideSkill polling; guideTypeSkill keeps
    /// its value.
    /// </summary>
    public void UnitGuideAdd()
    {
        IsMobaSkill01CanUse = false;
        IsMobaSkill02CanUse = false;
        IsRageSkill01CanUse = false;
        IsRageSkill02CanUse = false;
        IsRageSkill03CanUse = false;
        IsSpecialSkillCanUse = false;
        IsTeamSkillCanUse = false;
        GameTimer.Instance.UpdateCallBack.Del(GuideSkill);

    }

    /// <summary>
    /// Handler for ActorSuperArmorEmpty with the actor as the first argument, active only in a
    /// level challenge with a current boss. A dead boss stops the guide and unregisters. While
    /// challenge 1002 has no stars and the actor is the boss, the guide starts and the handler
    /// unregisters, so it runs once. Other actors leave it registered.
    /// </summary>
    private void SuperArmorGuide(params object[] _objs)
    {
        var _actor = _objs[0] as ActorInfo;
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge)
            return;
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        if (_stage != null && _stage.CurBoss != null)
        {
            if (_stage.CurBoss.IsDead())
            {
                StopSuperArmorGuide();
                MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, SuperArmorGuide);
            }
            else
            {
                ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
                if (_chaptetModel.GetChallengeStarData(1002) <= 0 && _actor == _stage.CurBoss)
                {
                    StarOpenSuperArmorGuide();
                    MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, SuperArmorGuide);
                }
            }
        }
    }

    /// <summary>
    /// Registered in Init; in a level challenge while challenge 1001 has no stars, it starts
    /// polling for the special-skill guide. Removing before adding keeps GuideSkill in the timer
    /// list only once.
    /// </summary>
    private void SpecialSkillGuide(params object[] _objs)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge)
            return;
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        if (_chaptetModel.GetChallengeStarData(1001) <= 0)
        {
            GuidelastInit = false;
            guideTypeSkill = GuideSkillType.SpecialSkill;
            GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
            GameTimer.Instance.UpdateCallBack.Add(GuideSkill);
        }
    }

    /// <summary>
    /// Dispatches stage guide events by id. Each case checks that the current challenge is the
    /// right one and has no stars yet, so replaying a cleared stage does nothing. A current dungeon
    /// stage with a Challenge is required; _stage is null for stages that are not single-player.
    /// </summary>
    public void OpenCustomsGuide(int _id)
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.LevelChallenge)
            return;
        RefChallenge _refchallenge = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        SinglePlayerDungeonStage _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        switch (_id)
        {
            // 普通攻击引导
            case 1110001:
                {
                    if (_stage != null)
                    {
                        _stage.ClosedJoyGuild();
                        _stage.HideMoveGuidanceArrow();
                    }
                    if (_refchallenge.id == 1001 && _chaptetModel.GetChallengeStarData(1001) <= 0)
                    {
                        GuidelastInit = false;
                        guideTypeSkill = GuideSkillType.NormalAttack;
                        GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                        GameTimer.Instance.UpdateCallBack.Add(GuideSkill);
                    }
                    break;
                }
            // 摩巴斯技能引导
            case 1110002:
                {
                    if (_refchallenge.id == 1001 && _chaptetModel.GetChallengeStarData(1001) <= 0)
                    {
                        // Closes the still-open normal attack guide, which also restores time
                        // scale 1, before the next skill guide takes over.
                        if (guideTypeSkill == GuideSkillType.NormalAttack)
                        {
                            StopCommonAttackGuild();
                        }
                        GuidelastInit = false;
                        guideTypeSkill = GuideSkillType.MobaSkill;
                        GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                        GameTimer.Instance.UpdateCallBack.Add(GuideSkill);
                    }
                    break;
                }
            // 怒气技能引导
            case 1110003:
                {
                    if (_refchallenge.id == 1001 && _chaptetModel.GetChallengeStarData(1001) <= 0)
                    {
                        GuidelastInit = false;
                        guideTypeSkill = GuideSkillType.RageSkill;
                        GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                        GameTimer.Instance.UpdateCallBack.Add(GuideSkill);
                    }
                    break;
                }
            // 特殊技能引导
            case 1110004:
                {
                    if (_refchallenge.id == 1001 && _chaptetModel.GetChallengeStarData(1001) <= 0)
                    {
                        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70108);
                    }
                    break;
                }
            case 1020008:
                {
                    int _guideValue = RefGeneral.GetIntValue("SwitchTeammateID", 0);
                    if (_refchallenge.id == _guideValue && _chaptetModel.GetChallengeStarData(_guideValue) <= 0)
                    {
                        var _second = Singleton<PlayerMgr>.Instance.GetSecondHero();
                        // The switch guide needs a second hero on the field; without one nothing
                        // is shown.
                        if (_second != null)
                        {
                            StartSwitchTeammate();
                        }
                    }
                    break;
                }
            case 1020006://法阵指引
                {
                    if (_refchallenge.id == RefGeneral.GetIntValue("GuideViewOpenID", 0) && _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("GuideViewOpenID", 0)) <= 0)
                    {
                        StartViewOpen();
                    }
                    break;
                }
            case 1030005://BOSS技能
                {
                    int bossId = RefGeneral.GetIntValue("GuideSuperArmor", 0);
                    if (_refchallenge.id == bossId && _chaptetModel.GetChallengeStarData(bossId) <= 0)
                    {
                        // Unregistering first keeps only one SuperArmorGuide subscription if the
                        // event repeats.
                        MsgSender.UnregisterMsg(SendType.ActorSuperArmorEmpty, SuperArmorGuide);
                        MsgSender.RegisterMsg(SendType.ActorSuperArmorEmpty, SuperArmorGuide);
                    }
                    break;
                }
            case 1050001://点击获得金闪卡
                {
                    if (_refchallenge.id == 1005 && _chaptetModel.GetChallengeStarData(1005) <= 0)
                    {
                        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 71300);
                    }
                    break;
                }
            case 1080001://自动战斗
                {
                    if (_refchallenge.id == 1006 && _chaptetModel.GetChallengeStarData(1006) <= 0)
                    {
                        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 71500);
                    }
                    break;
                }
            case 1090001://爬塔1
                {
                    if (_refchallenge.id == 1007 && _chaptetModel.GetChallengeStarData(1007) <= 0)
                    {
                        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 71700);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Starts polling for the team-skill guide, the same way OpenCustomsGuide starts the others.
    /// </summary>
    public void StartTeamSkill()
    {
        GuidelastInit = false;
        guideTypeSkill = GuideSkillType.TeamSkill;
        GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
        GameTimer.Instance.UpdateCallBack.Add(GuideSkill);
    }

    /// <summary>
    /// A skill button is usable when its guide flag is set or its unlock challenge has stars; ids
    /// come from settings, with 0 when a setting is missing. SpecialSkill is always usable and any
    /// other category is not.
    /// </summary>
    public bool IsSkillInGuideCanUse(SkillCategory _skillCategory)
    {
        ChapterModel _chaptetModel = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        switch (_skillCategory)
        {
            case SkillCategory.MobaSkill01:
                return IsMobaSkill01CanUse || _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("MOBA1SkillUnlock", 0)) > 0;
            case SkillCategory.MobaSkill02:
                return IsMobaSkill02CanUse || _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("MOBA2SkillUnlock", 0)) > 0;
            case SkillCategory.RageSkill01:
                return IsRageSkill01CanUse || _chaptetModel.GetChallengeStarData(1001) > 0; //1001这个技能默认解锁
            case SkillCategory.RageSkill02:
                return IsRageSkill02CanUse || _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("RageSkill2Unlock", 0)) > 0;
            case SkillCategory.RageSkill03:
                return IsRageSkill03CanUse || _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("RageSkill3Unlock", 0)) > 0;
            case SkillCategory.TeamSkill:
                return IsTeamSkillCanUse || _chaptetModel.GetChallengeStarData(RefGeneral.GetIntValue("ComboSkillUnlock", 0)) > 0;
            case SkillCategory.SpecialSkill://魔女特殊可以特殊处理、
                return true;
        }
        return false;
    }

    /// <summary>
    /// Per-frame timer callback. It skips while there is no single-player stage or during show time
    /// or animation. The first tick after a start loads the skill and range. When the nearest enemy
    /// is in range and the player has a handler for the skill, the matching guide starts and the
    /// callback removes itself, so it fires once. Without a handler it keeps polling.
    /// </summary>
    void GuideSkill(float _deltaTimie)
    {
        var _player = Singleton<PlayerMgr>.Instance.GetMainHero();
        SinglePlayerDungeonStage _stage = Singleton<StageMgr>.Instance.Stage as SinglePlayerDungeonStage;
        if (_stage == null || _stage.InShowTime.Value || _stage.IsPlayAnimation)
            return;
        if (_player != null)
        {
            if (!GuidelastInit)
            {
                skill = null;
                switch (guideTypeSkill)
                {
                    case GuideSkillType.NormalAttack:
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.normalAttack[0]);
                        GuideAlertRange = skill.Distance_f * 0.0001f * (skill.Distance_f * 0.0001f) + 8f;
                        break;
                    case GuideSkillType.RageSkill:
                        IsRageSkill01CanUse = false;
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.RageSkill_1_Ids[0]);
                        GuideAlertRange = skill.Distance_f * 0.0001f * (skill.Distance_f * 0.0001f) + 5f;
                        break;
                    case GuideSkillType.RageSkill2:
                        IsRageSkill02CanUse = false;
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.RageSkill_1_Ids[1]);
                        GuideAlertRange = skill.Distance_f * 0.0001f * (skill.Distance_f * 0.0001f) + 5f;
                        break;
                    case GuideSkillType.RageSkill3:
                        IsRageSkill03CanUse = false;
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.RageSkill_1_Ids[2]);
                        GuideAlertRange = skill.Distance_f * 0.0001f * (skill.Distance_f * 0.0001f) + 5f;
                        break;
                    case GuideSkillType.MobaSkill:
                        IsMobaSkill01CanUse = false;
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.mobaSkillIds[0]);
                        GuideAlertRange = skill.Distance_f * 0.0001f * (skill.Distance_f * 0.0001f) + 5f;
                        break;
                    case GuideSkillType.MobaSkill2:
                        IsMobaSkill02CanUse = false;
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.mobaSkillIds[1]);
                        GuideAlertRange = skill.Distance_f * 0.0001f * (skill.Distance_f * 0.0001f) + 5f;
                        break;
                    case GuideSkillType.TeamSkill:
                        IsTeamSkillCanUse = false;
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.TeamSkillId);
                        // A fixed large range, so the team-skill guide triggers on almost any
                        // enemy and needs no skill handler.
                        GuideAlertRange = 10000f;
                        maxEnergy = RefGeneral.GetIntValue("CanUseTeamSkillEnergyLimit", 0);
                        break;
                    case GuideSkillType.SpecialSkill:
                        IsSpecialSkillCanUse = false;
                        skill = RefSkill.GetRefData(_player.ActorData.Refdata.OffsettingSkillId);
                        // A margin of 300 instead of 5, so the special-skill guide triggers at a
                        // much greater distance.
                        GuideAlertRange = skill.Distance_f * 0.0001f * (skill.Distance_f * 0.0001f) + 300f;
                        break;
                }
                GuidelastInit = true;
            }


            List<ActorInfo> _enemyList = _stage.BattleMgr.GetOtherGroupActorList(_player.ActorData.GroupID, false);
            if (_stage is SinglePlayerDungeonStage && _stage.InShowTime.Value == true)
            {
                return;
            }
            ActorInfo _enemy = BaseBattleManager.GetActorByMinDistanceHit(_enemyList, _player.ActorData.Position, GuideAlertRange);
            if (_enemy != null)
            {
                ISkillInputHandler _inputHandlerRef = null;
                switch (guideTypeSkill)
                {
                    case GuideSkillType.NormalAttack:
                        {
                            if (skill != null)
                            {
                                _inputHandlerRef = _player.GetSkillHandler(skill.Id);
                                if (_inputHandlerRef != null)
                                {
                                    StartCommonAttackGuild();
                                    GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                                }
                            }
                            break;
                        }
                    case GuideSkillType.RageSkill:
                        {
                            // The permission is set before the handler check, so the skill is
                            // already usable on ticks where the guide does not yet open.
                            IsRageSkill01CanUse = true;
                            if (skill != null)
                            {
                                _inputHandlerRef = _player.GetSkillHandler(skill.Id);
                                if (_inputHandlerRef != null)
                                {
                                    StartRageSkillGuild("$NoviceFury", SkillCategory.RageSkill01);
                                    GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                                }
                            }
                            break;
                        }
                    case GuideSkillType.RageSkill2:
                        {
                            IsRageSkill02CanUse = true;
                            if (skill != null)
                            {
                                _inputHandlerRef = _player.GetSkillHandler(skill.Id);
                                if (_inputHandlerRef != null)
                                {
                                    _player.ActorData.Rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling02", 0);
                                    StartRageSkillGuild("RageSkill2_1", SkillCategory.RageSkill02);
                                    GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                                }
                            }
                            break;
                        }
                    case GuideSkillType.RageSkill3:
                        {
                            IsRageSkill03CanUse = true;
                            if (skill != null)
                            {
                                _inputHandlerRef = _player.GetSkillHandler(skill.Id);
                                if (_inputHandlerRef != null)
                                {
                                    StartRageSkillGuild("RageSkill3_1", SkillCategory.RageSkill03);
                                    GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                                }
                            }
                            break;
                        }
                    case GuideSkillType.MobaSkill:
                        {
                            IsMobaSkill01CanUse = true;
                            if (skill != null)
                            {
                                _inputHandlerRef = _player.GetSkillHandler(skill.Id);
                                if (_inputHandlerRef != null)
                                {
                                    StartMoba1Guild();
                                    GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                                }
                            }
                            break;
                        }
                    case GuideSkillType.MobaSkill2:
                        {
                            IsMobaSkill02CanUse = true;
                            if (skill != null)
                            {
                                _inputHandlerRef = _player.GetSkillHandler(skill.Id);
                                if (_inputHandlerRef != null)
                                {
                                    StartMoba2Guild();
                                    GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                                }
                            }
                            break;
                        }
                    case GuideSkillType.TeamSkill:
                        {
                            // Fills team energy to the configured limit so the highlighted team
                            // skill can be used at once.
                            TeamSkillManager.Instance.TeamEnergy = maxEnergy;
                            IsTeamSkillCanUse = true;
                            if (skill != null)
                            {
                                StartTeamSkillGuild();
                                GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                            }
                            break;
                        }
                    case GuideSkillType.SpecialSkill:
                        {
                            IsSpecialSkillCanUse = true;
                            if (skill != null)
                            {
                                _inputHandlerRef = _player.GetSkillHandler(skill.Id);
                                if (_inputHandlerRef != null)
                                {
                                    // The player turns to a fixed facing and UI raycasts are shut
                                    // off; StartSpecialSkillGuild turns them back on after its
                                    // one-second wait.
                                    _player.FaceDirectionImmediately(90f);
                                    SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpRaycaster();
                                    CoDelegator.Coroutine(StartSpecialSkillGuild());
                                    GameTimer.Instance.UpdateCallBack.Del(GuideSkill);
                                }
                            }
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Lets the highlighted button ignore raycasts for _time seconds, then restores them and sets
    /// time scale 0; nothing is frozen if no button was set at the start. The button reference is
    /// cleared at the end. Even a zero wait yields one frame.
    /// </summary>
    private IEnumerator TimeScaleZero(float _time = 0.2f)
    {
        IgnoreRaycast _temp = null;
        if (guideButton != null)
        {
            _temp = guideButton.AddComponentEx<IgnoreRaycast>();
        }
        yield return new WaitForSeconds(_time);
        if (_temp != null)
        {
            _temp.Destroy();
            CatGame.CurrentTimeScale = 0;
        }
        guideButton = null;
    }

    /// <summary>
    /// 开启战斗创建技能按钮
    /// </summary>
    /// <param name="_list"></param>
    public void ActiveSkillButton(List<int> _list)
    {
        MsgSender.SendMsg(SendType.SetBattleWinSkillButtonActive, _list);

        ActiveButtonList.Clear();
        ActiveButtonList.AddRange(_list);
    }

    /// <summary>
    /// Hides the second hero slot in the battle window by path.
    /// </summary>
    public void HideSwitchTeammate()
    {
        GameObject Go_Hero_02 = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_02").gameObject;
        Go_Hero_02.SetActive(false);
    }

    //指引关引导界面视角缩放监听
    public void StartViewOpen()
    {
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70804);
        Button _Btn_view = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/BattleWin/Btn_CameraZoom").GetComponent<Button>();
        _Btn_view.gameObject.SetActive(true);
        _Btn_view.onClick.AddListener(StopStartViewOpen);
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("GuideViewOpen"));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        guideButton = _Btn_view.gameObject;
        Singleton<SFXPlay>.Instance.PlayUIEffect(_Btn_view.gameObject, "E_UI_NewbieGuide_1", 1f, true);

        CoDelegator.Coroutine(TimeScaleViewOpen());
    }

    private IEnumerator TimeScaleViewOpen()
    {
        yield return new WaitForSeconds(5f);
        StopStartViewOpen();
    }

    private void StopStartViewOpen()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        Button _Btn_view = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/BattleWin/Btn_CameraZoom").GetComponent<Button>();
        Singleton<SFXPlay>.Instance.Stop(_Btn_view.gameObject);
        _Btn_view.onClick.RemoveListener(StopStartViewOpen);
        guideButton = null;
    }

    //Boss引导界面
    public void StarOpenSuperArmorGuide()
    {
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70603);
        var _bossArmor = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/BattleWin/Go_BloodLayout");
        if (_bossArmor != null)
        {
            NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("SuperArmorGuide"));
            Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
            SuperArmorBtn = _bossArmor.AddMissingComponent<Button>();
            SuperArmorBtn.onClick.AddListener(StopSuperArmorGuide);
            var tt = Singleton<SFXPlay>.Instance.PlayUIEffect(_bossArmor.gameObject, "E_UI_NewbieGuide_1", 1f, true);
            tt.transform.localPosition = new Vector3(0f, -70f, 0f);
            Singleton<SFXPlay>.Instance.PlayUIEffect(_bossArmor.gameObject, "E_WeaponEvolution_2_1", 1f, true);
            guideButton = _bossArmor.gameObject;
            var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
            if (_stage != null)
            {
                _stage.StartBlackDrop();
            }
        }
        CoDelegator.Coroutine(TimeStopSuperArmorGuide());
    }
    private IEnumerator TimeStopSuperArmorGuide()
    {
        yield return new WaitForSeconds(3f);
        StopSuperArmorGuide();
    }
    /// <summary>
    /// Acts only while guideButton is set and clears it at the end, so whichever of the click or
    /// the 3-second timer comes second does nothing.
    /// </summary>
    private void StopSuperArmorGuide()
    {
        if (guideButton != null)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
            var _bossArmor = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/BattleWin/Go_BloodLayout");
            if (_bossArmor != null)
            {
                Singleton<SFXPlay>.Instance.Stop(_bossArmor.gameObject);
            }
            if (SuperArmorBtn != null)
            {
                SuperArmorBtn.onClick.RemoveListener(StopSuperArmorGuide);
                SuperArmorBtn.Destroy();
                SuperArmorBtn = null;
            }
            var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
            if (_stage != null)
            {
                _stage.StopBlackDrop();
            }
            guideButton = null;
        }
    }

    //切换队友
    public void StartSwitchTeammate()
    {
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70803);
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("ChangeHero_1"));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        GameObject go_Hero_02 = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_02").gameObject;
        go_Hero_02.SetActive(true);
        Button btn_SwitchHero = UGUITool.GetChildControl<Button>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_02/Img_IconMask/Img_Icon");
        this.unscaledTimeEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(btn_SwitchHero.gameObject, "E_UI_NewbieGuide_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        this.unscaledTimeEffect.GuideCallBack(SwitchButton_OnClick);
        Singleton<SFXPlay>.Instance.PlayUIEffect(btn_SwitchHero.gameObject, "E_WeaponEvolution_2_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        btn_SwitchHero.onClick.AddListener(SwitchButton_OnClick);
        SinglePlayerDungeonStage _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StartBlackDrop();
        guideButton = btn_SwitchHero.gameObject;
        CoDelegator.Coroutine(TimeScaleZero(0f));
    }

    private void SwitchButton_OnClick()
    {
        StopSwitchGuild();
    }

    /// <summary>
    /// Restores time scale 1 and undoes what StartSwitchTeammate set up; it relies on the effect
    /// stored by that method.
    /// </summary>
    void StopSwitchGuild()
    {
        unscaledTimeEffect.CleanCallBack();
        unscaledTimeEffect = null;
        CatGame.CurrentTimeScale = 1;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        Button btn_SwitchHero = UGUITool.GetChildControl<Button>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroInfo/Go_Hero_02/Img_IconMask/Img_Icon");
        Singleton<SFXPlay>.Instance.Stop(btn_SwitchHero.gameObject);
        btn_SwitchHero.onClick.RemoveListener(SwitchButton_OnClick);

        SinglePlayerDungeonStage _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StopBlackDrop();
    }

    //特殊指引战斗技能
    private IEnumerator StartSpecialSkillGuild()
    {
        yield return new WaitForSeconds(1f);
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70110);
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Btn_Quit").gameObject);
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("$SpecialSkill"));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        var _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnSpecialSkill;
        _skillBtn.gameObject.SetActive(true);
        var _unscaledTimeEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_UI_NewbieGuide_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _unscaledTimeEffect.GuideCallBack(SpecialSkillButton_OnClick);
        Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_WeaponEvolution_2_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _skillBtn.onClick.RemoveAllListeners();
        _skillBtn.onClick.AddListener(SpecialSkillButton_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StartBlackDrop();
        guideButton = _skillBtn.gameObject;
        _stage.SetMobaSkill(true, SkillCategory.SpecialSkill);
        CoDelegator.Coroutine(TimeScaleZero(0f));
    }

    private void SpecialSkillButton_OnClick()
    {
        StopSpecialSkillGuild();
    }

    /// <summary>
    /// Mirrors StartSpecialSkillGuild: restores raycasts, time scale 1, effects and darkening, and
    /// removes the guide listener.
    /// </summary>
    private void StopSpecialSkillGuild()
    {
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Btn_Quit").gameObject);
        CatGame.CurrentTimeScale = 1;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        var _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnSpecialSkill;
        Singleton<SFXPlay>.Instance.Stop(_skillBtn.gameObject);
        _skillBtn.onClick.RemoveListener(SpecialSkillButton_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StopBlackDrop();
    }

    //指引组合技
    public void StartTeamSkillGuild()
    {
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70114);
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        var _teamSkill = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NormalPanel/BattleWin/Go_TeamSkill").gameObject;
        _teamSkill.gameObject.SetActive(true);
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("$NoviceUltimate"));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        var _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnTeamSkill;
        _skillBtn.gameObject.SetActive(true);
        var _unscaledTimeEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_UI_NewbieGuide_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _unscaledTimeEffect.GuideCallBack(TeamSkillButton_OnClick);
        _skillBtn.onClick.AddListener(TeamSkillButton_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StartBlackDrop();
        guideButton = _skillBtn.gameObject;
        CoDelegator.Coroutine(TimeScaleZero(0.2f));
    }

    /// <summary>
    /// Restores hero info raycasts, time scale and darkening, and removes the team-skill click
    /// listener.
    /// </summary>
    private void StopTeamSkillGuild()
    {
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        CatGame.CurrentTimeScale = 1;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        var _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnTeamSkill;
        Singleton<SFXPlay>.Instance.Stop(_skillBtn.gameObject);
        _skillBtn.onClick.RemoveListener(TeamSkillButton_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StopBlackDrop();
    }

    private void TeamSkillButton_OnClick()
    {
        StopTeamSkillGuild();
    }

    //指引摩巴斯技能二
    public void StartMoba2Guild()
    {
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        FMODUnity.RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_4");
        HeroSkillControl _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnSkill02;
        _skillBtn.onClick.AddListener(Moba2Button_OnClick);
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("$NoviceMOBA2"));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        var _unscaledTimeEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_UI_NewbieGuide_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _unscaledTimeEffect.GuideCallBack(Moba2Button_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StartBlackDrop();
        guideButton = _skillBtn.gameObject;
        _stage.SetMobaSkill(true, SkillCategory.MobaSkill02);
        CoDelegator.Coroutine(TimeScaleZero(0f));
    }

    private void Moba2Button_OnClick()
    {
        StopMoba2Guild();
    }

    private void StopMoba2Guild()
    {
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        CatGame.CurrentTimeScale = 1;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        HeroSkillControl _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnSkill02;
        Singleton<SFXPlay>.Instance.Stop(_skillBtn.gameObject);
        _skillBtn.onClick.RemoveListener(Moba2Button_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StopBlackDrop();
    }

    //指引摩巴斯技能一
    public void StartMoba1Guild()
    {
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70104);
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        FMODUnity.RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_3");
        HeroSkillControl _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnSkill01;
        _skillBtn.gameObject.SetActive(true);
        _skillBtn.onClick.AddListener(Moba1Button_OnClick);
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("$NoviceMOBA1"));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        var _unscaledTimeEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_UI_NewbieGuide_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _unscaledTimeEffect.GuideCallBack(Moba1Button_OnClick);
        Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_WeaponEvolution_2_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StartBlackDrop();
        _stage.SetMobaSkill(true, SkillCategory.MobaSkill01);
        guideButton = _skillBtn.gameObject;
        CoDelegator.Coroutine(TimeScaleZero(0f));
    }

    private void Moba1Button_OnClick()
    {
        StopMoba1Guild();
    }

    /// <summary>
    /// Besides undoing StartMoba1Guild, it makes the second MOBA skill button visible.
    /// </summary>
    private void StopMoba1Guild()
    {
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        CatGame.CurrentTimeScale = 1;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        HeroSkillControl _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnSkill01;
        Button _skillBtn2 = _skillControl.btnSkill02;
        _skillBtn2.gameObject.SetActive(true);
        Singleton<SFXPlay>.Instance.Stop(_skillBtn.gameObject);
        _skillBtn.onClick.RemoveListener(Moba1Button_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StopBlackDrop();
    }

    //指引怒气技能
    private void StartRageSkillGuild(string _content, SkillCategory _skillCategory)
    {
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Btn_Quit").gameObject);
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        FMODUnity.RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_7");
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang(_content));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        var _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnRageSkill1;
        _skillBtn.gameObject.SetActive(true);
        _skillControl.btnRageSkill2.gameObject.SetActive(true);
        _skillControl.btnRageSkill3.gameObject.SetActive(true);
        _skillControl.Pgb_RageBar.gameObject.SetActive(true);

        Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.Rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling01", 0);

        var _unscaledTimeEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_UI_NewbieGuide_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _unscaledTimeEffect.GuideCallBack(RageSkillButton_OnClick);
        Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_WeaponEvolution_2_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _skillBtn.onClick.AddListener(RageSkillButton_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StartBlackDrop();
        guideButton = _skillBtn.gameObject;
        _stage.SetMobaSkill(true, _skillCategory);
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70106);
        CoDelegator.Coroutine(TimeScaleZero(0.2f));
    }

    /// <summary>
    /// Restores raycasts on quit and hero info, time scale 1 and darkening, and removes the rage
    /// click listener.
    /// </summary>
    private void StopRageSkillGuild()
    {
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Btn_Quit").gameObject);
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        CatGame.CurrentTimeScale = 1;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        HeroSkillControl _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnRageSkill1;
        Singleton<SFXPlay>.Instance.Stop(_skillBtn.gameObject);
        _skillBtn.onClick.RemoveListener(RageSkillButton_OnClick);
        var _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as SinglePlayerDungeonStage;
        _stage.StopBlackDrop();
    }

    private void RageSkillButton_OnClick()
    {
        StopRageSkillGuild();
    }

    //指引普通技能
    private void StartCommonAttackGuild()
    {
        UGUITool.IgnoreRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        FMODUnity.RuntimeManager.PlayOneShot("event:/novice_vocal/Novice_2");
        var _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnCommonAttack;
        var _unscaledTimeEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_skillBtn.gameObject, "E_UI_NewbieGuide_1", 1f, true).AddMissingComponent<UnscaledTimeEffect>();
        _unscaledTimeEffect.GuideCallBack(CommonAttackButton_OnClick);
        _skillBtn.onClick.AddListener(CommonAttackButton_OnClick);
        NoviceGuideBiz _bizWin = new NoviceGuideBiz(GameMessage.GetLang("$NoviceAttack"));
        Singleton<UIWindowController>.Instance.OpenWindowSync("NewbieGuideWin", _bizWin);
        UtilGame.SendNoviceStageStepToPHP(Singleton<ThirdPlatformManager>.Instance.GetPHPURL() + "/Guide/index", 70102);
        CatGame.CurrentTimeScale = 0;
    }

    /// <summary>
    /// Also resets guideTypeSkill to None; OpenCustomsGuide checks it before stopping this guide.
    /// </summary>
    private void StopCommonAttackGuild()
    {
        UGUITool.AcceptRaycast(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject.transform.Find("NormalPanel/BattleWin/Go_HeroInfo").gameObject);
        CatGame.CurrentTimeScale = 1;
        Singleton<UIWindowController>.Instance.CloseWindow("NewbieGuideWin");
        var _skillControl = UGUITool.GetChildControl<HeroSkillControl>(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, "NormalPanel/BattleWin/Go_HeroSkill");
        Button _skillBtn = _skillControl.btnCommonAttack;
        Singleton<SFXPlay>.Instance.Stop(_skillBtn.gameObject);
        _skillBtn.onClick.RemoveListener(CommonAttackButton_OnClick);
        guideTypeSkill = GuideSkillType.None;
    }

    private void CommonAttackButton_OnClick()
    {
        StopCommonAttackGuild();
    }
    #endregion

    #region 世界地图上死兆服务器获取的指引奖励
    /// <summary>
    /// Items from the last successful guide reward request; only OnRecv_RequireGuideRewards sets
    /// it.
    /// </summary>
    NetClient.GainItemBatch itemBatch;
    public NetClient.GainItemBatch ItemBatch
    {
        get
        {
            return itemBatch;
        }
        private set
        {
            itemBatch = value;
        }
    }
    /// <summary>
    /// Callback of the most recent request; a new request replaces it, and it is invoked only on
    /// success.
    /// </summary>
    Action<bool> requireGuideRewardsCallBack;

    /// <summary>
    /// Above team level 4 an SDK step is reported, and for reward id 1 a statistics string joining
    /// account, server id and server name is sent. The callback is stored before the request goes
    /// out.
    /// </summary>
    public void RequireGuideRewards(int _id, Action<bool> _callBack)
    {
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value > 4)
        {
            UtilGame.SendNoviceStageStepToSdk(19);
        }
        if (_id == 1)
        {
            Singleton<ThirdPlatformManager>.Instance.statisticalInterface(StringUtil.StringBuild(8,
               ";_;_;", ThirdPlatformConfig.AccountID,
               ";_;_;", ThirdPlatformConfig.ServerID,
               ";_;_;", ThirdPlatformConfig.ServerName));
        }
        requireGuideRewardsCallBack = _callBack;
        ProtoSender.Send_RequireGuideRewards(_id, OnRecv_RequireGuideRewards);
    }
    /// <summary>
    /// On GainItemBatch the items are unpacked, stored and the callback gets true. On OpNg only a
    /// log line is written and the callback is not called. Other codes are ignored.
    /// </summary>
    private void OnRecv_RequireGuideRewards(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.GainItemBatch:
                NetClient.GainItemBatch _itemBatch = new GainItemBatch();
                _protoRecv.UnPack(_itemBatch);
                ItemBatch = _itemBatch;
                if (requireGuideRewardsCallBack != null)
                {
                    requireGuideRewardsCallBack(true);
                }
                CatDebugger.Log("获取引导奖励成功");
                break;
            case InCodes.OpNg:
                CatDebugger.Log("获取引导奖励失败");
                break;
        }
    }
    #endregion

}
