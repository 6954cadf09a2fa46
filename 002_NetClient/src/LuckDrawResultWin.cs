using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results of a hero draw, opened by LuckDrawBehaviorMgr when the draw scene shows its cards:
/// one slot for a single draw, ten for a ten draw. The manager flies an effect to each slot in
/// turn; as each lands the slot shows its item (a hero not owned before is marked new and shown by
/// LuckDrawHeroShowProcessor, pausing the show until it closes). When all have landed the buttons
/// show: confirm ends the draw scene, again draws once more of the same kind.
/// </summary>
public class LuckDrawResultWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goOnce;
    private GameObject goTens;
    private LuckDrawResultItem itemOnce;
    private LuckDrawResultItem[] itemTens = new LuckDrawResultItem[10];
    private GameObject[] goNewOnce = new GameObject[1];
    private GameObject[] goNewTens = new GameObject[10];
    private GameObject goBtnList;
    private Button btnConfirm;
    private Button btnAgain;
    private Text txtAgainCost;
    private Image imgAgainCost;

    private LuckDrawResultBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goOnce = transform.Find("Go_LuckDrawResult/Go_Once").gameObject;
        goTens = transform.Find("Go_LuckDrawResult/Go_Tens").gameObject;
        itemOnce = goOnce.GetChildControl<LuckDrawResultItem>("Go_Item");
        goNewOnce[0] = goOnce.transform.Find("Go_Item/Img_New").gameObject;
        goNewOnce[0].GetChildControl<Text>("Txt_New").text = GameMessage.GetLang("LuckDrawNewHero");
        for (int i = 0; i < itemTens.Length; i++)
        {
            itemTens[i] = goTens.GetChildControl<LuckDrawResultItem>(StringUtil.StringBuild("Go_Item", i));
            goNewTens[i] = goTens.transform.Find(StringUtil.StringBuild("Go_Item", i, "/Img_New")).gameObject;
            goNewTens[i].GetChildControl<Text>("Txt_New").text = GameMessage.GetLang("LuckDrawNewHero");
        }
        goBtnList = transform.Find("Go_LuckDrawResult/Go_BtnList").gameObject;
        btnConfirm = this.GetChildControl<Button>("Go_LuckDrawResult/Go_BtnList/Btn_Confirm");
        btnAgain = this.GetChildControl<Button>("Go_LuckDrawResult/Go_BtnList/Btn_Again");
        txtAgainCost = this.GetChildControl<Text>("Go_LuckDrawResult/Go_BtnList/Btn_Again/Go_Cost/Txt_Num");
        imgAgainCost = this.GetChildControl<Image>("Go_LuckDrawResult/Go_BtnList/Btn_Again/Go_Cost/Img_Icon");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as LuckDrawResultBiz;
        InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
        btnAgain.onClick.AddListener(BtnAgain_OnClick);
        Singleton<LuckDrawBehaviorMgr>.Instance.SingleAwardLightingEffectEndEvent += OnSingleAwardShowEnd;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardShowEndEvent += OnAwardShowEnd;
        Singleton<RollBackKeyMgr>.Instance.TryAddEscapeHandler(this);
    }

    protected override void OnPreClose()
    {
        btnConfirm.onClick.RemoveAllListeners();
        btnAgain.onClick.RemoveAllListeners();
        Singleton<LuckDrawBehaviorMgr>.Instance.SingleAwardLightingEffectEndEvent -= OnSingleAwardShowEnd;
        Singleton<LuckDrawBehaviorMgr>.Instance.AwardShowEndEvent -= OnAwardShowEnd;
        Singleton<RollBackKeyMgr>.Instance.TryRemoveEscapeHandler(this);
        itemOnce.StopEffect();
        for (int i = 0; i < itemTens.Length; i++)
        {
            itemTens[i].StopEffect();
        }
        base.OnPreClose();
    }

    /// <summary>
    /// Hides every slot and the buttons, and hands the slots' places to the behaviour manager, which
    /// flies each result's effect there.
    /// </summary>
    private void InitWindowInfo()
    {
        goOnce.SetActive(!biz.IsTens);
        goTens.SetActive(biz.IsTens);
        itemOnce.gameObject.SetActive(false);
        goNewOnce[0].SetActive(false);
        Vector3[] tensPos = new Vector3[itemTens.Length];
        for (int i = 0; i < itemTens.Length; i++)
        {
            itemTens[i].gameObject.SetActive(false);
            goNewTens[i].SetActive(false);
            tensPos[i] = itemTens[i].transform.position;
        }
        goBtnList.SetActive(false);
        Singleton<LuckDrawBehaviorMgr>.Instance.SetLuckDrawEffectEndPos(itemOnce.transform.position, tensPos);
    }

    /// <summary>
    /// A result's effect has landed on slot _index (from 1): the slot shows the item. A hero not
    /// owned before is marked new and shown; the show pauses until the hero show is closed.
    /// </summary>
    private void OnSingleAwardShowEnd(int _index, bool _oneShot)
    {
        if (_index < 1 || _index > biz.LuckDrawResultInfoSet.Count)
        {
            return;
        }
        LuckDrawResultInfo info = biz.LuckDrawResultInfoSet[_index - 1];
        LuckDrawResultItem item = _oneShot ? itemOnce : itemTens[_index - 1];
        GameObject goNew = _oneShot ? goNewOnce[0] : goNewTens[_index - 1];

        RefUniformItem refItem = RefUniformItem.GetRefdata(info.ItemId);
        RefCard refCard = refItem.ItemType == ItemType.Card ? RefCard.GetRefData(info.ItemId) : null;
        item.gameObject.SetActive(true);
        item.Init(refItem.Icon, refItem.Name, info.Count, (QualityType)refItem.Quality, (ItemFrameType)refItem.FrameType, refCard, info.IsHeroActived);
        item.ShowName();
        goNew.SetActive(refCard != null && !info.IsHeroActived);

        if (refCard == null)
        {
            return;
        }
        if (info.IsHeroActived)
        {
            // An owned hero turns into its shards.
            item.ItemConvert();
        }
        else if (SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.IsValid())
        {
            Singleton<LuckDrawBehaviorMgr>.Instance.awardShowPause = true;
            SingletonMonoBehaviour<LuckDrawHeroShowProcessor>.Instance.ShowNewHero(refCard.ActorID, refCard.StarLv / 10, delegate
            {
                MsgSender.SendMsg(SendType.StopShowLuckDrawHero);
            });
        }
    }

    /// <summary>Every result has landed: the buttons show, again with the price of the same draw.</summary>
    private void OnAwardShowEnd(int _index, bool _oneShot)
    {
        goBtnList.SetActive(true);
        LuckDrawBiz luckDrawBiz = biz.luckDrawBiz;
        int times = biz.IsTens ? 10 : 1;
        LuckDrawBiz.LuckDrawCost cost;
        if (biz.IsGold)
        {
            cost = luckDrawBiz.CalculateGoldLuckDrawCost(times);
        }
        else
        {
            LuckDrawBiz.LuckDrawCost[] costs = luckDrawBiz.CalculateDiamondLuckDrawCost(times);
            cost = costs[0].num > 0 ? costs[0] : costs[1];
        }
        RefUniformItem refCost = RefUniformItem.GetRefdata(cost.id);
        if (refCost != null)
        {
            RefIcon.SetSprite(imgAgainCost, refCost.Icon);
        }
        txtAgainCost.text = cost.num.ToString();
        txtAgainCost.color = Singleton<ItemManager>.Instance.GetItemNum(cost.id) < cost.num ? Constant.CatColorRed : Constant.CatColorWhite;
    }

    /// <summary>Ends the draw scene: the result is confirmed, the card show is over, the NPC returns.</summary>
    private void EndShow()
    {
        if (LuckDrawStateMachine.Instance != null)
        {
            LuckDrawStateMachine.Instance.ConfirmResult();
        }
        Singleton<LuckDrawBehaviorMgr>.Instance.CardShowEnd = true;
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("LuckDrawWin"))
        {
            Singleton<UIWindowController>.Instance.OpenWindow("LuckDrawResourceWin");
        }
    }

    private void BtnConfirm_OnClick()
    {
        EndShow();
    }

    private void BtnAgain_OnClick()
    {
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }
        EndShow();
        biz.LuckDrawAgain();
    }

    public bool OnEscapeClick()
    {
        // Only once every result has landed, as the confirm button.
        if (windowState == WindowState.Opened && goBtnList.activeSelf)
        {
            BtnConfirm_OnClick();
            return true;
        }
        return false;
    }
}
