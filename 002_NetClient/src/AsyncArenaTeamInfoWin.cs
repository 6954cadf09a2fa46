/*
 * Shows a player's team: name, level, three main heroes and three substitutes, with data coming
 * from one of two biz types. AddSubscribe checks the window biz. A RankTeamInfoBiz is drawn once
 * from its team list by OnRankInfo. Any other biz is treated as an AsyncArenaTeamInfoBiz, and
 * OnOpponentChange redraws the window each time its opponent info stream emits. In both paths,
 * list positions 0 to 2 fill the main slots and 3 to 5 the substitute slots. An empty substitute
 * slot can show a lock when the attacker team's unlock level for that slot is above the shown
 * player's level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AsyncArenaTeamInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Text mTxtName;
    private Text mTxtLevel;
    private GameObject goTeamPower;
    private GameObject goSubstitutionTeam;

    private AsyncArenaTeamInfoBiz mTeamInfoBiz;
    private RankTeamInfoBiz mRankTeamInfoBiz;

    /// <summary>
    /// Main hero portraits for list positions 0 to 2.
    /// </summary>
    private HeroPortraitCtrl[] mHeroIconCtrls = new HeroPortraitCtrl[3];
    /// <summary>
    /// substitutionCtrls[i] and substitutionLock[i] belong to the same child
    /// Go_HeroIcon_BattleSettlement_i and show list position i + 3.
    /// </summary>
    private HeroPortraitCtrl[] substitutionCtrls = new HeroPortraitCtrl[3];
    private Image[] substitutionLock = new Image[3];

    private Text Txt_TeamPowerNum;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goSubstitutionTeam = transform.Find("Go_AsyncArenaTeamInfo/Go_TeamInfo/Go_SubstitutionTeam").gameObject;
        goTeamPower = transform.Find("Go_AsyncArenaTeamInfo/Go_PlayerInfo/Go_TeamPower").gameObject;
        mTxtName = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaTeamInfo/Go_PlayerInfo/Go_BaseInfo/Txt_PlayerName");
        mTxtLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaTeamInfo/Go_PlayerInfo/Go_BaseInfo/Txt_TeamLevel");
        Txt_TeamPowerNum = UGUITool.GetChildControl<Text>(gameObject, "Go_AsyncArenaTeamInfo/Go_PlayerInfo/Go_TeamPower/Txt_TeamPowerNum");

        // One loop fills all three arrays, which share a length of three.
        for (int i = 0; i < substitutionCtrls.Length; i++)
        {
            substitutionCtrls[i] = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, string.Format("Go_AsyncArenaTeamInfo/Go_TeamInfo/Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_{0}/HeroHeadPortraitCtrl", i));
            substitutionLock[i] = UGUITool.GetChildControl<Image>(gameObject, string.Format("Go_AsyncArenaTeamInfo/Go_TeamInfo/Go_SubstitutionTeam/Go_HeroIcon_BattleSettlement_{0}/Img_Lock", i));
            mHeroIconCtrls[i] = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, string.Format("Go_AsyncArenaTeamInfo/Go_TeamInfo/Go_Team/Go_HeroIcon_BattleSettlement_{0}/HeroHeadPortraitCtrl", i));
        }
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The concrete biz type decides the data source: a one-time static list for rank views, or
        // a live stream for arena opponents.
        if (windowBiz is RankTeamInfoBiz)
        {
            mRankTeamInfoBiz = windowBiz as RankTeamInfoBiz;
            OnRankInfo(mRankTeamInfoBiz.teamInfo);
        }
        else
        {
            mTeamInfoBiz = windowBiz as AsyncArenaTeamInfoBiz;
            // Each value the opponent stream emits redraws the whole panel.
            subscribe.Add(mTeamInfoBiz.mOpponentInfo.Subscribe(x => { OnOpponentChange(x); }));
        }
    }
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }
    private void OnRankInfo(List<GeneralRankTeamHeroInfo> _Teaminfo)
    {
        // The rank view carries no combat power, so that block is hidden.
        goTeamPower.SetActive(false);
        mTxtName.text = mRankTeamInfoBiz.playName;
        mTxtLevel.text = GameMessage.GetLang("LvKey") + mRankTeamInfoBiz.playLevel.ToString();
        // Unlock levels for the rank view come from the level challenge attacker team; the
        // opponent view uses the async battle attacker team instead.
        int tid = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
        BattleTeamBiz bizz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(tid);
        for (int i = 0; i < mHeroIconCtrls.Length; i++)
        {
            // The Count check lets short lists leave trailing slots hidden, and a hero id of 0
            // also hides the slot.
            if (_Teaminfo.Count > i && _Teaminfo[i].heroID != 0)
            {
                mHeroIconCtrls[i].gameObject.SetActive(true);
                mHeroIconCtrls[i].SetContent(_Teaminfo[i].heroID, _Teaminfo[i].rune, _Teaminfo[i].level, _Teaminfo[i].star);
            }
            else
            {
                mHeroIconCtrls[i].gameObject.SetActive(false);
            }
        }
        // The substitute row appears only for the Asypvprank, Climbingtower and PowerRank rank
        // types and is hidden for all others.
        if (mRankTeamInfoBiz.rankType == GeneralRankType.Asypvprank || mRankTeamInfoBiz.rankType == GeneralRankType.Climbingtower||mRankTeamInfoBiz.rankType==GeneralRankType.PowerRank)
        {
            goSubstitutionTeam.SetActive(true);
            for (int i = 0; i < substitutionCtrls.Length; i++)
            {
                // Substitute slot i reads list entry i + 3, e.g. slot 0 reads entry 3.
                int ReplaceTeamListID = i + 3;
                if (_Teaminfo.Count > ReplaceTeamListID && _Teaminfo[ReplaceTeamListID].heroID != 0)
                {
                    substitutionCtrls[i].gameObject.SetActive(true);
                    substitutionLock[i].gameObject.SetActive(false);
                    substitutionCtrls[i].SetContent(_Teaminfo[ReplaceTeamListID].heroID, _Teaminfo[ReplaceTeamListID].rune, _Teaminfo[ReplaceTeamListID].level, _Teaminfo[ReplaceTeamListID].star);
                }
                else
                {
                    substitutionCtrls[i].gameObject.SetActive(false);
                    // PowerRank never shows a lock. For other types, a slot with unlock level 30
                    // shown for a level 25 player displays the lock.
                    if (mRankTeamInfoBiz.rankType != GeneralRankType.PowerRank)
                    {
                        substitutionLock[i].gameObject.SetActive(bizz.UnlockSubstitutionLevel(i) > mRankTeamInfoBiz.playLevel);
                    }
                    else
                    {
                        substitutionLock[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            goSubstitutionTeam.SetActive(false);
        }
    }
    private void OnOpponentChange(OpponentInfo info)
    {
        // Unlike the rank view, the opponent view always shows both the power block and the
        // substitute row.
        goTeamPower.SetActive(true);
        goSubstitutionTeam.SetActive(true);
        Txt_TeamPowerNum.text = info.combatPower.ToString();
        mTxtName.text = info.name;
        mTxtLevel.text = GameMessage.GetLang("LvKey") + info.teamLevel.ToString();
        int tid = DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker);
        BattleTeamBiz bizz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(tid);
        for (int i = 0; i < mHeroIconCtrls.Length; i++)
        {
            // heroList is indexed directly at positions 0 to 5 with no count check, so it must
            // hold at least six entries.
            if (info.heroList[i].heroId != 0)
            {
                mHeroIconCtrls[i].gameObject.SetActive(true);
                mHeroIconCtrls[i].SetContent(info.heroList[i].heroId, info.heroList[i].rankLevel, info.heroList[i].level, info.heroList[i].starNum);
            }
            else
            {
                mHeroIconCtrls[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < substitutionCtrls.Length; i++)
        {
            // Despite its name, this is a list index: substitute slot i reads entry i + 3.
            int heroId = i + 3;
            if (info.heroList[heroId].heroId != 0)
            {
                substitutionCtrls[i].gameObject.SetActive(true);
                substitutionLock[i].gameObject.SetActive(false);
                substitutionCtrls[i].SetContent(info.heroList[heroId].heroId, info.heroList[heroId].rankLevel, info.heroList[heroId].level, info.heroList[heroId].starNum);
            }
            else
            {
                substitutionCtrls[i].gameObject.SetActive(false);
                // The lock shows when the slot's unlock level exceeds the opponent's team level,
                // e.g. 20 against level 15.
                substitutionLock[i].gameObject.SetActive(bizz.UnlockSubstitutionLevel(i) > info.teamLevel);
            }
        }
    }
}
