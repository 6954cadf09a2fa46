/*
 * Shows one opponent row in the async arena prepare list. Awake caches child controls by path,
 * OnEnable and OnDisable attach and detach the click handlers, and InitCtrl binds an opponent plus
 * the shared AsyncArenaBiz and fills the row. Which button appears depends on the opponent's rank
 * compared with the player's rank held in that biz. The click handlers check vigor from the same
 * biz before opening the team edit, mop-up or team info window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 获取竞争对手队伍面板Item
/// </summary>
public class NewArenaPrepareItem : MonoBehaviour
{
    private Text mTxtName;
    private Image mImgIcon;
    private Text mTxtRank;
    private Text mTxtCombatPower;
    private Button mBtnChallenge;
    private Button mBtnSwipe;
    private Text mTxtTeamLevel;
    private Text mTxtRankName;

    private Image mImgTeamFrame;

    private GameObject mGoMyBg;
    private GameObject mGoOppBg;

    private UIEventListener listener;

    private OpponentInfo mBindOpponent;
    private AsyncArenaBiz mAsyncArenaBiz;

    #region External Interface

    /// <summary>
    /// 初始化Item类
    /// </summary>
    /// <param name="info">竞争对手信息</param>
    public void InitCtrl(OpponentInfo info, AsyncArenaBiz asyncArenaBiz)
    {
        // ShowOpponentInfo reads the controls cached in Awake, so InitCtrl has to be called after
        // Awake has run.
        mBindOpponent = info;
        mAsyncArenaBiz = asyncArenaBiz;

        ShowOpponentInfo();
    }

    #endregion

    #region Monobehaviour Lifecycle

    private void Awake()
    {
        mTxtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        
        mImgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIcon/Img_TeamIconMask/Img_TeamIcon");
        mImgTeamFrame = UGUITool.GetChildControl<Image>(gameObject, "Go_TeamIcon/Img_TeamFrame");
        mTxtRank = UGUITool.GetChildControl<Text>(gameObject, "Go_Rank/Txt_Rank");
        mTxtRankName = UGUITool.GetChildControl<Text>(gameObject, "Go_Rank/Txt_Static");
        mTxtCombatPower = UGUITool.GetChildControl<Text>(gameObject, "Go_Power/Txt_Power");


        mBtnChallenge = UGUITool.GetChildControl<Button>(gameObject, "Btn_Fight");
        mBtnSwipe = UGUITool.GetChildControl<Button>(gameObject, "Btn_Swipe");
        mTxtTeamLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_TeamIcon/Txt_TeamLevel");

        // Both backgrounds are found as direct children and dereferenced at once, so each must
        // exist under the item.
        mGoMyBg = transform.Find("Img_bg_Player").gameObject;
        mGoOppBg = transform.Find("Img_bg_list").gameObject;
    }

    private void OnEnable()
    {
        mBtnChallenge.onClick.AddListener(BtnChallenge_OnClick);
        mBtnSwipe.onClick.AddListener(BtnSwipe_OnClick);

        // The listener is kept in a field so OnDisable can detach this same handler; pairing the
        // += here with the -= there keeps one subscription per enable.
        listener = UGUITool.AddMissingComponent<UIEventListener>(mImgTeamFrame.gameObject);
        listener.onClick += OnIconClick;
    }

    private void OnDisable()
    {
        mBtnChallenge.onClick.RemoveAllListeners();
        mBtnSwipe.onClick.RemoveAllListeners();

        listener.onClick -= OnIconClick;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// 显示数据
    /// </summary>
    private void ShowOpponentInfo()
    {
        mTxtName.text = mBindOpponent.name;
        // White is set on every bind so a reused row that was last shown as the player's own, in
        // green, does not keep that color.
        mTxtName.color = Constant.CatColorWhite;
        int captainId = mBindOpponent.captainId;

        /// 获取队长信息
        RefActor captainActor = RefActor.GetRefData(captainId);
        // Without captain data the error is logged and the icon keeps whatever sprite it already
        // had.
        if (captainActor == null)
        {
            CatDebugger.LogError(string.Format("无法获取竞争对手队长静态信息, Id:{0} 导致获取头像失败", captainId));
        }
        else
        {
            RefIcon.SetSprite(mImgIcon, captainActor.HeadIcon);
        }

        mTxtRank.text = mBindOpponent.rank.ToString();
        mTxtCombatPower.text = mBindOpponent.combatPower.ToString();
        int myRank = mAsyncArenaBiz.mMyRank.Value;

        // Both buttons start hidden and at most one is turned back on, so the player's own row
        // shows neither.
        mBtnSwipe.gameObject.SetActive(false);
        mBtnChallenge.gameObject.SetActive(false);

        mTxtRankName.text = RefLanguage.GetLanguage("Rank").Content;

        // Example: with myRank 10, an opponent at rank 15 gets the swipe button, one at rank 5
        // gets the challenge button, and rank 10 is the player's own row.
        if (mBindOpponent.rank > myRank)
        {
            mBtnSwipe.gameObject.SetActive(true);
        }
        else if (mBindOpponent.rank < myRank)
        {
            mBtnChallenge.gameObject.SetActive(true);
        }
        
        //如果対手为自己则显示不同的UI
        if (mBindOpponent.rank == myRank)
        {
            mTxtRankName.text = RefLanguage.GetLanguage("MyRank").Content;
            mTxtName.color = Constant.CatColorGreen;

            mGoOppBg.SetActive(false);
            mGoMyBg.SetActive(true);
        }
        else
        {
            mGoOppBg.SetActive(true);
            mGoMyBg.SetActive(false);
        }

        mTxtTeamLevel.text = mBindOpponent.teamLevel.ToString();
    }

    private void BtnChallenge_OnClick()
    {
        // The player's rank is read from the biz at click time, not taken from when the row was
        // filled.
        if(mAsyncArenaBiz.mMyRank.Value == mBindOpponent.rank)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("CannotChallengeYourself").Content, 200f, 1f);
            return;
        }

        int cost = RefGeneral.GetIntValue("SyncArenaChallengeCost");
        // With too little vigor the currency-lack handling runs and no window opens.
        if (mAsyncArenaBiz.mVigorCount.Value < cost)
        {
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Vigour);
            return;
        }

        TeamEditBiz biz = new TeamEditBiz(
            true,
            EDungeonType.AsyncBattle, EDungeonTeamType.Attacker, TeamEditType.AsyncArena, 0);

        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", biz, null);
    }

    private void BtnSwipe_OnClick()
    {
        int cost = RefGeneral.GetIntValue("SyncArenaChallengeCost");
        int vigor = mAsyncArenaBiz.mVigorCount.Value;

        if (vigor < cost)
        {
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Vigour);
            return;
        }

        int sweepCount = 0;

        // Sweeps are capped at five and otherwise limited to the runs the player can afford: with
        // cost 2, vigor 7 gives 3 and vigor 12 gives 5. A cost of zero never reaches the division.
        if (vigor < cost * 5)
        {
            sweepCount = vigor / cost;
        }
        else
        {
            sweepCount = 5;
        }

        // The swipe request goes to the biz for the bound rank, and the mop-up window is opened
        // with that same biz.
        mAsyncArenaBiz.DoAsyncArenaSwipe(mBindOpponent.rank, sweepCount);
        Singleton<UIWindowController>.Instance.OpenWindow("ArenaMopupWin", mAsyncArenaBiz, null);
    }

    private void OnIconClick()
    {
        AsyncArenaTeamInfoBiz asynctInfo = new AsyncArenaTeamInfoBiz(mBindOpponent);
        Singleton<UIWindowController>.Instance.OpenWindow("AsyncArenaTeamInfoWin", asynctInfo, null);
    }

    #endregion
}
