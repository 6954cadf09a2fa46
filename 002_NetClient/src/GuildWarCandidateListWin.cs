/*
 * Lets the player choose heroes for a guild competition team. One Go_GuildWarCandidate control is
 * shown per hero returned by HeroModule, and each control receives the business object. The total
 * fight power and the hero count are recomputed whenever the business object raises
 * CompetitionHeroesChangeEvent. OK saves the team. If the team was empty when the window opened,
 * the save is followed by a prepare-join query for the current slot, and the window closes only
 * after that query succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuildWarCandidateListWin : UIBaseWindow
{
    /// <summary>
    /// Used only as the denominator in the hero count label.
    /// </summary>
    private const int PARTNER_COUNT = 3;
    /// <summary>
    /// A pool of controls that grows as needed but never shrinks; surplus controls are hidden.
    /// </summary>
    private List<Go_GuildWarCandidate> candidateCtrlList = new List<Go_GuildWarCandidate>();
    private Button btnOk;
    private Text txtPowerNum;
    private Text txtHeroNum;
    private GuildCompetitionCandidateBiz biz;
    private GameObject hero_Container;
    /// <summary>
    /// Captured once in AddSubscribe, before any edits, so later changes to the team do not alter
    /// which save path runs.
    /// </summary>
    private bool isFirst = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnOk = UGUITool.GetChildControl<Button>(gameObject,"Btn_Ok");
        txtPowerNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_Power/Txt_Num");
        txtHeroNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Info/Go_Hero/Txt_Num");
        hero_Container = transform.Find("Go_Panel/Panel_HeroList/Hero_Container").gameObject;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnOk.onClick.AddListener(BtnOkOnClick);
        // Paired with the removal in OnPreClose so that a closed window stops refreshing its
        // totals.
        biz.CompetitionHeroesChangeEvent += InitTeamInfo;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnOk.onClick.RemoveAllListeners();
        biz.CompetitionHeroesChangeEvent-= InitTeamInfo;
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as GuildCompetitionCandidateBiz;
        // biz is dereferenced without a null check, so the window must be opened with a
        // GuildCompetitionCandidateBiz.
        isFirst = biz.mBattleTeamBiz.HeroList.Count == 0;
        InitTeamInfo();
        InitInfo();
    }
    private void InitTeamInfo()
    {
        // Example: heroes with power 1200 and 800 give "2000", and the count label reads "2/3".
        int allPower = 0;
        for (int i = 0; i < biz.mBattleTeamBiz.HeroList.Count; i++)
        {
            allPower += HeroModule.BizHero.GetFightPower(biz.mBattleTeamBiz.HeroList[i]);
        }
        txtPowerNum.text = allPower.ToString();
        txtHeroNum.text = StringUtil.StringBuild(biz.mBattleTeamBiz.HeroList.Count, "/", PARTNER_COUNT);
    }
    private void InitInfo()
    {
        List<HeroModule.BoHero> boList = HeroModule.BizHero.GetBoHeroList(true, false);
        // A null or empty hero list leaves the existing controls untouched.
        if (boList != null && boList.Count > 0)
        {
            if (boList.Count > candidateCtrlList.Count)
            {
                // Example: 7 heroes and 4 pooled controls loads 3 more. With 2 heroes and 4
                // controls, two controls are shown and two are hidden.
                LoadCtrl(boList.Count - candidateCtrlList.Count);
            }
           
            for (int i = 0; i < candidateCtrlList.Count; i++)
            {
                if (i < boList.Count)
                {
                    candidateCtrlList[i].gameObject.SetActive(true);
                    candidateCtrlList[i].StartUp(boList[i], biz);
                }
                else
                {
                    candidateCtrlList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void LoadCtrl(int _count)
    {
        if (_count > 0)
        {
            GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_GuildWarCandidate");
            for (int i = 0; i < _count; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab);
                go.transform.SetParentEx(hero_Container.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                // The control is added to the pool in creation order, which matches the hero index
                // it is given in InitInfo.
                Go_GuildWarCandidate candidateCtrl = go.GetComponent<Go_GuildWarCandidate>();
                candidateCtrlList.Add(candidateCtrl);
            }
        }
    }
 
    #region event
    private void BtnOkOnClick()
    {
        if (biz != null)
        {
            // An empty team blocks the save with a tip and leaves the window open.
            if (biz.mBattleTeamBiz.HeroList.Count == 0)
            {
                 GameMessage.TipsMessage("队伍不能为空");
                 return;
            }
            biz.SaveHerosTeam(SaveHerosTeamCallBack);
        }

    }
    #endregion

    #region callBack
    private void SaveHerosTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // On the first-time path a second server call must also succeed before the window
            // closes; a failure at either step leaves the window open.
            if (isFirst)
            {
                biz.QueryGuildFightPrepareJoin(biz.CurSlot, QueryGuildFightPrepareJoinCallBack);
            }
            else
            {
                // HeroesSaveEvent is raised before closing on both paths.
                biz.HeroesSaveEvent();
                Singleton<UIWindowController>.Instance.CloseWindow("GuildWarCandidateListWin");
            }
        }
    }   
    private void QueryGuildFightPrepareJoinCallBack(bool _isOk)
    {
        if (_isOk)
        {
            biz.HeroesSaveEvent();
            Singleton<UIWindowController>.Instance.CloseWindow("GuildWarCandidateListWin");
        }
    }
    #endregion
}
