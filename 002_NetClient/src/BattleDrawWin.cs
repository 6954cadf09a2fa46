/*
 * Plays the reward-chest reveal after a battle and waits for a click to close. OnAfterOpen hides
 * the action buttons and the click tip and starts the PlayEffect coroutine. PlayEffect runs two
 * chest effects, fills up to two reward slots from the window's BattleDrawBiz, pops them in with
 * scale and move tweens, and then sets isCanClosed. On_BtnClose is reached from the close button,
 * any pointer click on the window, or Escape, and does nothing until that flag is set. Once it is
 * set, On_BtnClose stops the effects, closes the window and fires the biz close callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleDrawWin : UIBaseWindow, IPointerClickHandler, IEscapeClickHandler
{
    private const int MaxItem = 2;

    private Text txtClickTip;

    private Button btnAgain;
    private Button btnBack;
    private Button btnNext;
    private Button btnClose;

    private IAsyncBattleResultData iAsyncBattleResultData;

    /// <summary>
    /// Gates On_BtnClose: it is false while the reveal plays, becomes true at the end of PlayEffect
    /// or when the draw count reaches zero, and is reset on close.
    /// </summary>
    private bool isCanClosed = false;

    private GameObject goChest;
    private GameObject goBgEffect;
    private EffectCtrl chestgo;
    private EffectCtrl bggo;

    private GameObject GoItemlist;  //道具父节点
    private List<GameObject> Itemlist = new List<GameObject>(); //道具列表

    private BattleDrawBiz Biz;
    private List<ItemStack> Getitem = new List<ItemStack>();    //获得道具
    /// <summary>
    /// The item group's world position before the upward tween. OnPreClose restores it, so each
    /// opening starts the move from the same place.
    /// </summary>
    private Vector3 DefaultPos;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtClickTip = UGUITool.GetChildControl<Text>(gameObject, "Txt_ClickTip");
        btnAgain = UGUITool.GetChildControl<Button>(gameObject, "Btn_Again");
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        btnNext = UGUITool.GetChildControl<Button>(gameObject, "Btn_Next");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");

        goChest = transform.Find("Go_Chest").gameObject;
        goBgEffect = transform.Find("Go_BgEffect").gameObject;
        GoItemlist = transform.Find("Go_BgEffect/Go_Item").gameObject;
        for (int i = 0; i < MaxItem; i++)
        {
            string itempath = string.Format("Go_BgEffect/Go_Item/Go_Item{0}", i);
            Itemlist.Add(transform.Find(itempath).gameObject);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAgain.onClick.AddListener(On_BtnAgain);
        btnBack.onClick.AddListener(On_BtnBack);
        btnNext.onClick.AddListener(On_BtnNext);
        btnClose.onClick.AddListener(On_BtnClose);

        isCanClosed = false;
        txtClickTip.gameObject.SetActive(false);
        ButtonChange(false);
        DefaultPos = GoItemlist.transform.position;
        StartCoroutine("PlayEffect");
    }

    IEnumerator PlayEffect()
    {
        //宝箱
        if (Mathf.Abs(Screen.width / (float)Screen.height - 1.3333334f) <= 0.01f)
        {
            chestgo = Singleton<SFXPlay>.Instance.PlayUIEffect(goChest, "UI_ChestsEffect_1", 3.75f, false, winInfo.windowType, 0);
            // The background effect starts after the configured Chestsblink delay.
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("Chestsblink", 0));
            //背景动画
            bggo = Singleton<SFXPlay>.Instance.PlayUIEffect(goBgEffect, "UI_ChestsEffect_2", 3f, false, winInfo.windowType, 0);
        }
        else
        {
            //光效
            chestgo = Singleton<SFXPlay>.Instance.PlayUIEffect(goChest, "UI_ChestsEffect_1", 5f, false, winInfo.windowType, 0);
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("Chestsblink", 0));
            bggo = Singleton<SFXPlay>.Instance.PlayUIEffect(goBgEffect, "UI_ChestsEffect_2", 4f, false, winInfo.windowType, 0);
        }
        // Rewards are copied from the biz into the local list on each run, after the chest effects
        // have started.
        Getitem.Clear();
        Getitem.AddRange(Biz.Getitem);
        yield return new WaitForSeconds(RefGeneral.GetFloatValue("ChestsblinkToGet", 0));
        //显示获得物品
        for (int i = 0; i < MaxItem; i++)
        {
            if (Getitem.Count > i)
            {
                Itemlist[i].GetComponent<DrawItem>().Init(Getitem[i]);
                Itemlist[i].SetActive(true);
            }
            else
            { Itemlist[i].SetActive(false); }
        }
        DefaultPos = GoItemlist.transform.position;
        Vector3 pos = new Vector3(0, 2, 0);
        // The group starts at 1% size and grows to full size over 0.5 s while moving 2 units up
        // over 0.4 s; the 0.5 s wait below lets both tweens finish before the tip appears.
        GoItemlist.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        //获得道具背景
        iTween.ScaleTo(GoItemlist, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.5f, "EaseType", iTween.EaseType.linear));
        iTween.MoveTo(GoItemlist, iTween.Hash("position", GoItemlist.transform.position + pos, "EaseType", iTween.EaseType.linear, "time", 0.4f));

        yield return new WaitForSeconds(0.5f);
        //显示领取提示
        txtClickTip.gameObject.SetActive(true);
        // Closing becomes possible here, once the items are fully shown.
        isCanClosed = true;

        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenRaycaster();

        WinMsg.SendMsg(WinMsgType.PvpGetItem);
    }

    void ButtonChange(bool _isaction)
    {
        btnAgain.gameObject.SetActive(_isaction);
        btnBack.gameObject.SetActive(_isaction);
        btnNext.gameObject.SetActive(_isaction);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnBack.onClick.RemoveAllListeners();
        btnAgain.onClick.RemoveAllListeners();
        btnNext.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        // Puts the group back where it was before the tween, because the next PlayEffect moves it
        // up again from its current position.
        GoItemlist.transform.position = DefaultPos;
        Singleton<SFXPlay>.Instance.StopSfx(chestgo);
        Singleton<SFXPlay>.Instance.StopSfx(bggo);
        for (int i = 0; i < Itemlist.Count; i++)
        {
            Itemlist[i].SetActive(false);
        }
        // Runs on every close of this window, after the cleanup above.
        OpenTeamLevelUp();
    }

    /// <summary> 打开冒险团经验升级的界面 </summary>
    private void OpenTeamLevelUp()
    {
        if (Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior)
        {
            var itemBatch = Singleton<CharacterMgr>.Instance.teamLevelUpItemBatch;
            TeamLevelUpBiz teamLevelUpBiz = new TeamLevelUpBiz(itemBatch._hero_set, itemBatch._equip_set, itemBatch._item_set);
            Singleton<UIWindowController>.Instance.OpenWindow("TeamLevelUPWin", teamLevelUpBiz);
            // Clearing the flag means the level-up window opens only once for each pending
            // level-up.
            Singleton<CharacterMgr>.Instance.hasNewTeamLevelBehavior = false;
        }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        Biz = windowBiz as BattleDrawBiz;
        iAsyncBattleResultData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleResultData>();
        // The draw-count stream can enable closing on its own: any value of 0 or less sets
        // isCanClosed, even before PlayEffect finishes.
        subscribe.Add(iAsyncBattleResultData.GetDrawNum().Subscribe(x => { HideOverTips(x); }));
        
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region function  界面函数

    private void On_BtnAgain()
    {
        UGUITool.IgnoreRaycast(btnAgain.gameObject, 1.0f);
        MsgSender.SendMsg(SendType.ReStartBattle);
    }
    private void On_BtnBack()
    {
        UGUITool.IgnoreRaycast(btnBack.gameObject, 1.0f);
        MsgSender.SendMsg(SendType.QuitStage);
    }
    private void On_BtnNext()
    {
        UGUITool.IgnoreRaycast(btnNext.gameObject, 1.0f);
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge && Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null)
        {
            var _refchallenge = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
            // In a level challenge, posChallenge 0 on the current stage shows the NoNextStage tip
            // and skips EnterNextStage; other dungeon types always send it.
            if (_refchallenge.posChallenge == 0)
            {
                GameMessage.TipsMessage(RefLanguage.GetLanguage("NoNextStage").Content, 200, 1f);
                return;
            }
        }
        MsgSender.SendMsg(SendType.EnterNextStage);
    }
    private void On_BtnClose()
    {
        //没有点击次数奖励的道具，会一直黑屏
        if (isCanClosed == false)
            return;
        // Cleared first, so further clicks during closing return early.
        isCanClosed = false;
        //关闭特效
        Singleton<SFXPlay>.Instance.StopSfx(chestgo);
        Singleton<SFXPlay>.Instance.StopSfx(bggo);
        Singleton<UIWindowController>.Instance.CloseWindow("BattleDrawWin");
        // The callback is invoked once and then dropped, so a later close cannot call it again.
        if (Biz.CloseEvent != null)
        {
            Biz.CloseEvent();
            Biz.CloseEvent = null;
        }
    }
    #endregion

    //结束关闭按钮关闭
    void HideOverTips(int _num)
    {
        if (_num > 0)
            return;
        isCanClosed = true;
    }
    //都没有剩余次数的时候关闭logo
    void PveHideOverTips(int _num)
    {
        if (_num > 0)
            return;
        ButtonChange(true);
        txtClickTip.gameObject.SetActive(false);
    }


    #region IPointerClickHandler implementation
    public void OnPointerClick(PointerEventData eventData)
    {
        // Any click on the window counts as a close attempt, after the interaction is reported
        // through UIRootTwoD.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        On_BtnClose();
    }
    #endregion

    //ESC退出
    public bool OnEscapeClick()
    {
        // Always reports Escape as handled, even while closing is still blocked.
        On_BtnClose();
        return true;
    }
}
