/*
 * Lets the player pick a hero for the main or vice slot of a hero array from a scrolling list,
 * using the HeroArrayBiz passed in as windowBiz. OnInitGUI must run before AddSubscribe, because
 * AddSubscribe fills rows that OnInitGUI found under the scroll content. Pressing ensure asks the
 * biz to test the change for the current candidate type. It then either sends the change request
 * or handles the returned code, and closes the window in every case. The ensure listener is added
 * on open and removed before close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class HeroArrayCandidateSelectWin : UIBaseWindow, IEscapeClickHandler
{
    Button btnEnsure;
    HeroArrayCandidateCouple[] candidateBehaviors;
    SimpleInfiniteScrollRect scrollRect;

    HeroArrayBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnEnsure = this.GetChildControl<Button>("Btn_Ensure");
        scrollRect = this.GetChildControl<SimpleInfiniteScrollRect>("Go_Panel/Go_HeroList");
        // Passing true also collects inactive children, so rows hidden on an earlier fill are
        // found again.
        candidateBehaviors = scrollRect.content.GetComponentsInChildren<HeroArrayCandidateCouple>(true);
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as HeroArrayBiz;
        InitWindowInfo();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(EnsureChoose);
    }

    protected override void OnPreClose()
    {
        btnEnsure.onClick.RemoveAllListeners();
        base.OnPreClose();
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void CloseWindow()
    {
        UIWindowController.Instance.CloseWindow(this.GetType().Name);
    }

    void EnsureChoose()
    {
        // Result is filled by the Test call and read only when that call returns false.
        int result = 0;
        switch (biz.candidateType)
        {
            case HeroArrayBiz.CandidateType.MainHero:
                if (biz.TestChangeMainHero(out result))
                    biz.RequestChangeMainHero(ChangeMainHeroCallBack);
                else
                    ProcessChangeMainHeroesError(result);
                break;
            case HeroArrayBiz.CandidateType.ViceHero:
                if (biz.TestChangeViceHero(out result))
                    biz.RequestChangeViceHero(ChangeViceHeroCallBack);
                else
                    ProcessChangeViceHeroesError(result);
                break;
        }

        // The window closes right after the request is sent or the code is handled, even when a
        // confirm box has just been opened. That box's callback still calls the request later.
        CloseWindow();
    }

    void ChangeMainHeroCallBack(bool _ok) {
        if (_ok) {
            
        }
    }

    void ChangeViceHeroCallBack(bool _ok) {
        if (_ok) {

        }
    }

    void InitWindowInfo()
    {
        ShowCandidates();
        // Rows are first filled directly. The scroll rect is then given the candidate count, with
        // ShowCoupleCandidate as both of its callbacks to fill a row for a given index.
        int count = biz.allCandidates.Count;

        scrollRect.Init(count, ShowCoupleCandidate, ShowCoupleCandidate);
    }

    void ShowCandidates()
    {
        List<HeroCouple> candiates = biz.allCandidates;
        for (int i = 0; i < candidateBehaviors.Length; i++)
        {
            HeroArrayCandidateCouple couple = candidateBehaviors[i];
            if (i< candiates.Count)
            {
                couple.gameObject.SetActive(true);
                couple.Display(candiates[i], biz);
            }
            else
                couple.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Any index at or past the candidate count hides its row; with 5 candidates, index 5 is
    /// hidden.
    /// </summary>
    void ShowCoupleCandidate(int _index, RectTransform _rect)
    {
        HeroArrayCandidateCouple couple = _rect.GetComponent<HeroArrayCandidateCouple>();
        if (_index < biz.allCandidates.Count)
        {
            couple.gameObject.SetActive(true);
            couple.Display(biz.allCandidates[_index], biz);
        }
        else
            couple.gameObject.SetActive(false);
    }
    /// <summary>
    /// Main-hero codes: 1 still sends the request and logs, 2 and 3 only log, and 4 opens a confirm
    /// box whose second callback sends the request while the first does nothing. Other codes are
    /// ignored.
    /// </summary>
    void ProcessChangeMainHeroesError(int _error)
    {
        switch (_error)
        {
            case 1:
                biz.RequestChangeMainHero(ChangeMainHeroCallBack);
                CatDebugger.Log("将英雄卸下！");
                break;
            case 2:
                CatDebugger.Log("没有选择任何英雄！");
                break;
            case 3:
                CatDebugger.Log("新旧英雄一致！");
                break;
            case 4:
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("ArrayChangeTips"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
                {
                    return;
                }, () =>
                {
                    biz.RequestChangeMainHero(ChangeMainHeroCallBack);
                });
                CatDebugger.Log("英雄已经在别的槽位上！");
                break;
        }
    }

    /// <summary>
    /// Vice-hero codes are numbered differently: 1 sends the request, 2 and 4 only log, and 3 opens
    /// the confirm box. Other codes are ignored.
    /// </summary>
    void ProcessChangeViceHeroesError(int _error)
    {
        switch (_error)
        {
            case 1:
                biz.RequestChangeViceHero(ChangeViceHeroCallBack);
                break;
            case 2:
                CatDebugger.Log("请选择英雄！");
                break;
                //error code: 3 already in array.
            case 3:
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("ArrayChangeTips"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
                {
                    return;
                }, () =>
                {
                    biz.RequestChangeViceHero(ChangeViceHeroCallBack);
                });
                CatDebugger.Log("该英雄已经在其他位置上阵，是否要卸下！");
                break;
            case 4:
                CatDebugger.Log("没有变化！");
                break;
        }
    }

    /// <summary>
    /// Returns true only when it closed an opened window; in any other state, it does nothing and
    /// returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            CloseWindow();
            return true;
        }
        else
        {
            return false;
        }
    }
}
