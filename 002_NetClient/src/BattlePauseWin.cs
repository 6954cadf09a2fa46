/*
 * A battle pause window with quit, continue, music and effect volume, and graphics quality
 * controls. OnInitGUI finds the controls once by child path. OnPreOpen copies the current volumes
 * and quality level into them, OnAfterOpen attaches the listeners, and OnPreClose removes them. In
 * battles that are neither Online nor AsyncBattle, opening freezes game time and actors and forces
 * the stage's InShowTime on, and closing sets time and animator speeds back to 1. Quit runs a
 * different exit sequence for each dungeon type, and Escape acts as Continue while the window is
 * opened.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class BattlePauseWin : UIBaseWindow, IEscapeClickHandler
{
    UnityEngine.UI.Button btnQuit;
    UnityEngine.UI.Button btnContinue;

    UnityEngine.UI.Slider sldMuiscVolume;
    UnityEngine.UI.Slider sldSoundEffectVolume;

    UnityEngine.UI.Button btnQualityHigh;
    UnityEngine.UI.Button btnQualityMed;
    UnityEngine.UI.Button btnQualityLow;

    UnityEngine.UI.Image imgCheckmarkHigh;
    UnityEngine.UI.Image imgCheckmarkMed;
    UnityEngine.UI.Image imgCheckmarkLow;

    float backupTimeScale = 1.0f;

    /// <summary>
    /// Holds the stage's InShowTime value as it was when the window opened, so BtnContinue_OnClick
    /// can write it back. It is only set and read under the same offline, non-async condition.
    /// </summary>
    bool recordShow = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnQuit = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_MainFrame/Go_ButtonGrid/Btn_QuitLevel");
        btnContinue = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_MainFrame/Go_ButtonGrid/Btn_ContinueLevel");

        sldMuiscVolume = UGUITool.GetChildControl<Slider>(gameObject, "Go_MainFrame/Go_Music/Pgb_Volime");
        sldSoundEffectVolume = UGUITool.GetChildControl<Slider>(gameObject, "Go_MainFrame/Go_Sound/Pgb_Volime");


        // The numeric suffix sets the mapping: Tog_Quality2 is High, Tog_Quality1 is Med and
        // Tog_Quality0 is Low. Each checkmark below is the matching toggle's Checkmark child.
        btnQualityHigh = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality2");
        btnQualityMed = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality1");
        btnQualityLow = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality0");


        imgCheckmarkHigh = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark");
        imgCheckmarkMed = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality1/Checkmark");
        imgCheckmarkLow = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Go_MainFrame/Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // The controls are synced here, before OnAfterOpen attaches the listeners. Setting slider
        // values at this point therefore does not call SetMusicVolumn or SetSoundEffectVolumn with
        // the values just read.
        CheckVolumn();
        CheckCatQuality();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Listeners are added on every open and removed with RemoveAllListeners in OnPreClose.
        // That pairing keeps reopening the window from stacking duplicate handlers.
        btnQuit.onClick.AddListener(BtnExit_OnClick);
        btnContinue.onClick.AddListener(BtnContinue_OnClick);

        sldMuiscVolume.onValueChanged.AddListener(SliderMuiscVolumn_OnValueChange);
        sldSoundEffectVolume.onValueChanged.AddListener(SliderSoundEffectVolumn_OnValueChange);

        btnQualityHigh.onClick.AddListener(BtnQualityHigh_OnClick);
        btnQualityMed.onClick.AddListener(BtnQualityMed_OnClick);
        btnQualityLow.onClick.AddListener(BtnQualityLow_OnClick);

        // Pausing only applies when the battle is not Online and the dungeon is not AsyncBattle.
        // In those other modes the battle keeps running behind the window.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online
            && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
        {
            // Any active slow-motion effect is stopped before the global time scale is set to 0.
            SingletonMonoBehaviour<PostEffect>.Instance.StopTimeSlow();

            CatGame.CurrentTimeScale = 0f;

            // The previous InShowTime value is saved so Continue can put it back.
            recordShow = Singleton<StageMgr>.Instance.Stage.InShowTime.Value;
            Singleton<StageMgr>.Instance.Stage.InShowTime.Value = true;

            List<ActorInfo> ActorList = new List<ActorInfo>();
            // GetAllActorList fills the caller's list. Each actor has its animation frozen by
            // setting AnimatorSpeed to 0, and path finding is stopped only when the actor uses it
            // and has a PathFindingAI.
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(ActorList);
            for (int i = 0; i < ActorList.Count; i++)
            {
                var item = ActorList[i];
                if (item.Actor.PathFindingAI != null && item.Actor.UsePathFinding) item.Actor.PathFindingAI.Stop();
                item.Actor.AnimatorSpeed = 0;
            }
            ActorList.Clear();
            ActorList = null;
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        // RemoveAllListeners clears every listener on these events, not only the ones this window
        // added.
        btnQuit.onClick.RemoveAllListeners();
        btnContinue.onClick.RemoveAllListeners();

        btnQualityHigh.onClick.RemoveAllListeners();
        btnQualityMed.onClick.RemoveAllListeners();
        btnQualityLow.onClick.RemoveAllListeners();

        sldMuiscVolume.onValueChanged.RemoveAllListeners();
        sldSoundEffectVolume.onValueChanged.RemoveAllListeners();

        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online
            && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
        {
            // The time scale goes back to a fixed 1, not to a value captured at open. Every
            // actor's AnimatorSpeed is also reset to 1, under the same condition as the pause.
            CatGame.CurrentTimeScale = 1f;

            List<ActorInfo> ActorList = new List<ActorInfo>();
            Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllActorList(ActorList);
            for (int i = 0; i < ActorList.Count; i++)
            {
                var item = ActorList[i];
                item.Actor.AnimatorSpeed = 1;
            }
            ActorList.Clear();
            ActorList = null;
        }
    }

    #region 按键事件
    /// <summary>
    /// The quit behaviour depends on the current EDungeonType. Branches such as Tower and the
    /// default report or end the battle and close this window. Others send a quit message or a
    /// network request, or quit the stage directly.
    /// </summary>
    void BtnExit_OnClick()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            // A Tower quit counts as a fight loss: all players' battle data is reported through
            // ITowerModel before the window closes and the stage quits.
            ITowerModel iTowerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            iTowerModel.TowerFightLose(null, Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllPlayerBattleData());
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
            ProcessTowerQuit();
            Singleton<BattleWinMgr>.Instance.StartTiming = true;
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            ITrialModel iTrialModel = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
            // A Trial quit reports a fight loss with all players' battle data, then sends
            // QuitStage.
            iTrialModel.SendTrialFightLoseInfo(null, Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetAllPlayerBattleData());
            MsgSender.SendMsg(SendType.QuitStage);
        }
        else  if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.NewHero)
        {
            MsgSender.SendMsg(SendType.QuitStage);
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr as UGCModuleBattleManager).DoQuitStage();
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            MsgSender.SendMsg(SendType.QuitStage);
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
        {
            // BossInvade and Duelist send the same fight-entrance clear request. The stage is only
            // quit later, in OnResp_DuelistClearFightEntrance.
            NetClient.LogicSession.Instance.Send_DuelistClearFightEntrance(OnResp_DuelistClearFightEntrance);
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Duelist)
        {
            NetClient.LogicSession.Instance.Send_DuelistClearFightEntrance(OnResp_DuelistClearFightEntrance);
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GlobalDungeon)
        {
            // GlobalDungeon clears NetBattleMgr first. The stage is quit only if it is a
            // DungeonStage. Inside the quit callback, MainWin and ResourceWin are opened before
            // _cb is invoked.
            Singleton<NetBattleMgr>.Instance.Clear();
            DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (dungeonStage)
            {
                MainStage.isFirstCreat = false;
                dungeonStage.QuitStage(-1, (System.Action _cb) =>
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
                    _cb();
                });
            }
        }
        else
        {

            // Any other dungeon type sets lastStageData.Id to -1, broadcasts BattleEnd, closes the
            // window, starts BattleWinMgr timing and sets stageData to null.
            if (DungeonStage.lastStageData != null)
            {
                DungeonStage.lastStageData.Id = -1;
            }
        MsgSender.SendMsg(SendType.BattleEnd);
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);


        Singleton<BattleWinMgr>.Instance.StartTiming = true;
        DungeonStage.stageData = null;
        }
    }

    void OnResp_DuelistClearFightEntrance( NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv)
    {
        // OpOk and OpNg both lead to QuitStage, so a rejected clear request still leaves the
        // stage. Any other code sends nothing.
        switch (_protoRecv.InCode)
        {
            case NetClient.InCodes.OpNg:
                MsgSender.SendMsg(SendType.QuitStage);
                break;
            case NetClient.InCodes.OpOk:
                MsgSender.SendMsg(SendType.QuitStage);
                break;
        }
    }

    /// <summary>
    /// InShowTime is restored before the window closes. BattleWinMgr timing is started whether or
    /// not the battle was paused.
    /// </summary>
    void BtnContinue_OnClick()
    {
        // InShowTime is restored under the same condition in which recordShow was captured.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online
            && Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
        {
            Singleton<StageMgr>.Instance.Stage.InShowTime.Value = recordShow;
        }

        Singleton<UIWindowController>.Instance.CloseWindow(GetType().FullName, true);
        Singleton<BattleWinMgr>.Instance.StartTiming = true;
    }

    void SliderMuiscVolumn_OnValueChange(float _value)
    {
        // The slider value is passed straight to SoundManager, which receives it unchanged.
        SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn(_value);
    }

    void SliderSoundEffectVolumn_OnValueChange(float _value)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn(_value);
    }

    void BtnQualityHigh_OnClick()
    {
        // Selecting the level that is already active returns early and changes nothing. Otherwise
        // the new level is applied and the checkmarks are refreshed.
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() == QualityLevel.High)
        {
            return;
        }

        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.High);

        CheckCatQuality();
    }

    void BtnQualityMed_OnClick()
    {
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() == QualityLevel.Med)
        {
            return;
        }

        // Same flow as the High button, for Med.
        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Med);

        CheckCatQuality();
    }

    void BtnQualityLow_OnClick()
    {
        if (Singleton<CatQualitySetting>.Instance.GetQualityLevel() == QualityLevel.Low)
        {
            return;
        }

        // Same flow as the High button, for Low.
        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Low);

        CheckCatQuality();
    }

    void CheckCatQuality()
    {
        // At most one checkmark is shown, the one matching the current level. A level outside
        // High, Med and Low shows none.
        var qualityLevel = Singleton<CatQualitySetting>.Instance.GetQualityLevel();

        imgCheckmarkHigh.gameObject.SetActive(qualityLevel == QualityLevel.High);
        imgCheckmarkMed.gameObject.SetActive(qualityLevel == QualityLevel.Med);
        imgCheckmarkLow.gameObject.SetActive(qualityLevel == QualityLevel.Low);
    }

    void CheckVolumn()
    {
        // The sliders read their values from SoundManager, so the window always opens with the
        // current volumes.
        sldMuiscVolume.value = SingletonMonoBehaviour<SoundManager>.Instance.GetMusicVolumn();
        sldSoundEffectVolume.value = SingletonMonoBehaviour<SoundManager>.Instance.GetSoundEffectVolumn();
    }

    private void ProcessTowerQuit()
    {
        // If the current stage is not a DungeonStage, the cast gives null and no quit or tower
        // refresh happens. QuitStage is passed -1, as in the GlobalDungeon branch.
        DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (dungeonStage)
        {
            dungeonStage.QuitStage(-1, (System.Action __cb) =>
            {
                ITowerModel iTowerModel = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                // After the stage quits, tower info is requested. On success the hero, rune,
                // stage, resource, main and hero list windows are closed and the tower window
                // opens with a new TowerBiz. __cb runs whether or not the request succeeded.
                iTowerModel.RequestTowerInfo((bool _ok) =>
                {
                    if (_ok)
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("RuneOperationWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("StageInfoWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroListWin", true);
                        TowerBiz TowerBiz = new TowerBiz();
                        Singleton<UIWindowController>.Instance.OpenWindow(TowerWin.towerWinName, TowerBiz);

                    }
                    __cb();
                });
            });
        }
    }
    #endregion

    /// <summary>
    /// Escape is treated as Continue only while the window state is Opened, and returns true in
    /// that case. In any other state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnContinue_OnClick();
            return true;
        }
        return false;
    }


}
