/*
 * Shows the melee battle death screen: a panel for each deployed hero, a revive countdown, the
 * diamond balance and a paid quick revive. OnInitGUI binds the widgets and builds three hero
 * panels, and OnPreOpen hooks the revive button and the diamond subscription. AddSubscribe then
 * reads the battle state object to fill, mark and select the panels and to choose the countdown
 * length, and Update ticks the countdown down. Clicking a living hero asks the server to switch to
 * it, and the reply moves the highlight. Closing drops listeners and portraits, while destroying
 * the GUI also destroys the panel objects.
 */
using System;
using NetClient;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MeleeBattleDeathWin : UIBaseWindow
{
    private Text m_Txt_Time;
    private Text m_Txt_Diamonds;
    private Text m_Txt_ReviveCost;
    private Button m_Btn_QuickRevive;
    /// <summary>
    /// Indices 0 to 2 match hero slots 01 to 03 and the objects Go_Player1 to Go_Player3.
    /// </summary>
    private HeroPanel[] m_HeroPanels;

    private MeleeBattleBiz m_Biz;

    /// <summary>
    /// Seconds left on the countdown, counting down toward zero.
    /// </summary>
    private float m_EscapeTime;
    /// <summary>
    /// The last whole second written to the timer text, so the text changes only when the second
    /// changes.
    /// </summary>
    private int m_PrevTime;
    /// <summary>
    /// While the panels are being filled, -1 means no living hero has been handled yet.
    /// </summary>
    private int m_SelectIndex;
    /// <summary>
    /// Blocks repeat revive requests while one is pending or after one has succeeded.
    /// </summary>
    private bool m_IsClickedQuickRevive;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        m_Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleDeath/Go_Title/Txt_Time");
        m_Txt_Diamonds = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleDeath/Go_Title/Go_Cost/Img_Bg/Txt_Num");
        m_Txt_ReviveCost = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleDeath/Btn_Confirm/Text");

        m_Btn_QuickRevive = UGUITool.GetChildControl<Button>(gameObject, "Go_MeleeBattleDeath/Btn_Confirm");

        m_HeroPanels = new HeroPanel[3];
        string _playInfoPanelStr = "Go_MeleeBattleDeath/Go_PlayerInfo/Go_Player{0}";
        for (int _i = 0; _i < 3; _i++)
        {
            // The panel objects are numbered from 1, so index i finds Go_Player(i+1).
            GameObject _currPanelObj = transform.Find(string.Format(_playInfoPanelStr, _i + 1)).gameObject;
            m_HeroPanels[_i] = new HeroPanel(_currPanelObj);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        m_IsClickedQuickRevive = false;
        m_Btn_QuickRevive.onClick.AddListener(OnQuickReviveBtnClick);
        // Keeps the diamond text in step with the balance; the subscription goes into the base
        // class's subscribe collection.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe<int>(val => { 
            m_Txt_Diamonds.text = val.ToString();
        }));
        // Shows the configured revive cost, or "2" as the fallback.
        m_Txt_ReviveCost.text = RefGeneral.GetStringValue("freePvPReliveCost", "2");
    }
    

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // This window needs a MeleeBattleBiz as its biz object, since the lines below read its
        // hero data.
        m_Biz = windowBiz as MeleeBattleBiz;
        m_SelectIndex = -1;

        //英雄填数据
        if (m_Biz.MyHeroBaseData01 != null)
        {
            // The selected argument is true only until a living hero has been handled, and
            // DisplayHeroInfo also requires the hero to be alive, so the highlight lands on the
            // first living slot. A click sends a switch request only for a living hero.
            m_HeroPanels[0].DisplayHeroInfo(m_Biz.MyHeroBaseData01.HeroId, GameMessage.GetLang(RefActor.GetRefData(m_Biz.MyHeroBaseData01.HeroId).Name), (uint)m_Biz.MyHeroBaseData01.Power, m_Biz.Hero01IsDead, m_SelectIndex == -1
            , () =>
            {
                //往服务器发送switch协议
                if (!m_Biz.Hero01IsDead)
                {
                    ProtoSender.Send_FSMeleeBattleSwitchHero(m_Biz.MyHeroBaseData01.HeroId, (_send, _recv) =>
                    {
                        OnSwitchHeroCallBack(0, _send, _recv);
                    });
                }
            } );
            if (!m_Biz.Hero01IsDead)
            {
                // Each living hero overwrites the index, so after all three slots it holds the
                // last living one.
                m_SelectIndex = 0;
            }
            m_HeroPanels[0].SetDead(m_Biz.Hero01IsDead);
        }
        if (m_Biz.MyHeroBaseData02 != null)
        {
            m_HeroPanels[1].DisplayHeroInfo(m_Biz.MyHeroBaseData02.HeroId, GameMessage.GetLang(RefActor.GetRefData(m_Biz.MyHeroBaseData02.HeroId).Name), (uint)m_Biz.MyHeroBaseData02.Power,m_Biz.Hero02IsDead, m_SelectIndex == -1
            , () =>
            {
                if (!m_Biz.Hero02IsDead)
                {
                    ProtoSender.Send_FSMeleeBattleSwitchHero(m_Biz.MyHeroBaseData02.HeroId, (_send, _recv) =>
                    {
                        OnSwitchHeroCallBack(1, _send, _recv);
                    });
                }
            } );
            if (!m_Biz.Hero02IsDead)
            {
                m_SelectIndex = 1;
            }
            m_HeroPanels[1].SetDead(m_Biz.Hero02IsDead);
        }
        if (m_Biz.MyHeroBaseData03 != null)
        {
            m_HeroPanels[2].DisplayHeroInfo(m_Biz.MyHeroBaseData03.HeroId, GameMessage.GetLang(RefActor.GetRefData(m_Biz.MyHeroBaseData03.HeroId).Name), (uint)m_Biz.MyHeroBaseData03.Power,m_Biz.Hero03IsDead, m_SelectIndex == -1
            , () =>
            {
                if (!m_Biz.Hero03IsDead)
                {
                    ProtoSender.Send_FSMeleeBattleSwitchHero(m_Biz.MyHeroBaseData03.HeroId, (_send, _recv) =>
                    {
                        OnSwitchHeroCallBack(2, _send, _recv);
                    });
                }
            } );
            if (!m_Biz.Hero03IsDead)
            {
                m_SelectIndex = 2;
            }
            m_HeroPanels[2].SetDead(m_Biz.Hero03IsDead);
        }

        // Still -1 when every hero is dead or no slot has data: slot 0 is selected and all death
        // marks are hidden.
        if (m_SelectIndex == -1)
        {
            m_SelectIndex = 0;
            m_HeroPanels[0].SetSelectActivie(true);
            m_HeroPanels[1].SetSelectActivie(false);
            m_HeroPanels[2].SetSelectActivie(false);
            m_HeroPanels[0].SetDead(false);
            m_HeroPanels[1].SetDead(false);
            m_HeroPanels[2].SetDead(false);
        }

        // With all heroes alive the wait is freePvPRelive_3_NeedTime (15 by default), and
        // otherwise freePvPRelive_1_NeedTime (10 by default). Because m_PrevTime starts equal to
        // it, the text first changes when 15 drops to 14.98, which truncates to 14.
        if (!m_Biz.Hero01IsDead && !m_Biz.Hero02IsDead && !m_Biz.Hero03IsDead)
        {
            m_EscapeTime = m_PrevTime = RefGeneral.GetIntValue("freePvPRelive_3_NeedTime", 15);
        }
        else
        {
            m_EscapeTime = m_PrevTime = RefGeneral.GetIntValue("freePvPRelive_1_NeedTime", 10);
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Removes the revive listener added in OnPreOpen, so reopening the window does not stack
        // duplicate listeners.
        m_Btn_QuickRevive.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        if (m_HeroPanels != null)
        {
            for (int _i = 0; _i < m_HeroPanels.Length; _i++)
            {
                if (m_HeroPanels[_i] == null)
                    continue;
                // Unity's null check on the object also skips panels whose GameObject has been
                // destroyed.
                if (!m_HeroPanels[_i].parent)
                    continue;
                // Clears the listeners and portrait but keeps the panel for the next opening.
                m_HeroPanels[_i].Clear();
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // Values between 0 and 1 truncate to 0, so the last text shown is "0"; the countdown stops
        // once the time goes negative.
        if (m_EscapeTime > 0f)
        {
            m_EscapeTime -= Time.deltaTime;

            int _currTime = (int)m_EscapeTime;
            if (m_PrevTime != _currTime)
            {
                m_Txt_Time.text = _currTime.ToString();
                m_PrevTime = _currTime;
            }

        }
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        if (m_HeroPanels != null)
        {
            for (int _i = 0; _i < m_HeroPanels.Length; _i++)
            {
                if (m_HeroPanels[_i] == null)
                    continue;
                if (!m_HeroPanels[_i].parent)
                    continue;
                m_HeroPanels[_i].Clear();
                // Unlike OnAfterClose, this destroys each panel object and also drops the array.
                GameObject.Destroy(m_HeroPanels[_i].parent);
                m_HeroPanels[_i] = null;
            }
            m_HeroPanels = null;
        }
    }


    private void OnQuickReviveBtnClick()
    {
        // The flag is set right after sending, so further clicks are ignored. The reply then sets
        // it to the result, so a failed purchase allows another try.
        if (m_IsClickedQuickRevive)
            return;
        m_Biz.Send_FSBuyRelive((result) =>
        {
            CatDebugger.Log("钻石买复活结果: {0}.", result);
            m_IsClickedQuickRevive = result;
        });
        m_IsClickedQuickRevive = true;
    }

    private void OnSwitchHeroCallBack(int index, ProtoSend _send, ProtoRecv _recv)
    {
        // The reply's content is not checked: any reply highlights the requested slot and clears
        // the other two.
        m_SelectIndex = index;
        CatDebugger.Log("回调可以选择,当前选择: {0}", m_SelectIndex);
        for (int _i = 0; _i < 3; _i++)
        {
            m_HeroPanels[_i].SetSelectActivie(_i == m_SelectIndex);
        }
    }

    /// <summary>
    /// Wraps one hero slot's widgets (name, power, selection and death marks) together with a
    /// portrait instance that it owns.
    /// </summary>
    private class HeroPanel
    {
        public GameObject parent;                           //游戏物体
        private Button btnSelect;
        private Text txtHeroName;                           //选择英雄名称
        private Text txtHeroPower;                          //选择英雄战力
        private Transform trfHeroPosition;                  //选择英雄立绘位置
        private GameObject goSelected;
        private GameObject goDeath;                             //死亡图标
        private GameObject goCharactor;
        private System.Action onClickAction;                //点击后执行的事件

        public HeroPanel(GameObject _parent)
        {
            parent = _parent;
            btnSelect = parent.GetComponent<Button>();
            txtHeroName = parent.GetChildControl<Text>("Txt_Name");
            txtHeroPower = parent.GetChildControl<Text>("Go_Power/Txt_Power");
            trfHeroPosition = parent.transform.Find("Go_Hero");
            goSelected = parent.transform.Find("Img_Select").gameObject;
            goDeath = parent.transform.Find("Go_Death").gameObject;
        }

        public void SetActivity(bool _activity)
        {
            parent.SetActive(_activity);
        }

        public void DisplayHeroInfo(int _heroId, string _heroName, uint _power, bool _isDead, bool _selected, System.Action _onClickAction)
        {
            // Each call adds another click listener, and Clear removes them all. Any previous
            // portrait is destroyed before the new one loads.
            CatDebugger.Log("heroId: {0}, name: {1}, power: {2}, selected: {3}", _heroId, _heroName, _power, _selected);
            onClickAction = _onClickAction;
            btnSelect.onClick.AddListener(OnSelectBtnClick);
            txtHeroName.text = _heroName;
            txtHeroPower.text = _power.ToString();
            // A dead hero is never shown as selected, even when the caller asks for it.
            bool _selectedFlag = _selected && !_isDead;
            goSelected.SetActive(_selectedFlag);
            goDeath.SetActive(_isDead);
            if (goCharactor != null)
            {
                goCharactor.Destroy();
                goCharactor = null;
            }
            // The portrait prefab is looked up by hero id; if none loads, the slot is left without
            // a portrait.
            GameObject _go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeroPortrait_" + _heroId, false, true);
            if (_go != null)
            {
                goCharactor = UnityEngine.Object.Instantiate(_go);
                // Placed at the Go_Hero anchor with zero offset, no rotation and unit scale.
                goCharactor.transform.SetParentEx(trfHeroPosition, Vector3.zero, Quaternion.identity, Vector3.one);
                goCharactor.SetActive(true);
            }
        }

        private void OnSelectBtnClick()
        {
            if (onClickAction != null)
            {
                onClickAction();
            }
        }

        public void SetSelectActivie(bool active)
        {
            goSelected.SetActive(active);
        }

        public void SetDead(bool dead)
        {
            goDeath.SetActive(dead);
        }

        public void SetClickAction(System.Action _action)
        {
            onClickAction = _action;
        }

        public void Clear()
        {
            onClickAction = null;
            btnSelect.onClick.RemoveAllListeners();
            
            if (goCharactor != null)
            {
                goCharactor.Destroy();
                goCharactor = null;
            }
        }

    }
}
