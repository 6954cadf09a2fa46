/*
 * Shows the free PvP melee settlement: the player's weekly and gained score, fixed reward amounts,
 * and up to five ranked player rows. OnInitGUI runs before any data arrives. It finds the
 * controls, wraps the five layout elements as rank rows, and fills the reward texts from the
 * "freePvPFightRewards" setting. AddSubscribe reads the MeleeBattleSettlementWinBiz passed as
 * window data and fills or hides each row. OnPreOpen and OnPreClose pair up button listeners. Back
 * returns to the main stage. Again either offers a vigor purchase or clears the battle manager and
 * rejoins the queue through IMeleeBattleModel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MeleeBattleSettlementWin : UIBaseWindow, IEscapeClickHandler
{
    private Text m_Txt_WeekScore;
    private Text m_Txt_Score;
    private Text m_Txt_Gold;
    private Text m_Txt_DuelistCoin;

    private Button m_Btn_Back;
    private Button m_Btn_Again;

    /// <summary>
    /// Fixed pool of five rows, matching Go_LayoutElement0 to Go_LayoutElement4.
    /// </summary>
    private BattleRankItem[] battleRankItems;
    private MeleeBattleSettlementWinBiz m_Biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        m_Txt_WeekScore = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleSettlement/Go_Settlement/Go_ScoreNum/Txt_Num");
        m_Txt_Score = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleSettlement/Go_Settlement/Go_ScoreNum/Txt_Upgrade");
        m_Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_MeleeBattleSettlement/Btn_Back");
        m_Btn_Again = UGUITool.GetChildControl<Button>(gameObject, "Go_MeleeBattleSettlement/Btn_Again");
        m_Txt_Gold = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleSettlement/Go_Reward/Go_Gold/Txt_Num");
        m_Txt_DuelistCoin = UGUITool.GetChildControl<Text>(gameObject, "Go_MeleeBattleSettlement/Go_Reward/Go_PeakMoney/Txt_Num");

        battleRankItems = new BattleRankItem[5];
        for (int i = 0; i < 5; i++)
        {
            var path = "Go_MeleeBattleSettlement/Go_Settlement/Go_ScrollReact/Go_LayoutGroup/Go_LayoutElement{0}";
            // Find returns null when an element is missing, and the .gameObject access then
            // throws.
            var go = transform.Find(String.Format(path, i)).gameObject;
            battleRankItems[i] = new BattleRankItem(go.transform);
        }

        // The texts are set only when the setting splits into exactly two parts. Otherwise the
        // prefab text stays.
        var rewardString = RefGeneral.GetStringValue("freePvPFightRewards", string.Empty);
        if (!string.IsNullOrEmpty(rewardString))
        {
            var rewards = rewardString.Split(',');
            if (rewards.Length == 2)
            {
                m_Txt_Gold.text = rewards[0];
                m_Txt_DuelistCoin.text = rewards[1];
            }
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // OnPreClose removes all listeners again, so each open adds exactly one handler per
        // button.
        m_Btn_Back.onClick.AddListener(OnBackBtnClick);
        m_Btn_Again.onClick.AddListener(OnAgainBtnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The window data is expected to be a MeleeBattleSettlementWinBiz. A different type makes
        // m_Biz null, and the m_Biz.Players access throws.
        m_Biz = windowBiz as MeleeBattleSettlementWinBiz;
        for (int i = 0; i < 5; i++)
        {
            // Players arrive already sorted by the biz constructor. Entries past the fifth are not
            // shown, and rows past the player count are hidden.
            if (m_Biz.Players != null && i < m_Biz.Players.Count)
            {
                battleRankItems[i].parent.gameObject.SetActive(true);
                // The self marker is set on the row whose fight player id matches the id the biz
                // stored for the local player.
                battleRankItems[i].Init(m_Biz.Players[i]._name, m_Biz.Players[i]._num_kills, (int)m_Biz.Players[i]._sg_id,
                    m_Biz.Players[i]._score, m_Biz.Players[i]._player_id_in_fight == m_Biz.MyPlayerFightId,
                    m_Biz.Players[i]._activity);
            }
            else
            {
                battleRankItems[i].parent.gameObject.SetActive(false);
            }
        }

        // The week score comes straight from CharacterMgr, and the gained score is shown
        // separately beside it.
        m_Txt_WeekScore.text = Singleton<CharacterMgr>.Instance.MeleeBattleWeekScore.ToString();
        m_Txt_Score.text = m_Biz.AddScore.ToString();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        m_Btn_Again.onClick.RemoveAllListeners();
        m_Btn_Back.onClick.RemoveAllListeners();
    }
    
    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        // Only the row wrappers are released here. The GameObjects themselves are not destroyed.
        for (int i = 0; i < 5; i++)
        {
            if (battleRankItems[i] != null)
            {
                battleRankItems[i].Destroy();
                battleRankItems[i] = null;
            }
        }
        battleRankItems = null;
    }

    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully open. In any other state it returns
        // false so the press can go elsewhere.
        if (windowState == UIBaseWindow.WindowState.Opened)
        {
            OnBackBtnClick();
            return true;
        }

        return false;
    }

    private void OnBackBtnClick()
    {
        CatGame.Instance.EnterMainStage(isInit:true, finishComplete:(_cb)=> 
        {
            _cb();
            // NetBattleMgr is cleared inside the stage-entry callback, after _cb, rather than
            // before leaving.
            Singleton<NetBattleMgr>.Instance.Clear();
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
        });
    }

    private void OnAgainBtnClick()
    {
        var tMetleBattleModel = Singleton<PersistentMgr>.Instance.GetInterface<TangledWarfareModel>();
        // If vigor is below the model's NeedVigor, a purchase prompt appears instead of a rejoin.
        if (Singleton<CurrencyMgr>.Instance.Vigor.Value < tMetleBattleModel.NeedVigor)
        {
            var iShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();

            // The first action (cancel) does nothing, and the second opens the resource purchase
            // window for item 4003 from the shop data.
            GameMessage.ConfirmCancelBox(
                GameMessage.GetLang("VigourPurchaseTip"),
                GameMessage.GetLang("Cancel"),
                GameMessage.GetLang("Confirm"),
                () => { },
                () =>
                {
                    var biz = new ItemPurchaseBiz(iShopData, 4003);
                    Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", biz);
                });
        }
        else
        {
            // The previous battle's state is cleared before queueing, because the next
            // enter-battlefield notify reinitialises NetBattleMgr.
            Singleton<NetBattleMgr>.Instance.Clear();
            Singleton<PersistentMgr>.Instance.GetInterface<IMeleeBattleModel>().JoinFightQueue(
                (_protoSend, _protoRecv) =>
                {
                    CatDebugger.Log("SetMeleeBattleTeamCallBack() => 成功加入FightQueue,等待匹配......");
                    // The match window opens from the queue request's response handler.
                    Singleton<UIWindowController>.Instance.OpenWindowSync("MeleeBattleMatchWin");
                });
        }
    }

    /// <summary>
    /// Wraps one ranking row's child controls, looked up by fixed child names under the row
    /// transform.
    /// </summary>
    class BattleRankItem
    {
        public Transform parent;
        private Text m_Txt_Name;
        private Text m_Txt_Server;
        private Text m_Txt_Kill;
        private Text m_Txt_Integral;
        private Text m_Txt_Double;

        private Image m_Img_Self;

        /// <summary>
        /// Only the lookups run here. Values are set later by Init each time the window opens.
        /// </summary>
        public BattleRankItem(Transform _parent)
        {
            parent = _parent;
            m_Txt_Name = UGUITool.GetChildControl<Text>(_parent.gameObject, "Txt_Name");
            m_Txt_Kill = UGUITool.GetChildControl<Text>(_parent.gameObject, "Txt_Kill");
            m_Txt_Integral = UGUITool.GetChildControl<Text>(_parent.gameObject, "Txt_Integral");
            m_Txt_Double = UGUITool.GetChildControl<Text>(_parent.gameObject, "Txt_Double");
            m_Img_Self = UGUITool.GetChildControl<Image>(_parent.gameObject, "Img_Check");
            m_Txt_Server = UGUITool.GetChildControl<Text>(_parent.gameObject, "Txt_Server");
        }

        public void Init(string name, int killNum, int serverId, int integral, bool myHero, bool isDounble = false)
        {
            m_Txt_Name.text = name;
            // A server id of 7, for example, is shown as "S 7".
            m_Txt_Server.text = string.Format("S {0}", serverId);
            m_Txt_Kill.text = killNum.ToString();
            m_Txt_Integral.text = integral.ToString();
            
            // The double badge defaults to hidden when the caller leaves isDounble out.
            m_Txt_Double.gameObject.SetActive(isDounble);
            m_Img_Self.gameObject.SetActive(myHero);
        }

        public void Destroy()
        {
            parent = null;
            m_Txt_Name = null;
            m_Txt_Kill = null;
            m_Txt_Integral = null;
            m_Txt_Double = null;
            m_Txt_Server = null;
        }
    }
}
