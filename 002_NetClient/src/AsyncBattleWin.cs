/*
 * Shows the asynchronous PVP battle overlay: both sides' names and power, two hero panels, a skip
 * button and a match countdown. Widgets are found once in OnInitGUI, and AddSubscribe takes the
 * AsyncBattleBiz and fills the labels from it. OnAfterOpen hooks the skip button and three
 * broadcast messages, opens CountDownWin and starts ShowCountDown. ShowCountDown counts
 * biz.countdown down and ends the stage as a defender win when it reaches zero. OnPreClose undoes
 * the registrations and disposes both hero panels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AsyncBattleWin : UIBaseWindow, IEscapeClickHandler
{
    #region UI define
    GameObject Go_TeamInfo1;
    Text textMyName;
    Text txtMyPower;
    GameObject Go_TeamInfo2;
    Text textPlayerName;
    Text txtPlayPower;
    Button Btn_Skip;
    Text Txt_Countdown;

    readonly System.Collections.Generic.List<ActorInfo> actorInfoList = new System.Collections.Generic.List<ActorInfo>();
    BattleTeamControl Go_HeroInfo1;
    BattleTeamControl Go_HeroInfo2;
    #endregion

 

    AsyncBattleBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_TeamInfo1 = this.transform.Find("Go_TeamInfo1").gameObject;
        textMyName = UGUITool.GetChildControl<Text>(Go_TeamInfo1, "Go_PlayerName/Text_MyName");
        txtMyPower = UGUITool.GetChildControl<Text>(Go_TeamInfo1, "Go_PlayerPower/Text_PlayerPower");

        Go_TeamInfo2 = this.transform.Find("Go_TeamInfo2").gameObject;
        textPlayerName = UGUITool.GetChildControl<Text>(Go_TeamInfo2, "Go_PlayerName/Text_PlayerName");
        txtPlayPower = UGUITool.GetChildControl<Text>(Go_TeamInfo2, "Go_PlayerPower/Text_PlayerPower");

        Btn_Skip = UGUITool.GetChildControl<Button>(this.gameObject, "Btn_Skip");
        Txt_Countdown = UGUITool.GetChildControl<Text>(this.gameObject, "Go_VS/Txt_Countdown");

        Go_HeroInfo1 = UGUITool.GetChildControl<BattleTeamControl>(this.gameObject, "Go_HeroInfo1");
        Go_HeroInfo2 = UGUITool.GetChildControl<BattleTeamControl>(this.gameObject, "Go_HeroInfo2");
      
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The "as" cast gives null if the window was opened with another biz type. InitInfo reads
        // biz straight away, so CurPower and Playinfo must already be set at this point.
        biz = windowBiz as AsyncBattleBiz;
        InitInfo();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Shows a fixed 180-second value before the coroutine runs; ShowCountDown later overwrites
        // the label from biz.countdown.
        Txt_Countdown.text = GameMessage.GetLang("$Win_AsyncBattle_01", TimeUtil.ConvertSecondsToFormatStringMS(180));
    }

    void InitInfo()
    {
        textMyName.text = Singleton<CharacterMgr>.Instance.TeamName.Value;
        txtMyPower.text = biz.CurPower.ToString();
        textPlayerName.text = biz.Playinfo.name;
        txtPlayPower.text = biz.Playinfo.combatPower.ToString();

        Go_HeroInfo1.Init();
        Go_HeroInfo2.Init();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Skip.onClick.AddListener(BtnSkip_OnClick);

        MsgSender.RegisterMsg(SendType.HeroDeformation, OnHeroDeformation);
        MsgSender.RegisterMsg(SendType.HeroActorChange, OnHeroAsyDeformation);
        MsgSender.RegisterMsg(SendType.PVPOVER, StopCountDown);

        Singleton<UIWindowController>.Instance.OpenWindow("CountDownWin");
        // Started by name so that StopCountDown can stop it with the same string when the PVPOVER
        // message arrives.
        StartCoroutine("ShowCountDown");
    }

    void StopCountDown(params object[] _objs)
    {
        StopCoroutine("ShowCountDown");
    }


    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Skip.onClick.RemoveAllListeners();

        MsgSender.UnregisterMsg(SendType.PVPOVER, StopCountDown);
        MsgSender.UnregisterMsg(SendType.HeroDeformation, OnHeroDeformation);
        MsgSender.UnregisterMsg(SendType.HeroActorChange, OnHeroAsyDeformation);

        Go_HeroInfo1.Dispose();
        Go_HeroInfo2.Dispose();

        actorInfoList.Clear();
    }

    void OnHeroDeformation(params object[] _objs)
    {
        // The payload must hold two Actor values at index 0 and 1; null or shorter payloads are
        // ignored. HeroDeformation drives the first hero panel and HeroActorChange drives the
        // second.
        if (_objs != null && _objs.Length >= 2)
        {
            Go_HeroInfo1.HeroDeformation((Actor)_objs[0], (Actor)_objs[1]);
        }
    }

    void OnHeroAsyDeformation(params object[] _objs)
    {
        if (_objs != null && _objs.Length >= 2)
        {
            Go_HeroInfo2.HeroDeformation((Actor)_objs[0], (Actor)_objs[1]);
        }
    }


    IEnumerator ShowCountDown()
    {
        // Gives a three-second delay before the first tick.
        yield return new WaitForSeconds(3);

        while (biz.countdown>0)
        {
            yield  return new WaitForSeconds(1);
            // Each pass waits one second, then decrements and redraws. For example, 180 becomes
            // 179 one second after the opening delay.
            biz.countdown--;

            Txt_Countdown.text = GameMessage.GetLang("$Win_AsyncBattle_01", TimeUtil.ConvertSecondsToFormatStringMS(biz.countdown));
            // At zero the stage is marked DefencerWin before Timeout is called, so Timeout sees
            // that outcome. The cast assumes the current stage is an AsyncBattleDungeonStage.
            if (biz.countdown==0)
            {
                var dungeonStage = Singleton<StageMgr>.Instance.Stage as AsyncBattleDungeonStage;
                dungeonStage.CompleteType.Value=PVPCompleteType.DefencerWin;
                dungeonStage.Timeout();
            }
        }

    }

    void BtnSkip_OnClick()
    {
        // Skipping only broadcasts SKITPVPStage; the window does nothing else itself.
        MsgSender.SendMsg(SendType.SKITPVPStage);
    }

    #region IEscapeClickHandler 接口
    public bool OnEscapeClick()
    {
        // Escape opens the pause window unless it is already open. The method returns false in
        // every case.
        if (this.windowState == WindowState.Opened && !Singleton<UIWindowController>.Instance.IsWindowOpened("BattlePauseWin"))
        {
            BtnQuit_OnClick();
        }
        return false;
    }
    #endregion

    void BtnQuit_OnClick()
    {
        // Ignored while a team skill is casting. Otherwise battle timing is stopped before the
        // pause window opens.
        if (TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            return;
        }
        Singleton<BattleWinMgr>.Instance.StartTiming = false;
        Singleton<UIWindowController>.Instance.OpenWindow("BattlePauseWin");
    }


}
