/*
 * Shows the backpack star souls as upgrade materials in a scroll list, with a dropdown that picks
 * one of five sort orders. When the window's business object is attached, it restores the last
 * sort saved in LocalSave, and every later refresh saves the chosen order again. Button listeners
 * and the star soul upgrade subscription are added after opening and removed before closing. An
 * upgrade rebuilds the list with the sort kept in refSortType. The dropdown panel and its arrow
 * are kept in step: open means the panel is active with the arrow turned 180 degrees, and closed
 * means it is inactive with zero rotation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 窗口 : 星魂升星材料窗口
/// </summary>
public class StarSoulMaterialsWin : UIBaseWindow
{
    //view
    private GameObject goSelect;
    /// <summary>
    /// Arrow image on the sort button; its Z rotation shows whether the dropdown is open.
    /// </summary>
    private Transform selectArrow;
    private ScreenClickActionProcessor clickActionProcessor;
    private Button btnSelect;
    private Button btnLevelHtoL;
    private Button btnLevelLtoH;
    private Button btnStarLevelHtoL;
    private Button btnStarLevelLtoH;
    private Button btnPosition;
    private Text txtSortTypeTip;
    private StarSoulMaterialScrollRect scrollRect;
    /// <summary>
    /// Sort order of the current list, reused when an upgrade event forces a rebuild.
    /// </summary>
    private StarSoulBiz.SortType refSortType;

    //data
    private StarSoulBiz biz;

    #region Mono API
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goSelect = transform.Find("Go_StarSoulMaterials/Go_Select").gameObject;
        selectArrow = transform.Find("Go_StarSoulMaterials/Btn_Screening/Img_Btn");
        clickActionProcessor = this.GetChildControl<ScreenClickActionProcessor>("Go_StarSoulMaterials/Go_Select");
        btnSelect = this.GetChildControl<Button>("Go_StarSoulMaterials/Btn_Screening");
        // Children Btn_1 to Btn_5 map to position, star level ascending, star level descending,
        // level ascending and level descending, matching the handlers wired in OnAfterOpen.
        btnPosition = this.GetChildControl<Button>("Go_StarSoulMaterials/Go_Select/Btn_1");
        btnStarLevelLtoH = this.GetChildControl<Button>("Go_StarSoulMaterials/Go_Select/Btn_2");
        btnStarLevelHtoL = this.GetChildControl<Button>("Go_StarSoulMaterials/Go_Select/Btn_3");
        btnLevelLtoH = this.GetChildControl<Button>("Go_StarSoulMaterials/Go_Select/Btn_4");
        btnLevelHtoL = this.GetChildControl<Button>("Go_StarSoulMaterials/Go_Select/Btn_5");
        txtSortTypeTip = this.GetChildControl<Text>("Go_StarSoulMaterials/Btn_Screening/Text");
        scrollRect = gameObject.GetChildControl<StarSoulMaterialScrollRect>("Go_StarSoulMaterials/Go_ItemScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // biz must be set before InitWindowInfo, since RefreshContent reads the backpack list and
        // the instance id from it.
        biz = this.windowBiz as StarSoulBiz;
        this.InitWindowInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnSelect.onClick.AddListener(BtnSelect_OnClick);
        btnPosition.onClick.AddListener(BtnPosition_OnClick);
        btnLevelHtoL.onClick.AddListener(BtnLevelHtoL_OnClick);
        btnLevelLtoH.onClick.AddListener(BtnLevelLtoH_OnClick);
        btnStarLevelHtoL.onClick.AddListener(BtnStarLevelHtoL_OnClick);
        btnStarLevelLtoH.onClick.AddListener(BtnStarLevelLtoH_OnClick);
        // The processor on the dropdown panel is given CloseSortSelect, so its screen-click action
        // hides the panel and resets the arrow.
        clickActionProcessor.SetCallBack(CloseSortSelect);
        // Upgrades can change which materials exist, so the list is redrawn when this event fires.
        biz.upgradeStarSoulEvent += OnStarSoulUpgrade;//星魂升级事件
    }

    protected override void OnPreClose()
    {
        clickActionProcessor.Dispose();
        btnSelect.onClick.RemoveAllListeners();
        btnPosition.onClick.RemoveAllListeners();
        btnLevelHtoL.onClick.RemoveAllListeners();
        btnStarLevelHtoL.onClick.RemoveAllListeners();
        btnLevelLtoH.onClick.RemoveAllListeners();
        btnStarLevelLtoH.onClick.RemoveAllListeners();
        scrollRect.HideContent();
        biz.upgradeStarSoulEvent -= OnStarSoulUpgrade;
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    #endregion

    #region event api
    private void BtnSelect_OnClick()
    {
        // The toggle tests activeInHierarchy, so the panel counts as closed whenever any parent is
        // inactive too.
        if (goSelect.activeInHierarchy)
        {
            goSelect.SetActive(false);
            selectArrow.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            goSelect.SetActive(true);
            selectArrow.localEulerAngles = new Vector3(0, 0, 180);
        }
    }

    private void BtnPosition_OnClick()
    {
        this.RefreshContent(StarSoulBiz.SortType.Position);
    }

    private void BtnLevelHtoL_OnClick()
    {
        this.RefreshContent(StarSoulBiz.SortType.LevelHtoL);
    }

    private void BtnStarLevelHtoL_OnClick()
    {
        this.RefreshContent(StarSoulBiz.SortType.StarLevelHtoL);
    }

    private void BtnLevelLtoH_OnClick()
    {
        this.RefreshContent(StarSoulBiz.SortType.LevelLtoH);
    }

    private void BtnStarLevelLtoH_OnClick()
    {
        this.RefreshContent(StarSoulBiz.SortType.StarLevelLtoH);
    }
    #endregion

    #region private API
    /// <summary>
    /// 初始化窗口信息
    /// </summary>
    private void InitWindowInfo()
    {
        // Starts with the dropdown hidden, whatever state the prefab was saved in.
        this.CloseSortSelect();

        StarSoulBiz.SortType type = (StarSoulBiz.SortType)LocalSave.GetInt("StarSoulMaterialSortPref");
        // A stored 0 is treated as no preference and falls back to Position; any other stored
        // number is cast back to the enum as is.
        if (type != 0)
        {
            this.RefreshContent(type);
        }
        else
        {
            this.RefreshContent(StarSoulBiz.SortType.Position);
        }
    }

    /// <summary>
    /// 刷新背包材料内容
    /// </summary>
    private void RefreshContent(StarSoulBiz.SortType _type)
    {
        refSortType = _type;//排序规则
        // Each call rebuilds the whole list from biz, using the new sort and the id of the star
        // soul being upgraded.
        scrollRect.RefreshContent(biz, biz.GetAllBackpackStarSoul(_type, biz.needUpGradeStarSoulInstanceId));

        switch (_type)
        {
            case StarSoulBiz.SortType.Position:
                txtSortTypeTip.text = GameMessage.GetLang("$Win_StarSoulMaterials_05");
                break;
            case StarSoulBiz.SortType.StarLevelLtoH:
                txtSortTypeTip.text = GameMessage.GetLang("$Win_StarSoulMaterials_04");
                break;
            case StarSoulBiz.SortType.StarLevelHtoL:
                txtSortTypeTip.text = GameMessage.GetLang("$Win_StarSoulMaterials_03");
                break;
            case StarSoulBiz.SortType.LevelLtoH:
                txtSortTypeTip.text = GameMessage.GetLang("$Win_StarSoulMaterials_01");
                break;
            case StarSoulBiz.SortType.LevelHtoL:
                txtSortTypeTip.text = GameMessage.GetLang("$Win_StarSoulMaterials_02");
                break;
            // Values outside the five known orders show the same label as Position.
            default:
                txtSortTypeTip.text = GameMessage.GetLang("$Win_StarSoulMaterials_05");
                break;
        }
        //记录用户上次选择的排序规则
        LocalSave.SetInt("StarSoulMaterialSortPref", (int)_type);
    }

    /// <summary>
    /// 关闭排序下列
    /// </summary>
    private void CloseSortSelect()
    {
        goSelect.SetActive(false);
        selectArrow.localEulerAngles = new Vector3(0, 0, 0);
    }
    #endregion

    #region notification callback
    /// <summary>
    /// 星魂升级回调
    /// </summary>
    /// <param name="_instanceId">被升级的星魂实例id</param>
    private void OnStarSoulUpgrade(int _instanceId)
    {
        // Hides the dropdown first, then rebuilds with the last chosen order so the user's sort
        // survives the upgrade.
        this.CloseSortSelect();

        this.RefreshContent(refSortType);
    }
    #endregion
}
