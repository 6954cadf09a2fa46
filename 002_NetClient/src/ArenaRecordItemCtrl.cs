/*
 * Fills one row of a battle-record list in one of two modes. InitCtrl binds an arena record and
 * shows the result icon, a rank-change arrow and number, and win or lose markers. InitCtrlUgc
 * shows a UGC fight record instead, hiding the rank-change block and showing the lost amounts when
 * the defender lost. Both modes show the opponent's level, name, head icon and the time elapsed
 * since the fight. Awake must have cached every child reference before either init is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaRecordItemCtrl : MonoBehaviour {
    #region UI
    private Image mImgResult;
    /// <summary>
    /// 排名上升||下降
    /// </summary>
    private Image mImgRankChange;
    private Text mTxtRankChangeNum;
    private Image mImgOpponentHeadIcon;
    private Text mTxtOpponentTeamLevel;
    private Text mTxtOpponentName;
    private Text mTxtTimeDesc;
    private GameObject mGoWin;
    private GameObject mGoLose;
    #endregion

    #region 数据
    /// <summary>
    /// Set only by InitCtrl; ShowArenaRecord reads it with no null check.
    /// </summary>
    private ArenaRecordData mBindArenaRecord;
    #endregion


    #region UnityCallBack
    /// <summary>
    /// Also caches the UGC panel fields declared further down, which both init methods depend on.
    /// </summary>
    private void Awake() {
        mImgResult = UGUITool.GetChildControl<Image>(gameObject, "Img_Result");
        mImgRankChange = UGUITool.GetChildControl<Image>(gameObject, "Go_RankingChange/Img_RankingChange");
        mTxtRankChangeNum = UGUITool.GetChildControl<Text>(gameObject, "Go_RankingChange/Txt_RankingChange");
        GameObject opponentInfo = transform.Find("Go_OpponentInfo").gameObject;
        mImgOpponentHeadIcon = UGUITool.GetChildControl<Image>(opponentInfo, "Go_TeamIcon/Img_Mask/Img_TeamIcon");
        mTxtOpponentTeamLevel = UGUITool.GetChildControl<Text>(opponentInfo, "Go_Lvl/Txt_Lvl");
        mTxtOpponentName = UGUITool.GetChildControl<Text>(opponentInfo, "Txt_Name");
        mTxtTimeDesc = UGUITool.GetChildControl<Text>(gameObject, "Txt_Time");
        mGoWin = transform.Find("Go_Win").gameObject;
        mGoLose = transform.Find("Go_Lose").gameObject;
        Go_UGCRecord = transform.Find("Go_UGCRecord").gameObject;
        Go_RankingChange = transform.Find("Go_RankingChange").gameObject;
        Txt_CloudNum = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCRecord/Go_CloudIron/Txt_CloudNum");
        Txt_CupNum = UGUITool.GetChildControl<Text>(gameObject, "Go_UGCRecord/Go_Cup/Txt_CupNum");
    }
    #endregion

    #region 外部接口
    public void InitCtrl(ArenaRecordData arenaData) {
        mBindArenaRecord = arenaData;
        ShowArenaRecord();
    }

    /// <summary>
    /// When the defender won, only the win marker shows; when it lost, the lose marker and the UGC
    /// panel show the lost iron cloud and final score with a leading minus. The result icon is left
    /// untouched in this mode.
    /// </summary>
    public void InitCtrlUgc(UgcFightRecords _info) {
        Go_RankingChange.SetActive(false);
        Go_UGCRecord.SetActive(!_info.defenderwin);
        mGoWin.SetActive(_info.defenderwin);
        mGoLose.SetActive(!_info.defenderwin);
        if (!_info.defenderwin) {
            Txt_CloudNum.text = StringUtil.StringBuild("-", _info.loseironcloud);
            Txt_CupNum.text = StringUtil.StringBuild("-", _info.finalscore);
        }

        // Elapsed seconds from the fight time to the client's current time, cut to an int before
        // formatting: 90.7 seconds becomes 90.
        System.DateTime dataTime = TimeUtil.GetDataTime(_info.fighttime);
        double deltaTime = TimeUtil.GetDeltaTimeInSeconds(TimeUtil.GetCurrentTimeByClient(), dataTime);

        string time = TimeUtil.ConvertOffLineTimeString((int)deltaTime);

        mTxtTimeDesc.text = time;
        mTxtOpponentTeamLevel.text = _info.attackerlevel.ToString();
        mTxtOpponentName.text = _info.attackername;
        // The attacker's icon id gives the actor data from which the head icon sprite is taken.
        RefActor actor = RefActor.GetRefData(_info.attackericon);
        RefIcon.SetSprite(mImgOpponentHeadIcon, actor.HeadIcon);
    }

    private GameObject Go_UGCRecord;
    private GameObject Go_RankingChange;
    private Text Txt_CloudNum;
    private Text Txt_CupNum;
    #endregion

    #region 数据刷新,订阅
    private void ShowArenaRecord() {
        string resultIcon = string.Empty;
        if (mBindArenaRecord.mResult) {
            resultIcon = "ArenaRecordSucc";
        } else {
            resultIcon = "ArenaRecordFail";
        }
        RefIcon.SetSprite(mImgResult, resultIcon);

        // Resets the panel state, because the same row may last have been drawn in UGC mode.
        Go_RankingChange.SetActive(true);
        Go_UGCRecord.SetActive(false);
        string arenaRecordChangeRank = string.Empty;
        if (mBindArenaRecord.mResult) {
            arenaRecordChangeRank = "ArenaRecordRankUp";
            // One arrow sprite points up at 0 degrees and is turned 180 degrees about z to point
            // down for a loss.
            mImgRankChange.transform.localEulerAngles = new Vector3(0, 0, 0);
            mTxtRankChangeNum.text = "+" + mBindArenaRecord.mRankChange;
            mTxtRankChangeNum.color = Constant.CatColorGreen;
            mGoWin.SetActive(true);
            mGoLose.SetActive(false);
        } else {
            arenaRecordChangeRank = "ArenaRecordRankDown";
            mImgRankChange.transform.localEulerAngles = new Vector3(0, 0, 180);
            // A loss with no rank change shows 0 rather than -0; a change of 3 shows -3.
            if (mBindArenaRecord.mRankChange == 0) {
                mTxtRankChangeNum.text = mBindArenaRecord.mRankChange.ToString();
            } else {
                mTxtRankChangeNum.text = "-" + mBindArenaRecord.mRankChange;
            }
            mTxtRankChangeNum.color = Constant.CatColorWhite;
            mGoWin.SetActive(false);
            mGoLose.SetActive(true);
        }
        RefIcon.SetSprite(mImgRankChange, arenaRecordChangeRank);
        mTxtOpponentTeamLevel.text = mBindArenaRecord.mOpponentTeamLevel.ToString();
        mTxtOpponentName.text = mBindArenaRecord.mOpponentName;
        RefActor actor = RefActor.GetRefData(mBindArenaRecord.mOpponentIconId);
        RefIcon.SetSprite(mImgOpponentHeadIcon, actor.HeadIcon);

        // Same elapsed-time computation as the UGC path, using the record's own time.
        System.DateTime dataTime = TimeUtil.GetDataTime(mBindArenaRecord.mTime);
        double deltaTime = TimeUtil.GetDeltaTimeInSeconds(TimeUtil.GetCurrentTimeByClient(), dataTime);

        string time = TimeUtil.ConvertOffLineTimeString((int)deltaTime);

        mTxtTimeDesc.text = time;
    }
    #endregion
}
