/*
 * Drives the in-battle HUD for a melee match by binding a hero icon, HP bar, skill panel,
 * remaining-time text, kill banners and a five-row ranking to the MeleeBattleBiz taken from
 * windowBiz. OnInitGUI first resolves every UI child by fixed hierarchy paths. AddSubscribe then
 * reads the local hero, subscribes to its HP stream and registers callbacks for kills, death,
 * revival and players joining or leaving. Death and revival swap the HP subscription and open or
 * close the MeleeBattleDeathWin window. Kill messages and player-list changes re-fill the ranking
 * through SyncPlayerInfo, and Update refreshes the time text about twice a second.
 */
using System;
using AR;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MeleeBattleWin : UIBaseWindow
{
    /// <summary>
    /// Five ranking rows, built in OnInitGUI from Go_Content0 through Go_Content4; SyncPlayerInfo
    /// fills them in the order the biz reports players.
    /// </summary>
    private MeleeRankItem[] m_RankItem = new MeleeRankItem[5];
    /// <summary>
    /// Time.time of the last remaining-time refresh, which Update uses to throttle text updates to
    /// every 0.5 s.
    /// </summary>
    private float m_CalculateInternal;
    private Text m_Txt_RemainTime;
    private Image m_Img_HeroIcon;
    private Image m_Img_HeroLife;
    private ImageEffect m_ImgEft_HeroIcon;
    private HeroSkillControl m_SkillControl;
    private MeleeBattleBiz m_Biz;

    private RectTransform m_Tf_killInfo;
    private GameObject goKillShow;
    private Image imgShowKillerIcon;
    private Text txtShowKillerName;
    private GameObject goPlayerShow;
    private GameObject goEnemyShow;
    private Text txtPlayerKillInfo;
    private Text txtEnemyKillInfo;
    private Vector2 m_OriginalPosition;
    /// <summary>
    /// Subscription to the current hero's HP. It is disposed and replaced on reopen, death and
    /// revival, so only one HP stream writes the life bar at a time.
    /// </summary>
    private IDisposable _disposableHP;
    private KillTipControl2 m_KillTip;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        m_Img_HeroIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_MeleeBattle/Go_HeroInfo/Go_Hero_01/Img_IconMask/Img_Icon");
        m_ImgEft_HeroIcon = m_Img_HeroIcon.GetComponent<ImageEffect>();
        m_Img_HeroLife = UGUITool.GetChildControl<Image>(gameObject, "Go_MeleeBattle/Go_HeroInfo/Go_Hero_01/MB_Hero_01/MultipleImage/Img_BG");
        for (int i = 0; i < 5; i++)
        {
            Transform tf_Transform = transform.Find(string.Format("Go_MeleeBattle/Go_Rank/Go_ScrollReact/Go_Content/Go_Content{0}", i));
            m_RankItem[i] = new MeleeRankItem(tf_Transform);
        }

        m_Tf_killInfo = transform.Find("Go_MeleeBattle/Go_SkillInfo") as RectTransform;
        m_SkillControl = transform.Find("Go_MeleeBattle/Go_HeroSkill").GetComponent<HeroSkillControl>();
        m_Txt_RemainTime = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattle/Go_TimeLimitInfo/Txt_TimeLeft");

        goKillShow = transform.Find("Go_MeleeBattle/Go_KillShow").gameObject;
        imgShowKillerIcon = UGUITool.GetChildControl<Image>(goKillShow, "Go_PlayerIcon/Img_Icon");
        txtShowKillerName = UGUITool.GetChildControl<Text>(goKillShow, "Go_Name/Txt_Name");
        goPlayerShow = goKillShow.transform.Find("Go_PlayerShow").gameObject;
        goEnemyShow = goKillShow.transform.Find("Go_EnemyShow").gameObject;
        txtPlayerKillInfo = UGUITool.GetChildControl<Text>(goPlayerShow, "Txt_KillText");
        txtEnemyKillInfo = UGUITool.GetChildControl<Text>(goEnemyShow, "Txt_KillText");
    }

    /// <summary>
    /// Drops any HP subscription left from a previous opening before AddSubscribe makes a new one,
    /// and resets the kill banner and skill panel to their default visibility.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        if (_disposableHP != null)
        {
            _disposableHP.Dispose();
            _disposableHP = null;
        }
        goKillShow.SetActive(false);
		m_SkillControl.gameObject.SetActive(true);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The as cast leaves m_Biz null if windowBiz is not a MeleeBattleBiz, and every later use
        // in this window expects it to be set.
        m_Biz = windowBiz as MeleeBattleBiz;
        RefActor refActor = null;
        // A hero on the field gets a colored icon and live HP tracking. Otherwise MyHeroBaseData01
        // supplies only a gray icon and no HP subscription, so the life bar keeps whatever fill it
        // had.
        if (m_Biz.MyHeroOnField != null)
        {
            refActor = RefActor.GetRefData(m_Biz.MyHeroOnField.ActorData.Refdata.Id);
            if (m_ImgEft_HeroIcon)
            {
                m_ImgEft_HeroIcon.EndGray();
            }

            _disposableHP =  m_Biz.MyHeroOnField.ActorData.Properties.Hp.Subscribe(OnHpChanged);
        }
        else if (m_Biz.MyHeroBaseData01 != null)
        {
            refActor = RefActor.GetRefData(m_Biz.MyHeroBaseData01.HeroId);
            if (m_ImgEft_HeroIcon)
            {
                m_ImgEft_HeroIcon.BeginGray();
            }
        }
        if (refActor != null)
        {
            RefIcon.SetSprite(m_Img_HeroIcon, refActor.HeadIcon);
        }

        // Fills the ranking once now; later refreshes come from the join/leave callbacks below and
        // from each kill message.
        SyncPlayerInfo();
        m_Biz.RegOnkillMsg(OnKillMessage);
        m_Biz.RegOnMyHeroDead(OnMyHeroDead);
        m_Biz.RegOnHeroResuscitate(OnMyHeroRevive);
        m_Biz.RegOnAddPlayer(pi => SyncPlayerInfo());
        m_Biz.RegOnRemovePlayer(pid => SyncPlayerInfo());
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        if (m_SkillControl)
        {
            m_SkillControl.Init();
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        m_Biz.Clear();
        base.OnAfterClose();
    }

    protected override void Update()
    {
        base.Update();
        // Throttles the refresh: with the last refresh at 10.2 s, the text updates again once
        // Time.time passes 10.7 s.
        if (Time.time - m_CalculateInternal > 0.5f)
        {
            m_Txt_RemainTime.text = m_Biz.TimeLeftStr;
            m_CalculateInternal = Time.time;
        }
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        // Releases each row's references and then the array, so the rows cannot be used again
        // unless OnInitGUI runs again.
        for (int i = 0; i < m_RankItem.Length; i++)
        {
            m_RankItem[i].Destroy();
            m_RankItem[i] = null;
        }
        m_RankItem = null;
    }

    private void OnHpChanged(int value)
    {
        float imgBGValue = 0;
        if (m_Biz.MyHeroOnField != null)
        {
            // Multiplying by 1f forces float division: 350 HP of 700 gives 0.5 instead of integer
            // 0. With no hero on the field the fill stays 0.
            imgBGValue = value * 1f / m_Biz.MyHeroOnField.ActorData.Properties.MaxHp.Value;
        }
        m_Img_HeroLife.fillAmount= imgBGValue;

    }

    private void OnKillMessage(string name1, string name2, int killerPlayerId, int heroId, int continueKill, int killNum, bool scoreChg)
    {
        m_KillTip = TipMgr.RequireKillTipControl2();
        CatDebugger.Log("杀人的时候,我的Id:{0}, 杀人者的Id:{1}", m_Biz.MyPlayerId, killerPlayerId);
        // The tip is flagged as the local player's own kill when killerPlayerId matches
        // MyPlayerId. name1 is the killer shown first.
        m_KillTip.Init(m_Biz.MyPlayerId == killerPlayerId, name1, name2, ()=> { });
        m_KillTip.transform.SetParent(m_Tf_killInfo);
        //挪到中间
        Vector3 pos = Vector3.zero;
        // Half the height difference between container and tip. For example, a container of 200
        // and a tip of 60 give 70, placing the tip 70 units below the container's local origin.
        float height = (m_Tf_killInfo.sizeDelta.y - (m_KillTip.transform as RectTransform).sizeDelta.y) * .5f;
        Vector3 widthOffset = new Vector3(0, height, 0);
        pos = pos - widthOffset;
        m_KillTip.transform.localPosition = pos;

        var model = Singleton<PersistentMgr>.Instance.GetInterface<MeleeBattleModel>();

        // The streak banner appears only for two or more consecutive kills.
        if (continueKill > 1)
        {
            // Turning the banner off and on restarts its enable-time behaviour even when it is
            // already visible.
            goKillShow.SetActive(false);
            goKillShow.SetActive(true);
            heroId = heroId < 100 ? 110 : heroId;
            RefIcon.SetSprite(imgShowKillerIcon, RefActor.GetRefData(heroId).HeadIcon);
            txtShowKillerName.text = name1;

            // The text key clamps at 10 and the sound at 7. A streak of 3 uses KillCountTip_3 and
            // kill-3, while a streak of 12 uses KillCountTip_10 and kill-7.
            string strMsg = RefLanguage.GetLanguage("KillCountTip_" + (continueKill <= 10 ? continueKill : 10)).Content;

            FMODUnity.RuntimeManager.PlayOneShot("event:/ui/vfx/kill-" + (continueKill < 7 ? continueKill : 7), default(Vector3));

            // Exactly one of the enemy or player variants is shown, chosen by whether the killer
            // is the local player.
            if (killerPlayerId != m_Biz.MyPlayerId)
            {
                goEnemyShow.SetActive(true);
                goPlayerShow.SetActive(false);
                txtEnemyKillInfo.text = strMsg;
            }

            else
            {
                goPlayerShow.SetActive(true);
                goEnemyShow.SetActive(false);
                txtPlayerKillInfo.text = strMsg;
            }
        }

        // Scores change on every kill, so the ranking refreshes even when no streak banner is
        // shown.
        SyncPlayerInfo();
    }

    /// <summary>
    /// Hides skills, grays the icon, stops HP tracking and empties the bar, then opens the death
    /// window with the same biz.
    /// </summary>
    private void OnMyHeroDead()
    {
        m_SkillControl.gameObject.SetActive(false);
        if (m_ImgEft_HeroIcon)
        {
            m_ImgEft_HeroIcon.BeginGray();
        }
        if (_disposableHP != null)
        {
            _disposableHP.Dispose();
            _disposableHP = null;
        }
        m_Img_HeroLife.fillAmount = 0f;
        Singleton<UIWindowController>.Instance.OpenWindowSync("MeleeBattleDeathWin", m_Biz);
    }

    /// <summary>
    /// Mirrors OnMyHeroDead. It disposes any old HP subscription before subscribing to the revived
    /// actor, takes the icon from the actor's data and closes the death window.
    /// </summary>
    private void OnMyHeroRevive(Actor actor)
    {
        m_SkillControl.gameObject.SetActive(true);
        if (m_ImgEft_HeroIcon)
        {
            m_ImgEft_HeroIcon.EndGray();
        }
        if (_disposableHP != null)
        {
            _disposableHP.Dispose();
            _disposableHP = null;
        }
        _disposableHP = actor.ActorData.Properties.Hp.Subscribe(OnHpChanged);
        RefIcon.SetSprite(m_Img_HeroIcon, actor.ActorData.Refdata.HeadIcon);
        Singleton<UIWindowController>.Instance.CloseWindow("MeleeBattleDeathWin", true);
    }

    /// <summary>
    /// Rows are filled in callback order and index counts the filled rows; the rest are hidden.
    /// With 3 players, rows 0–2 show and rows 3 and 4 hide. A sid of 2 with name Ann displays as
    /// "S2 Ann".
    /// </summary>
    private void SyncPlayerInfo()
    {
        int index = 0;
        m_Biz.ForEachPlayerInfo((sid, name, score, killNum) =>
        {
            m_RankItem[index].SetActive(true);
            m_RankItem[index].SyncInfo(string.Format("S{0} {1}", sid, name), killNum, score);
            index++;
        });
        for (int i = index; i < 5; i++)
            m_RankItem[i].SetActive(false);
    }

    /// <summary>
    /// Wraps one ranking row transform and its three text children: name (Txt_Name), kill count
    /// (Txt_Num) and score (Txt_RankNum).
    /// </summary>
    private class MeleeRankItem
    {
        private Transform m_Parent;
        private Text m_Txt_RankNames;
        private Text m_Txt_RankKills;
        private Text m_Txt_RankScores;
        public MeleeRankItem(Transform parent)
        {
            m_Parent = parent;
            string exc = string.Empty;
            for (int i = 0; i < 5; i++)
            {
                m_Txt_RankNames = UGUITool.GetChildControl<Text>(m_Parent.gameObject, "Txt_Name");
                m_Txt_RankKills = UGUITool.GetChildControl<Text>(m_Parent.gameObject, "Txt_Num");
                m_Txt_RankScores = UGUITool.GetChildControl<Text>(m_Parent.gameObject, "Txt_RankNum");
            }
        }
        public void SyncInfo(string name, int killNum, int score)
        {
            m_Txt_RankNames.text = name;
            m_Txt_RankKills.text = killNum.ToString();
            m_Txt_RankScores.text = score.ToString();
        }
        public void SetActive(bool active)
        {
            m_Parent.gameObject.SetActive(active);
        }
        /// <summary>
        /// Only clears the held references; the row's GameObjects are left in place.
        /// </summary>
        public void Destroy()
        {
            m_Parent = null;
            m_Txt_RankKills = null;
            m_Txt_RankNames = null;
            m_Txt_RankScores = null;
        }
    }
}
