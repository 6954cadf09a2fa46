/*
 * Drives the in-battle HUD of a UGC battle. OnPreOpen registers the UGCShowMessage handler and
 * chooses whether the timer panels show. It also builds the title from the opponent's name and
 * sets up up to four attack cards, the global skill control and the hero switch control. It
 * subscribes card buttons to the stage's show-time stream. Each Update reads energy and the
 * game-over countdown from UGCBattleWinBiz to drive the sliders, the full-energy effect, the tip
 * timeout, and the circular countdown for the last 30 seconds. OnPreClose and OnDestroyGUI undo
 * the subscriptions and effects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class UGCBattleWin : UIBaseWindow
{
    //4张卡牌
    private UGCBattleCardCtrl[] m_BattleCards;
    private UGCGlobalSkillBtnCtrl m_GlobalSkillCtrl;
    private UGCHeroSwitchCtrl m_HeroSwitchCtrl;
    //消耗能量槽
    private Slider m_SliderEnegry;
    private Slider m_SliderEnegryWater;
    private Text m_TxtEnegry;

    private Slider m_SliderTime;             //倒计时
    private Text m_TxtTime;

    private Text m_TxtTimeUpBack;
    private Text m_TxtTimeUpFront;
    private Animation m_AniTimeUpBack;
    private Animation m_AniTimeUpFront;
    //当前战斗结束倒计时时间，为了减少display更新次数
    private int m_PrevGameOverCd = 0;
    //圣水操作提示
    private GameObject m_GoTip;
    private Text m_TxtTip;
    /// <summary>
    /// Seconds the battle tip stays visible; OnShowMessage sets it to 2 and Update counts it down.
    /// </summary>
    private float m_TipLastTime;


    private GameObject m_GoCountDown;
    private GameObject m_GoTime;
    private GameObject m_GoTimeLeft;
    private Text m_TxtTimeCountDown;
    private Slider m_SlierTimeCountDown;

    /// <summary>
    /// Divisor used by Update to turn current energy into a 0–1 slider value.
    /// </summary>
    private float m_TotalEnergyLimit;   // 总量

    //进度条Effect
    private GameObject m_EffectEnergyParent;
    /// <summary>
    /// Non-null only while the full-energy effect plays, which stops Update from starting it again
    /// every frame.
    /// </summary>
    private EffectCtrl m_EffectEnergyFull;

    //最终的CountDownEffect
    private GameObject Go_CountDownSliderShowPoint;
    /// <summary>
    /// Looping effect on the countdown point. It is set to null once stopped, so it is not stopped
    /// twice.
    /// </summary>
    private EffectCtrl m_GoCdEffect;

    //标题
    private GameObject m_Title;
    private Text m_TxtTitle;
    private Text m_TxtTitleBg;
    private float m_ShowTitleTime;
    private bool m_IsShowTitle;

    UGCBattleWinBiz m_WinBiz;
    protected sealed override void OnInitGUI() {
        base.OnInitGUI();
        m_GlobalSkillCtrl = UGUITool.GetChildControl<UGCGlobalSkillBtnCtrl>(gameObject, "Go_GlobalSkill");
        m_TxtEnegry = UGUITool.GetChildControl<Text>(gameObject, "Go_TotalCost/Txt_Num");
        m_SliderEnegry = UGUITool.GetChildControl<Slider>(gameObject, "Go_TotalCost/Pgb_TotalCost");
        m_EffectEnergyParent = m_SliderEnegry.transform.Find(@"Fill Area").gameObject;
        m_SliderEnegryWater = UGUITool.GetChildControl<Slider>(gameObject, "Go_TotalCost/Go_Cost/Pgb_Cost");
        m_SliderTime = UGUITool.GetChildControl<Slider>(gameObject, "Go_CountDown/Pgb_CoolDown");
        m_GoCountDown = transform.Find(@"Go_CountDown").gameObject;
        m_GoTime = transform.Find(@"Go_Time").gameObject;
        m_GoTimeLeft = transform.Find(@"Go_TimeLeft").gameObject;
        m_TxtTimeCountDown = UGUITool.GetChildControl<Text>(m_GoTimeLeft, @"Go_Timeleft/Txt_Time");
        m_SlierTimeCountDown = UGUITool.GetChildControl<Slider>(m_GoTimeLeft, @"Pgb_Time");
        m_TxtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_Time/Txt_Time");

        // Read from the general config table, with 0 as the fallback.
        m_TotalEnergyLimit = RefGeneral.GetFloatValue(@"UGCTotalCost", 0f);

        m_Title = transform.Find(@"Go_Prompt").gameObject;
        m_TxtTitle = UGUITool.GetChildControl<Text>(m_Title, @"Go_Name/Txt_Describe");
        m_TxtTitleBg = UGUITool.GetChildControl<Text>(m_Title, @"Go_Name/Txt_Describe/Txt_Describe_Copy");

        m_GoTip = transform.Find(@"Go_BattleTip").gameObject;
        m_TxtTip = UGUITool.GetChildControl<Text>(m_GoTip, @"Txt_Describe");
    }

    protected sealed override void OnPreOpen() {
        MsgSender.RegisterMsg(SendType.UGCShowMessage, OnShowMessage);

        base.OnPreOpen();

        m_WinBiz = windowBiz as UGCBattleWinBiz;

        // During a guide mission both the countdown bar and the time label start hidden; Update
        // keeps them hidden above 30 seconds as well.
        if (UGCModuleBattleManager.GetUGCGuideMission() > 0) {
            m_GoCountDown.SetActive(false);
            m_GoTime.SetActive(false);
        } else {
            m_GoCountDown.SetActive(true);
            m_GoTime.SetActive(true);
        }

        string actorName = null;
        // Test mode names the player's own team. Otherwise the name comes from the island being
        // attacked, and if that lookup fails the title is not activated here.
        if (UGCModuleDungeon.viewMode == UGCModuleDungeon.ViewMode.Test) {
            actorName = Singleton<CharacterMgr>.Instance.TeamName.Value;
        }
        else {
            var worldMap = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
            WorldMapModel.UGCIsland civInfo;
            if (worldMap.TryGetUGCIslandInfo(UGCModuleDungeon.currentAttackBaseId, out civInfo)) {
                actorName = civInfo.playerName;
            }
        }

        if (!string.IsNullOrEmpty(actorName)) {
            m_Title.SetActive(true);
            // The localized template receives the name as its first argument, and the shadow copy
            // mirrors the same text.
            m_TxtTitle.text = string.Format(GameMessage.GetLang("UGCTargetDefeatEnemy"), actorName);
            m_TxtTitleBg.text = m_TxtTitle.text;
        }

        m_BattleCards = new UGCBattleCardCtrl[4];
        for (int i = 0; i < 4; i++) {
            m_BattleCards[i] = UGUITool.GetChildControl<UGCBattleCardCtrl>(gameObject, string.Format("Go_PlayerCard/Go_UGCBattleCard_{0}", i));
        }

        // While InShowTime is true, every card button is disabled; the subscription is disposed in
        // OnPreClose.
        m_PauseDisposable = Singleton<StageMgr>.Instance.Stage.InShowTime.Subscribe(x => OnPause(x));

        for (int i = 0; i < 4; i++) {
            //没有后续卡牌或ID为-1就显示空位   后续直接填0
            if (i > (m_WinBiz.GetAttackCardList().Count - 1) || m_WinBiz.GetAttackCardList()[i].id <= 0) {
                m_BattleCards[i].gameObject.SetActive(false);

                continue;
            }
            if (m_WinBiz.GetAttackCardList()[i].id > 0) {
                RefMosterCard cardData = RefMosterCard.GetRefData(
                    m_WinBiz.GetAttackCardList()[i].id,
                    m_WinBiz.GetAttackCardList()[i].level);
                // The card's table row is looked up by both id and level, so the same id at
                // another level yields different data.
                m_BattleCards[i].InitCtrl(m_WinBiz, cardData);
                m_BattleCards[i].gameObject.SetActive(true);
            }
        }

        m_GlobalSkillCtrl.Initialize(m_WinBiz);

        // The hero switch control is added if absent; it is kept in m_HeroSwitchCtrl, so the
        // UnInitialize calls on that field reach it.
        m_HeroSwitchCtrl = UGUITool.AddMissingComponent<UGCHeroSwitchCtrl>(transform.Find("Go_ActorCountDown"));
        m_HeroSwitchCtrl.Initialize(m_WinBiz);
    }

    private System.IDisposable m_PauseDisposable;

    private void OnPause(bool isPause) {
        for (int i = 0; i < 4; i++) {
            m_BattleCards[i].SetButtonEnable(!isPause);
        }
    }

    /// <summary>
    /// Only the first argument is used, as text. An empty text leaves the tip as it is, but the
    /// sound still plays.
    /// </summary>
    private void OnShowMessage(params object[] _objs) {
        if (_objs == null || _objs.Length == 0) {
            return;
        }

        var tipText = _objs[0].ToString();

        if (!string.IsNullOrEmpty(tipText)) {
            m_GoTip.SetActive(true);
            m_TxtTip.text = tipText;
            m_TipLastTime = 2f;
        }

        // The FMOD one-shot plays for every message received, whether or not a tip was shown.
        FMODUnity.RuntimeManager.PlayOneShot(@"event:/ui/vfx/E_UI_ugcoccupy");
    }

    protected sealed override void OnPreClose() {
        base.OnPreClose();
        MsgSender.UnregisterMsg(SendType.UGCShowMessage, OnShowMessage);
        // Destroying the point object also removes its effect child, and clearing the field lets
        // the next opening create a fresh one.
        if (Go_CountDownSliderShowPoint) {
            Destroy(Go_CountDownSliderShowPoint);
        }
        if (m_GoCdEffect) {
            Singleton<SFXPlay>.Instance.StopSfx(m_GoCdEffect);
        }
        Go_CountDownSliderShowPoint = null;
        if (m_PauseDisposable != null) {
            m_PauseDisposable.Dispose();
        }

        // The hero switch is uninitialized here and again in OnDestroyGUI, so its UnInitialize can
        // run twice for one window.
        if (m_HeroSwitchCtrl != null) {
            m_HeroSwitchCtrl.UnInitialize();
        }
    }

    protected sealed override void Update() {
        base.Update();
        if (m_WinBiz != null) {
            // Example: with a limit of 10 and energy of 7.5, both sliders get 0.75 and the label
            // shows 7 after truncation.
            var percentage = m_WinBiz.CurrentEnegry / m_TotalEnergyLimit;
            m_SliderEnegry.value = m_SliderEnegryWater.value = percentage;
            m_TxtEnegry.text = ((int)m_WinBiz.CurrentEnegry).ToString();

            // At or above a full bar, the looping effect starts once. Dropping below 1 stops it
            // and clears the field so it can start again.
            if (percentage >= 1) {
                if (m_EffectEnergyFull == null) {
                    m_EffectEnergyFull = Singleton<SFXPlay>.Instance.PlayUIEffect(
                        m_EffectEnergyParent, 
                        @"E_Win_UGCBattle_TotalCost",
                        1,
                        true,
                        WindowType.Flag);
                }
            } else {
                if (m_EffectEnergyFull != null) {
                    Singleton<SFXPlay>.Instance.StopSfx(m_EffectEnergyFull);
                    m_EffectEnergyFull = null;
                }
            }

            // While time remains, the tip is forced visible. When the timer crosses zero, the tip
            // is hidden and the timer clamped to 0, so this block goes idle.
            if (m_TipLastTime > 0) {
                if (!m_GoTip.activeSelf) {
                    m_GoTip.SetActive(true);
                }
                m_TipLastTime -= Time.deltaTime;
                if (m_TipLastTime <= 0) {
                    if (m_GoTip.activeSelf) {
                        m_GoTip.SetActive(false);
                    }
                    m_TipLastTime = 0;
                }
            }

            // The countdown is truncated to whole seconds before formatting, and the slider uses
            // the biz's own fraction.
            m_TxtTime.text = TimeUtil.ConvertSecondsToFormatStringMS((int)m_WinBiz.CurrentGameOverCd);
            m_SliderTime.value = m_WinBiz.CurrentGameOverCdPer;

            // In the last 30 seconds the circular countdown replaces the bar and time label. A
            // negative countdown enters neither branch, so the panels keep their last state.
            if (m_WinBiz.CurrentGameOverCd <= 30) {
                if (m_WinBiz.CurrentGameOverCd >= 0)
                {
                    //显示圆形倒计时
                    if (m_GoTimeLeft.activeSelf == false) {
                        m_GoTimeLeft.SetActive(true);
                    }
                    if (m_GoCountDown.activeSelf == true) {
                        m_GoCountDown.SetActive(false);
                    }
                    if (m_GoTime.activeSelf == true) {
                        m_GoTime.SetActive(false);
                    }
                    int currentCD = (int)(m_WinBiz.CurrentGameOverCd);
                    // The text and circle are rewritten only when the whole-second value differs
                    // from m_PrevGameOverCd.
                    if (m_PrevGameOverCd != currentCD) {
                        string txt = ((int)m_WinBiz.CurrentGameOverCd).ToString();
                        m_TxtTimeCountDown.text = txt;

                        // Example: 15.4 seconds left gives a circle value of about 0.513.
                        m_SlierTimeCountDown.value = m_WinBiz.CurrentGameOverCd / 30f;
                    }

                    //更新倒计时光点位置
                    {
                        Vector3 v1 = m_SlierTimeCountDown.gameObject.transform.position;
                        // The point sits 0.6 units from the slider centre at angle 2π × value. For
                        // example, at value 0.25, sin is 1 and cos is 0, so x = -(centre.x + 0.6)
                        // and y = centre.y.
                        Vector3 v = new Vector3(-(v1.x + 0.6f * Mathf.Sin(Mathf.PI * m_SlierTimeCountDown.value * 2.0f)),
                            m_SlierTimeCountDown.gameObject.transform.position.y + 0.6f * Mathf.Cos(Mathf.PI * m_SlierTimeCountDown.value * 2.0f),
                            m_SlierTimeCountDown.gameObject.transform.position.z);
                        // The point object and its looping effect are created lazily on the first
                        // frame inside the last 30 seconds, parented under the circular slider.
                        if (Go_CountDownSliderShowPoint == null) {
                            Go_CountDownSliderShowPoint = new GameObject();
                            Go_CountDownSliderShowPoint.transform.SetParent(m_SlierTimeCountDown.transform);
                            m_GoCdEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(Go_CountDownSliderShowPoint,@"E_UI_TimeLeft_1",1,true,winInfo.windowType);
                        }
                        Go_CountDownSliderShowPoint.transform.position = v;
                        //小于0 停止掉特效
                        if (m_WinBiz.CurrentGameOverCd <= 0 && m_GoCdEffect) {
                            Singleton<SFXPlay>.Instance.StopSfx(m_GoCdEffect);
                            m_GoCdEffect = null;
                        }
                    }
                }
            }
            else
            {
                // Above 30 seconds the circle is hidden, and the bar and time label come back
                // unless a guide mission is running.
                if(m_GoTimeLeft.activeSelf)
                {
                    m_GoTimeLeft.SetActive(false);
                }
                if (UGCModuleBattleManager.GetUGCGuideMission() <= 0) {
                    if (m_GoCountDown.activeSelf == false) {
                        m_GoCountDown.SetActive(true);
                    }

                    if (m_GoTime.activeSelf == false) {
                        m_GoTime.SetActive(true);
                    }
                }
            }
        }
    }

    protected override void OnDestroyGUI()
    {
        // Both controls were initialized in OnPreOpen, so each is uninitialized here when present.
        base.OnDestroyGUI();
        if (m_GlobalSkillCtrl != null) {
            m_GlobalSkillCtrl.UnInitialize();
        }

        if (m_HeroSwitchCtrl != null) {
            m_HeroSwitchCtrl.UnInitialize();
        }
    }
}
