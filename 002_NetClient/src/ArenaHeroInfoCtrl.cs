/*
 * Drives one opponent card in the asynchronous arena list: it caches its child widgets in Awake
 * and, once a biz object and a list index are bound, draws that opponent's rank, name, level and
 * combat power. With the five-argument binding, subscriptions to the opponent list and the
 * player's rank redraw the card through ShowInfo. OnEnable and OnDisable add and remove the UI
 * listeners and subscriptions as a pair. Clicking the sweep button or the opponent model checks
 * vigor against a configured cost before starting a sweep or opening team edit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniRx;

public class ArenaHeroInfoCtrl : MonoBehaviour {
    #region UI
    private Text mTxtRank;
    private Text mTxtName;
    private Text mTxtTeamLevel;
    private Text mTxtCombatPower;
    private Button mBtnSweep;
    private GameObject mOpponentModel;
    /// <summary>
    /// Kept in OnEnable so OnDisable detaches the same three handlers from the same component.
    /// </summary>
    private UIEventListener listener;
    #endregion


    #region 数据
    private AsyncArenaBiz mAsyncArenaBiz;
    /// <summary>
    /// Position in the biz's opponent list; ShowInfo reads the entry at this index, so it must be
    /// in range whenever the list or rank changes.
    /// </summary>
    private int mBindIndex;
    /// <summary>
    /// Rank of the bound opponent as of the last ShowInfo; both click handlers use it, so it stays
    /// 0 until ShowInfo has run.
    /// </summary>
    private int mRank;
    #endregion


    #region UnityCallBack
    private void Awake() {
        #region UI
        mTxtRank = UGUITool.GetChildControl<Text>(gameObject, "Txt_Rank");
        mTxtName = UGUITool.GetChildControl<Text>(gameObject, "InfoBottom/Txt_Name");
        mTxtTeamLevel = UGUITool.GetChildControl<Text>(gameObject, "InfoBottom/Img_TeamLevel/Txt_TeamLevel");
        mTxtCombatPower = UGUITool.GetChildControl<Text>(gameObject, "InfoBottom/Txt_CombatPower");
        mBtnSweep = UGUITool.GetChildControl<Button>(gameObject, "InfoBottom/Btn_Sweep");
        mOpponentModel = transform.Find("Img_OpponentModel").gameObject;
        UGUITool.AddMissingComponent<UIEventListener>(mOpponentModel);
        #endregion
    }

    private GameObject mGoHeroModel;
    private GameObject mGoTeamInfoWnd;
    private GameObject mGoCamera;
    /// <summary>
    /// Holds the disposables from AddSubscribe; OnDisable disposes them and clears the list, so
    /// each OnEnable starts with an empty list.
    /// </summary>
    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();
    private void OnEnable() {
        #region UI
        mBtnSweep.onClick.AddListener(BtnSweep_OnClick);
        listener = UGUITool.AddMissingComponent<UIEventListener>(mOpponentModel);
        listener.onClick += OnOpponentModel_Click;
        listener.onPress += OnOpponentModel_Press;
        listener.onPressEnd += OnOpponentModel_PressEnd;
        #endregion

        // Subscribes only if a biz is already bound; on first activation before binding,
        // AddSubscribe returns early and BindingOpponentInfo subscribes instead.
        AddSubscribe();
    }

    private void OnDisable() {
        #region UI
        mBtnSweep.onClick.RemoveAllListeners();
        listener.onClick -= OnOpponentModel_Click;
        listener.onPress -= OnOpponentModel_Press;
        listener.onPressEnd -= OnOpponentModel_PressEnd;
        #endregion
        //数据订阅取消
        for (int i = subscribe.Count - 1; i >= 0; i--) {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    private void AddSubscribe() {
        // The biz is null until a BindingOpponentInfo call, so returning here lets OnEnable run on
        // an unbound card.
        if (mAsyncArenaBiz == null) {
            return;
        }

        subscribe.Add(mAsyncArenaBiz.mOpponentList.Subscribe(x => OnHeroInfoChange(x)));
        subscribe.Add(mAsyncArenaBiz.mMyRank.Subscribe(x => OnMyRankChange(x)));
    }

    #endregion


    #region 外部接口
    /// <summary>
    /// Full binding: stores the model, team-info window and camera references and subscribes, so
    /// later changes to the opponent list or the player's rank redraw the card.
    /// </summary>
    public void BindingOpponentInfo(
        AsyncArenaBiz biz, 
        int bindIndex, 
        GameObject goModel, 
        GameObject goTeamInfoWnd, 
        GameObject goCamera) {

        mAsyncArenaBiz = biz;
        mBindIndex = bindIndex;
        mGoHeroModel = goModel;
        mGoTeamInfoWnd = goTeamInfoWnd;
        mGoCamera = goCamera;
        AddSubscribe();
    }

    /// <summary>
    /// Light binding: draws once from current values and adds no subscription, so the card does not
    /// refresh on later changes.
    /// </summary>
    public void BindingOpponentInfo(AsyncArenaBiz biz, int bindIndex, GameObject goTeamInfoWnd) {
        mAsyncArenaBiz = biz;
        mBindIndex = bindIndex;
        mGoTeamInfoWnd = goTeamInfoWnd;
        ShowInfo();
    }
    #endregion


    #region 数据刷新,订阅
    private void ShowInfo() {
        OpponentInfo info = mAsyncArenaBiz.mOpponentList.Value[mBindIndex];
        int myRank = mAsyncArenaBiz.mMyRank.Value;
        mRank = info.rank;

        mTxtRank.text = "排名: " + mRank;
        mTxtName.text = info.name;
        mTxtTeamLevel.text = GameMessage.GetLang("LvKey") + info.teamLevel.ToString();
        mTxtCombatPower.text = "战力" + info.combatPower;
        // A smaller number is a better rank: with myRank 10, an opponent ranked 5 hides the sweep
        // button and one ranked 15 shows it; the player's own card, matched by name, also hides
        // it.
        if (myRank > mRank || info.name == mAsyncArenaBiz.mMyName.Value) {
            //敌人排名大于玩家排名
            mBtnSweep.gameObject.SetActive(false);
        } else {
            mBtnSweep.gameObject.SetActive(true);
        }

        // The card whose name matches the player's team name gets green text and the "my rank"
        // label; every other card is reset to white.
        if (Singleton<CharacterMgr>.Instance.TeamName.Value == info.name) {
            mTxtRank.text = "我的排名: " + mRank;
            mTxtRank.color = Constant.CatColorGreen;
            mTxtCombatPower.color = Constant.CatColorGreen;
        } else {
            mTxtRank.color = Constant.CatColorWhite;
            mTxtCombatPower.color = Constant.CatColorWhite;
        }
    }

    //排名改变
    private void OnHeroInfoChange(List<OpponentInfo> info) {
        ShowInfo();
    }

    private void OnMyRankChange(int myRank) {
        ShowInfo();
    }
    #endregion


    #region 回调
    private void BtnSweep_OnClick() {
        // A sweep runs five fights, so it needs five times the per-challenge cost: with a cost of
        // 2, at least 10 vigor is required.
        int needVigor = RefGeneral.GetIntValue("SyncArenaChallengeCost", 0) * 5;
        if (mAsyncArenaBiz.mVigorCount.Value < needVigor) {
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Vigour);
            return;
        }

        // Sweeps five times against the cached mRank, then opens the result window with the same
        // biz.
        mAsyncArenaBiz.DoAsyncArenaSwipe(mRank, 5);
        Singleton<UIWindowController>.Instance.OpenWindow("ArenaMopupWin", mAsyncArenaBiz);
    }

    private void OnOpponentModel_Click() {
        // Clicking the player's own model shows a tip instead of opening team edit.
        if (mAsyncArenaBiz.mMyRank.Value == mRank) {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("CantChangeSelf").Content, 200f, 1f);
            return;
        }

        // A single challenge needs only one unit of the configured cost.
        int needVigor = RefGeneral.GetIntValue("SyncArenaChallengeCost", 0);
        if (mAsyncArenaBiz.mVigorCount.Value < needVigor) {
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Vigour);
            return;
        }

        TeamEditBiz biz = new TeamEditBiz(true, EDungeonType.AsyncBattle, EDungeonTeamType.Defender, TeamEditType.AsyncArena);
        Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", biz);
    }

    private void OnOpponentModel_Press(PointerEventData eventData) {

    }

    private void OnOpponentModel_PressEnd() {
        // Releasing the press hides the shared team info window; the press handler itself does
        // nothing.
        mGoTeamInfoWnd.SetActive(false);
    }
    #endregion
}
