/*
 * Shows the victory screen of a UGC battle. OnInitGUI caches the names, icons, cup labels,
 * castle-exp block, five reward item slots and the Animator, if there is one. AddSubscribe reads
 * UGCBattleVictoryWinBiz and picks an opening animation by attack type. For castle attacks it
 * animates the cup and castle-exp gains, and for every attack it fills the item slots from the
 * reward dictionary. The quit button listener lives from OnPreOpen to OnPreClose and leaves the
 * stage via the battle manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 战斗胜利弹窗.
/// </summary>
public class UGCBattleVictoryWin : UIBaseWindow {
    private Text m_TxtMyName;
    private Text m_TxtEnemyName;

    private Image m_ImgMyHeadIcon;
    private Image m_ImgEnemyHeadIcon;

    private Text m_TxtCurrentCupNum;
    private Text m_TxtAddCupNum;

    private Text m_TextContent;
    private GameObject m_CastalExp;
    private Text m_TxtCastalExp;
    /// <summary>
    /// The five slots are bound to Go_Item0 through Go_Item4. AddSubscribe hides them all, then
    /// re-enables one slot per reward entry.
    /// </summary>
    private ItemSlotCtrl[] m_ItemSlotCtrls = new ItemSlotCtrl[5];

    private Button m_BtnQuit;

    //Animator
    private Animator m_AnimatorCtrl;

    UGCBattleVictoryWinBiz m_WinBiz;

    protected sealed override void OnInitGUI() {
        base.OnInitGUI();
        m_TxtMyName = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Player/Go_PlayerName/Txt_SelfName");
        m_TxtEnemyName = UGUITool.GetChildControl<Text>(gameObject, "Go_PeakBattle/Go_Enemy/Go_EnemyName/Txt_EnemyName");
        m_ImgMyHeadIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Player/Img_PlayerIcon");
        m_ImgEnemyHeadIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_PeakBattle/Go_Enemy/Img_EnemyIcon");
        m_TxtCurrentCupNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Go_CupUp/Go_CurrentCup/Txt_CurrentCupNum");
        m_TxtAddCupNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Go_CupUp/Go_ExtraCupUp/Txt_CupUpNum");
        //Transform
        m_CastalExp = transform.Find(@"Go_Reward/Go_RewardItem/Go_Exp").gameObject;
        m_TxtCastalExp = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Go_RewardItem/Go_Exp/Txt_Num");
        m_TextContent = UGUITool.GetChildControl<Text>(gameObject, "Go_Reward/Txt_Content");
        m_BtnQuit = UGUITool.GetChildControl<Button>(gameObject, "Go_BtnList/Btn_Quit");
        for (int i = 0; i < m_ItemSlotCtrls.Length; i++) {
            m_ItemSlotCtrls[i] = UGUITool.GetChildControl<ItemSlotCtrl>(gameObject, string.Format("Go_Reward/Go_RewardItem/Go_Item{0}/Go_Icon", i));
        }
        // This can be null when the window object has no Animator, so AddSubscribe checks it
        // before playing a state.
        m_AnimatorCtrl = GetComponent<Animator>();
    }

    protected sealed override void OnPreOpen() {
        base.OnPreOpen();
        m_BtnQuit.onClick.AddListener(OnBtnQuitClick);
    }

    protected sealed override void AddSubscribe() {
        base.AddSubscribe();

        // Every field read below comes from this biz object, which the window owns for the current
        // opening.
        m_WinBiz = windowBiz as UGCBattleVictoryWinBiz;

        m_TxtMyName.text = m_WinBiz.myPlayerName;
        m_TxtEnemyName.text = m_WinBiz.enemyName;
        if (m_WinBiz.playerIcon > 0) {
            RefActor refData = RefActor.GetRefData(m_WinBiz.playerIcon);
            RefIcon.SetSprite(m_ImgMyHeadIcon, refData.HeadIcon);
        }
        if (!string.IsNullOrEmpty(m_WinBiz.enemyIcon)) {
            RefIcon.SetSprite(m_ImgEnemyHeadIcon, m_WinBiz.enemyIcon);
        }

        //默认关闭动作停留
        m_CastalExp.SetActive(false);
        // Set to true when castle exp is shown or when any item is listed; at the end it decides
        // whether Txt_Content is visible.
        bool getReward = false;

        m_TxtCurrentCupNum.text = m_WinBiz.finalCup.ToString();
        m_TxtAddCupNum.text = m_WinBiz.addCup.ToString();

        //飞出荣耀奖杯
        if (m_WinBiz.attackType == UGCBattleVictoryWinBiz.E_AttackType.Castle) {
            if (m_AnimatorCtrl != null) {
                m_AnimatorCtrl.Play(@"EnemyOpen");
            }
            StartCoroutine(NumberAnimation(m_TxtAddCupNum, m_WinBiz.addCup));
            // Castle exp appears only for a positive gain. Its label starts empty and the count-up
            // begins after one second.
            if (m_WinBiz.addCastleExp > 0) {
                m_CastalExp.SetActive(true);
                m_TxtCastalExp.text = string.Empty;
                getReward = true;
                StartCoroutine(NumberAnimation(m_TxtCastalExp, m_WinBiz.addCastleExp));
            }
        }
        //播放资源点占领动画
        else if (m_WinBiz.attackType == UGCBattleVictoryWinBiz.E_AttackType.ResIsland) {
            if (m_AnimatorCtrl != null) {
                m_AnimatorCtrl.Play(@"ResourceOpen");
            }
        }

        // 隐藏所有物品格子
        for (int i = 0; i < m_ItemSlotCtrls.Length; i++) {
            m_ItemSlotCtrls[i].gameObject.SetActive(false);
        }
        int itemIndex = 0;
        // Each dictionary entry takes the next slot from index 0 upward, in enumeration order, and
        // passes the item id and its mapped value to Init.
        foreach (int itemId in m_WinBiz.itemDict.Keys) {
            m_ItemSlotCtrls[itemIndex].gameObject.SetActive(true);
            m_ItemSlotCtrls[itemIndex].Init(itemId, m_WinBiz.itemDict[itemId]);
            getReward = true;
            itemIndex++;
        }
        m_TextContent.gameObject.SetActive(getReward);
    }

    private void OnBtnQuitClick()
    {
        var curStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        var ugcBattle = curStage.BattleMgr as UGCModuleBattleManager;
        ugcBattle.DoQuitStage();
    }

    protected sealed override void OnPreClose() {
        base.OnPreClose();
        m_BtnQuit.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Same count-up as the defeat window: a one-second wait, steps of ceil(value × deltaTime),
    /// then the exact value to remove any overshoot.
    /// </summary>
    private IEnumerator NumberAnimation(Text text, int value) {
        yield return new WaitForSeconds(1f);
        int shownValue = 0;
        while (shownValue < value) {
            shownValue += Mathf.CeilToInt(value * Time.deltaTime);
            text.text = shownValue.ToString();
            yield return null;
        }
        text.text = value.ToString();
    }
}
