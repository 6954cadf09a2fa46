/*
 * Shows the result screen after a won boss-invade fight. AddSubscribe takes the BIFightVictoryBiz
 * and reads its fight result. It resolves the boss name through raid and actor reference data,
 * then passes the title, fight time, level change, damage records and reward list to the nested
 * panel. The panel loads the item-slot prefab once and keeps its slots. It creates new slots only
 * when more rewards arrive than it holds and hides the surplus. The quit button sends a quit-stage
 * message, and the statistics button opens a separate window built from the battle record.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossInvadeVictoryWin : UIBaseWindow
{

    /// <summary>
    /// Wraps the Go_BossRaid panel; BindController must be called before any Display method.
    /// </summary>
    public class BIFightWinPanel
    {
        private GameObject parent;
        private Text txtBossBrief;
        private Text txtFightTime;
        private Text txtDamage;
        private Text txtRecord;
        private Text txtNullAwardTip;

        private GameObject goNewLevel;
        private GameObject goAwardContent;

        private GameObject prefab;
        private System.Collections.Generic.List<ItemSlotCtrl> rewardCtrl;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            txtBossBrief = parent.GetChildControl<Text>("Txt_BossInfo");
            txtFightTime = parent.GetChildControl<Text>("Go_TimeRecordInfo/Go_Time/Txt_TimeCost");
            txtDamage = parent.GetChildControl<Text>("Go_KillInfo/Txt_Dmg");
            txtRecord = parent.GetChildControl<Text>("Go_KillInfo/Txt_NewRecord");
            txtNullAwardTip = _parent.GetChildControl<Text>("Txt_BossDailyAssistChanceMax");
            // Container under which reward slot instances are parented.
            goAwardContent = parent.transform.Find("GroupBox_Item/GroupBox_Item").gameObject;
            goNewLevel = parent.transform.Find("Go_TimeRecordInfo/Go_RankNewRecord").gameObject;

            // Slot list that the shown code only adds to; surplus slots are hidden and reused on
            // the next DisplayAward call.
            rewardCtrl = new System.Collections.Generic.List<ItemSlotCtrl>();
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void DisplayAward(System.Collections.Generic.List<Reward> _reward)
        {
            // With no rewards, only the empty-reward tip is shown and the slot list is left
            // untouched.
            if (_reward == null || _reward.Count == 0)
            {
                txtNullAwardTip.gameObject.SetActive(true);
            }
            else
            {
                txtNullAwardTip.gameObject.SetActive(false);
                // The prefab is loaded on the first non-empty reward list and cached for later
                // calls.
                if (prefab == null)
                {
                    prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_ItemSlot", false, true);
                }
                // Example: 5 rewards and 3 slots give dec = 2, so two slots are created; 2 rewards
                // and 3 slots give dec = -1, so nothing is created and the third slot is hidden
                // below.
                int dec = _reward.Count - rewardCtrl.Count;

                if (dec > 0)
                {
                    GameObject go = null;
                    ItemSlotCtrl ctrl = null;
                    for (int i = 0; i < dec; i++)
                    {
                        go = Object.Instantiate(prefab);
                        // Places each new slot under the award container with the zero position,
                        // identity rotation and unit scale passed here.
                        go.transform.SetParentEx(goAwardContent.transform, Vector3.zero, Quaternion.identity, Vector3.one);

                        ctrl = go.GetComponent<ItemSlotCtrl>();
                        rewardCtrl.Add(ctrl);
                    }
                }

                for (int i = 0; i < rewardCtrl.Count; i++)
                {
                    if (i < _reward.Count)
                    {
                        rewardCtrl[i].gameObject.SetActive(true);
                        rewardCtrl[i].Init(_reward[i]);
                    }
                    else
                    {
                        rewardCtrl[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        public void DisplayBasicInfo(string _title, int _fightSecond, int _levelDelta)
        {
            txtBossBrief.text = _title;

            txtFightTime.text = TimeUtil.ConvertSecondsToFormatStringMS(_fightSecond);
            // The new-level marker shows only for a positive change; a boss going from level 5 to
            // 6 gives 1 and shows it.
            goNewLevel.SetActive(_levelDelta > 0);
        }

        public void DisplayDamageInfo(int _damage, bool _isHistoryMax, bool _isTodayMax)
        {
            txtDamage.text = _damage.ToString();
            // The all-time record outranks the daily one: if both flags are true, only the
            // all-time text is shown.
            if (_isHistoryMax)
            {
                txtRecord.gameObject.SetActive(true);
                txtRecord.text = GameMessage.GetLang("$Win_BossInvadeVictory_05");
            }
            else if (_isTodayMax)
            {
                txtRecord.gameObject.SetActive(true);
                txtRecord.text = GameMessage.GetLang("$Win_BossInvadeVictory_04");
            }
            else
            {
                txtRecord.gameObject.SetActive(false);
            }
        }
    }

    private Button btnDataStatistics;
    private Button btnQuit;

    private BIFightWinPanel bossInvadeVictoryPanel;

    private EDungeonType dungeonType;

    private BIFightVictoryBiz biFightVictoryBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnDataStatistics = UGUITool.GetChildControl<Button>(gameObject, "Btn_DataStatistics");
        btnQuit = UGUITool.GetChildControl<Button>(gameObject, "Btn_Quit");

        bossInvadeVictoryPanel = new BIFightWinPanel();
        bossInvadeVictoryPanel.BindController(transform.Find("Go_BossRaid").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners added here are removed in OnPreClose, so reopening doesn't add duplicate
        // handlers.
        btnQuit.onClick.AddListener(OnBtn_back);
        btnDataStatistics.onClick.AddListener(OnBtn_date);
        btnQuit.gameObject.SetActive(true);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnDataStatistics.onClick.RemoveAllListeners();
        btnQuit.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        dungeonType = EDungeonType.BossInvade;
        biFightVictoryBiz = windowBiz as BIFightVictoryBiz;

        InitBossInvadeInfo();
    }

    void OnBtn_back()
    {
        // Quit only sends the message; this method does not close the window.
        MsgSender.SendMsg(SendType.QuitStage);
    }

    void OnBtn_date()
    {

        // The statistics window gets a new biz built from this fight's battle record.
        MultiPVEStatisticsBiz mpvE = new MultiPVEStatisticsBiz(biFightVictoryBiz.QueryBattleRecord());
        Singleton<UIWindowController>.Instance.OpenWindow("MultiPVEDataWin", mpvE, null);
    }


    private void InitBossInvadeInfo()
    {
        var fightResult = biFightVictoryBiz.FightResult;
        int bossID = fightResult.BossId;
        int bossLevel = fightResult.BossLevel;
        int newLevel = fightResult.BossNewLevel;
        int fightTime = fightResult.FightTime;
        int damage = fightResult.damage;
        bool isHistoryMax = fightResult.isHistoryMax;
        bool isTodayMax = fightResult.isTodayMax;

        // The boss id and level select the raid row; its actorId gives the actor row whose Name
        // key is localized.
        var refBossInvade = RefbossRaid.GetRefData(bossID, bossLevel);
        var bossBasicData = RefActor.GetRefData(refBossInvade.actorId);
        string bossName = GameMessage.GetLang(bossBasicData.Name);
        string title = GameMessage.GetLang("BossInvadeVictoryTip", bossLevel, bossName);
        // The level change is the new level minus the fought level.
        bossInvadeVictoryPanel.DisplayBasicInfo(title, fightTime, newLevel - bossLevel);
        bossInvadeVictoryPanel.DisplayDamageInfo(damage, isHistoryMax, isTodayMax);
        bossInvadeVictoryPanel.DisplayAward(biFightVictoryBiz.QueryRewardList());
    }
}
