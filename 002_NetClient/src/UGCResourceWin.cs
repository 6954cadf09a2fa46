/*
 * Keeps the UGC resource bar in sync with the cloud iron, vigor and cup score values held by
 * CurrencyMgr and CharacterMgr. AddSubscribe subscribes to each value, stores the subscriptions in
 * subscribe, and routes changes to handlers that rewrite the text and pulse it with a
 * HeartBeatScale. OnPreOpen restarts the looping icon effects and clears showHeartBeat.
 * AddSubscribe sets that flag only after all subscriptions exist, so values delivered while
 * subscribing update the text without a pulse. The vigor button opens the resource purchase
 * window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Ugc 资源条
/// </summary>
public class UGCResourceWin : UIBaseWindow
{
    private GameObject goCloudIron;
    private Text txtCloudIronCount;
    private Image imgCloudIronCount;
    private HeartBeatScale cloudIronHeartBeat;

    private GameObject goVigor;
    private Text txtVigorCount;
    private HeartBeatScale vigorHeartBeat;
    private Button btnBuyVigor;
    private Image imgVigor;

    private GameObject goCup;
    private Text txtCup;
    private HeartBeatScale cupHeartBeat;
    private Image imgCup;

    /// <summary>
    /// Gates the pulse animation. It is false while subscriptions are being set up and true
    /// afterwards.
    /// </summary>
    private bool showHeartBeat;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        goCloudIron = transform.Find("Go_Resource/Go_CloudIron").gameObject;
        txtCloudIronCount = UGUITool.GetChildControl<Text>(goCloudIron, "Txt_ECloudIronCount");
        imgCloudIronCount = UGUITool.GetChildControl<Image>(goCloudIron, "Img_CloudIron");
        cloudIronHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goCloudIron, "Txt_ECloudIronCount");


        goVigor = transform.Find("Go_Resource/Go_Vigor").gameObject;
        txtVigorCount = UGUITool.GetChildControl<Text>(goVigor, "Txt_VigorCount");
        vigorHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goVigor, "Txt_VigorCount");
        btnBuyVigor = UGUITool.GetChildControl<Button>(goVigor, "Btn_BuyVigor");
        imgVigor = UGUITool.GetChildControl<Image>(goVigor, "Img_Vigor");



        goCup = transform.Find("Go_Resource/Go_Cup").gameObject;
        txtCup = UGUITool.GetChildControl<Text>(goCup, "Txt_CupCount");
        cupHeartBeat = UGUITool.GetChildControl<HeartBeatScale>(goCup, "Txt_CupCount");
        imgCup = UGUITool.GetChildControl<Image>(goCup, "Img_Cup");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        PlayEffect();

        showHeartBeat = false;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        subscribe.Add(Singleton<CurrencyMgr>.Instance.CloudIron.Subscribe(x =>
        {
            OnCloudIronChange(x);
        }));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x =>
        {
            OnVigorChange(x);
        }));

        // Both vigor and its upper limit feed OnVigorChange, because the label shows both values.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Subscribe(x =>
        {
            OnVigorChange(x);
        }));

        subscribe.Add(Singleton<CharacterMgr>.Instance.UgcScore.Subscribe(x =>
        {
            OnCupChange(x);
        }));

        showHeartBeat = true;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnBuyVigor.onClick.AddListener(BtnBuyVigor_OnClick);

    }

    protected override void OnPreClose()
    {
        btnBuyVigor.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region Event Handler

    private void BtnBuyVigor_OnClick()
    {
        IShopData iShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        // Builds a purchase biz for the fixed shop entry 4003 and opens ResourcePurchaseWin with
        // it.
        ItemPurchaseBiz itemPurchaseBiz = new ItemPurchaseBiz(iShopData, 4003);
        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", itemPurchaseBiz, null);

    }

    private void BtnBuyDiamond_OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
    }

    #endregion



    #region Effect
    /// <summary>
    /// Each icon's effect is stopped before it is replayed, so opening the window again restarts
    /// the loop rather than layering another one. Icons missing from the prefab are skipped.
    /// </summary>
    private void PlayEffect()
    {
        if (imgVigor != null)
        {
            Singleton<SFXPlay>.Instance.Stop(imgVigor.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgVigor.gameObject, "E_UI_Crystal_1", 1, true, winInfo.windowType);
        }

        if (imgCup != null)
        {
            Singleton<SFXPlay>.Instance.Stop(imgCup.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgCup.gameObject, "E_UI_Diamonds_1", 1, true, winInfo.windowType);
        }

        if (imgCloudIronCount != null)
        {
            Singleton<SFXPlay>.Instance.Stop(imgCloudIronCount.gameObject);
            Singleton<SFXPlay>.Instance.PlayUIEffect(imgCloudIronCount.gameObject, "E_UI_Diamonds_1", 1, true, winInfo.windowType);
        }
    }
    #endregion

    #region Reactive Propery Change
    /// <summary>
    /// Ignores _count and builds the label from the current Vigor value, a slash and
    /// VigorUpperLimit, so a change to either value refreshes the whole label. For example, with
    /// Vigor 12 and limit 30 the pieces are 12, / and 30.
    /// </summary>
    private void OnVigorChange(int _count)
    {
        if (showHeartBeat)
        {
            vigorHeartBeat.Trigger(1.1f, 0.3f);
        }

        txtVigorCount.text = StringUtil.StringBuild(Singleton<CurrencyMgr>.Instance.Vigor.Value, "/", Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value);
    }

    /// <summary>
    /// Shows the new count as plain text. The pulse plays only once showHeartBeat has been set.
    /// </summary>
    private void OnCloudIronChange(int _count)
    {
        if (showHeartBeat)
        {
            cloudIronHeartBeat.Trigger(1.1f, 0.3f);
        }

        txtCloudIronCount.text = _count.ToString();
    }

    /// <summary>
    /// Same pattern as cloud iron. The cup label shows the raw score, and the pulse is gated by
    /// showHeartBeat.
    /// </summary>
    private void OnCupChange(int _count)
    {
        if (showHeartBeat)
        {
            cupHeartBeat.Trigger(1.1f, 0.3f);
        }
        
        txtCup.text = _count.ToString();
    }
    #endregion

}
