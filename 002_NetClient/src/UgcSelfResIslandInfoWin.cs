/*
 * Shows the player's own resource island: its level and resource kind, production ratio, remaining
 * exploit time and stationed hero. AddSubscribe casts the window biz and draws everything once,
 * and after that Update refreshes only the countdown text. Button listeners are added in
 * OnAfterOpen and removed in OnPreClose, so they exist only while the window is open. The edit
 * button rebuilds a defend form from reference data and a stored map file, closes every window,
 * and hands the form to the tile edit window in stationing-only mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UgcSelfResIslandInfoWin : UIBaseWindow
{
    Button btnClose;

    Text txtTile;
    Text txtProduceRatio;
    Text txtTimeLeft;
    Image imgResource;
    HeroPortraitCtrl heroHead;
    Image imgHeroNull;
    Button btnViewTile;

    UGCSelfResIslandViewBiz biz;

    /// <summary>
    /// Seconds left until the next countdown refresh. Because it starts at 1, the first refresh
    /// from Update comes about a second after opening, and InitWindowInfo sets the initial text
    /// before that.
    /// </summary>
    float timer = 1f;

    /// <summary>
    /// Awake初始化gui属性
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnClose = gameObject.GetChildControl<Button>("Go_UgcSelfResIslandInfo/Btn_Close");

        txtTile = gameObject.GetChildControl<Text>("Go_UgcSelfResIslandInfo/Go_BaseInfo/Txt_Title");
        txtProduceRatio = gameObject.GetChildControl<Text>("Go_UgcSelfResIslandInfo/Go_ProdctionInfo/Go_ProdctionSpeed/Txt_ProduceRatio");
        imgResource = gameObject.GetChildControl<Image>("Go_UgcSelfResIslandInfo/Go_ProdctionInfo/Go_ProdctionSpeed/Img_Res");
        txtTimeLeft = gameObject.GetChildControl<Text>("Go_UgcSelfResIslandInfo/Go_ProdctionInfo/Go_TimeLeft/Txt_Time");
        heroHead = gameObject.GetChildControl<HeroPortraitCtrl>("Go_UgcSelfResIslandInfo/Go_HeroIcon/HeroHeadPortraitCtrl");
        imgHeroNull = gameObject.GetChildControl<Image>("Go_UgcSelfResIslandInfo/Go_HeroIcon/Img_Null");
        btnViewTile = gameObject.GetChildControl<Button>("Go_UgcSelfResIslandInfo/Btn_Edit");
    }

    /// <summary>
    /// 窗体即将打开
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    /// <summary>
    /// 订阅事件检测
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as UGCSelfResIslandViewBiz;
        InitWindowInfo();
    }

    /// <summary>
    /// 窗体已经打开
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnViewTile.onClick.AddListener(BtnViewTile_OnClick);
    }

    /// <summary>
    /// 窗体即将关闭
    /// </summary>
    protected override void OnPreClose()
    {
        btnClose.onClick.RemoveAllListeners();
        btnViewTile.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    /// <summary>
    /// 窗体已经关闭
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    protected override void Update()
    {
        base.Update();
        
        // Once the end time has passed, the timer stops and the text keeps its last value.
        if (biz.exploitEndTime > DateTime.Now)
        {
            timer -= Time.deltaTime;
            // Frame deltas are subtracted until the timer drops below zero, and then it goes back
            // to 1. At 60 frames per second this means about 60 frames of roughly 0.0167 each
            // between rewrites.
            if (timer < 0)
            {
                timer = 1f;
                // Casting TotalSeconds to int drops the fraction, e.g. 90.8 seconds left is shown
                // as 90.
                txtTimeLeft.text = TimeUtil.ConvertSecondsToStringByActivity((int)(biz.exploitEndTime - DateTime.Now).TotalSeconds);
            }
        }

    }

    void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
    }

    void BtnViewTile_OnClick()
    {
        txtTimeLeft.text = TimeUtil.ConvertSecondsToStringByActivity((int)(biz.exploitEndTime - DateTime.Now).TotalSeconds);
        RefUgcForm tileFormData = RefUgcForm.GetRefData(biz.formId, biz.level);
        // The map file name comes from the form row that matches biz.formId and biz.level.
        UGCBuildingMapInfo formInfo = Singleton<LocalAssetMgr>.Instance.Load_UGCBuildingMapInfo(tileFormData.fileName, string.Empty);
        UGCDefendForm defendFormData;
        UGCBuildingMapInfo.TryCoverToDefnedForm(formInfo, tileFormData, out defendFormData);
        // Every window, this one included, closes before the edit window opens.
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        // Both branches assign a hero. A stationed island passes on its own hero, and otherwise a
        // placeholder UGCStationHero built from AppConst.INT_NEG_ONE and AppConst.INT_ZERO
        // replaces whatever the loaded form held.
        if (biz.stationed)
        {
            defendFormData.hero = biz.stationHero;
        }
        else
        {
            defendFormData.hero = new UGCStationHero(AppConst.INT_NEG_ONE, AppConst.INT_ZERO);
        }
        // The edit window receives the island's baseId and the rebuilt form in OnlyStation mode.
        UGCTileEditBiz data = new UGCTileEditBiz(UGCTileEditBiz.FunctionType.OnlyStation, biz.baseId, defendFormData);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTileEditWin", data, null);
    }

    void InitWindowInfo()
    {
        string productName = string.Empty;
        // An island type outside these four cases leaves the resource image unchanged and the
        // product name empty, so the title then shows only the level.
        switch (biz.type)
        {
            case UgcResIslandTypes.Diamond:
                RefIcon.SetSprite(imgResource, RefGeneral.GetStringValue("UgcDiamondResIslandImg", string.Empty));
                productName = GameMessage.GetLang("UgcDiamondResIslandName");
                break;
            case UgcResIslandTypes.Gold:
                RefIcon.SetSprite(imgResource, RefGeneral.GetStringValue("UgcGoldResIslandImg", string.Empty));
                productName = GameMessage.GetLang("UgcGoldResIslandName");
                break;
            case UgcResIslandTypes.MagicSpar:
                RefIcon.SetSprite(imgResource, RefGeneral.GetStringValue("UgcMagicSparResIslandImg", string.Empty));
                productName = GameMessage.GetLang("UgcMagicSparResIslandName");
                break;
            case UgcResIslandTypes.TrainStone:
                RefIcon.SetSprite(imgResource, RefGeneral.GetStringValue("UgcTrainStoneResIslandImg", string.Empty));
                productName = GameMessage.GetLang("UgcTrainStoneResIslandName");
                break;
        }
        // The title is the localized level key, the level, two spaces and then the product name,
        // e.g. level 3 gold shows the key text, 3, and the gold name.
        txtTile.text = GameMessage.GetLang("LvKey") + biz.level + "  " + productName;
        txtProduceRatio.text = biz.produceRatio.ToString();
        txtTimeLeft.text = TimeUtil.ConvertSecondsToStringByActivity((int)(biz.exploitEndTime - DateTime.Now).TotalSeconds);
        DrawHero();
    }

    void DrawHero()
    {
        // With no stationed hero, the portrait is cleared with zeros and the empty-slot image is
        // shown in its place.
        if (biz.stationed)
        {
            heroHead.SetContent(biz.stationHero.heroId, biz.stationHero.rankLevel, biz.stationHero.level, biz.stationHero.starLevel);
            imgHeroNull.gameObject.SetActive(false);
        }
        else
        {
            heroHead.SetContent(0, 0, 0, 0);
            imgHeroNull.gameObject.SetActive(true);
        }
    }
}
