/*
 * Shows the heroes that can be assigned to a building station, together with the rewards the
 * current selection is expected to earn. All data comes from the window's BuildingStationBiz,
 * which AddSubscribe fetches before it builds the list. OnAfterOpen and OnPreClose use that biz,
 * so they depend on AddSubscribe having set it first. Candidate rows are kept in candidateCtrlList
 * and reused. New rows are created only when the biz has more candidates than rows, and extra rows
 * are hidden rather than destroyed. RefreshUI reads every summary value again from the biz, so it
 * can run on each change to the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可分配宿舍的英雄列表
/// </summary>
public class StationCandidateListWin : UIBaseWindow, IEscapeClickHandler
{
    private ScrollRect heroListScrollRect;
    private List<StationCandidateController> candidateCtrlList = new List<StationCandidateController>();
    private GridLayoutGroup gridContainer;
    private Image imgPrimaryAttr;
    private Text txtPrimaryAttrSum;
    private Text txtSelectedHero;
    private Text txtStationTime;
    private GameObject goPoint;
    private Text txtPoint;
    private Text txtPointLimitTip;
    private Image imgCurrencyId;
    private Text txtCurrencyNum;
    private ItemSlotCtrl heroShardReward;
    private Text txtHeroShard;
    private Text txtRandomReward;
    private Button btnEnsure;

    /// <summary>
    /// Set from windowBiz in AddSubscribe. The `as` cast yields null if the window holds a biz of
    /// another type, and every later use would then throw.
    /// </summary>
    private BuildingStationBiz biz;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        imgPrimaryAttr = this.GetChildControl<Image>("Go_Info/Go_Stats/Txt_Num/Img_HeroType");
        txtPrimaryAttrSum = this.GetChildControl<Text>("Go_Info/Go_Stats/Txt_Num");
        txtSelectedHero = this.GetChildControl<Text>("Go_Info/Go_Hero/Txt_Num");
        txtStationTime = this.GetChildControl<Text>("Go_Panel/Go_Reward/Txt_Static");
        goPoint = transform.Find("Go_Panel/Go_Reward/Go_Point").gameObject;
        txtPoint = this.GetChildControl<Text>("Go_Panel/Go_Reward/Go_Point/Txt_Num");
        txtPointLimitTip = this.GetChildControl<Text>("Go_Panel/Txt_PointLimit");
        imgCurrencyId = this.GetChildControl<Image>("Go_Panel/Go_Reward/Go_Resource/Img_ResourceType");
        txtCurrencyNum = this.GetChildControl<Text>("Go_Panel/Go_Reward/Go_Resource/Txt_Num");
        heroShardReward = this.GetChildControl<ItemSlotCtrl>("Go_Panel/Go_Reward/Go_HeroShard");
        txtHeroShard = this.GetChildControl<Text>("Go_Panel/Go_Reward/Go_HeroShard/Text_Num");
        txtRandomReward = this.GetChildControl<Text>("Go_Panel/Go_Reward/Go_RandomReward/Txt_Num");
        heroListScrollRect = this.GetChildControl<ScrollRect>("Go_Panel/Panel_HeroList");
        gridContainer = this.GetChildControl<GridLayoutGroup>("Go_Panel/Panel_HeroList/Hero_Container");
        btnEnsure = this.GetChildControl<Button>("Btn_Garrison");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(BtnEnsure_OnClick);
        // Added here and removed in OnPreClose, so RefreshUI reruns on each change to the station
        // hero count only while the window is open.
        biz.StationHeroesCountChangeEvent += RefreshUI;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (this.windowBiz as BuildingStationBiz);
        InitWindowInfo();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnEnsure.onClick.RemoveAllListeners();
        biz.StationHeroesCountChangeEvent -= RefreshUI;
    }

    private void BtnEnsure_OnClick()
    {
        // Confirming only closes the window; the selection lives in the biz, and nothing is sent
        // from here.
        UIWindowController.Instance.CloseWindow(base.GetType().Name);
    }

    /// <summary>
    /// 通过Biz初始化UI
    /// </summary>
    private void InitWindowInfo()
    {
        // A y of 1 scrolls the list back to its top each time the window is initialised, keeping
        // the horizontal position.
        heroListScrollRect.normalizedPosition = new Vector2(heroListScrollRect.normalizedPosition.x, 1);
        List<BuildingStationBiz.StationCandidateInfo> infoList = biz.SortedCandidatePool;
        if (infoList != null && infoList.Count > 0)
        {
            // Rows are only ever added. For example, 3 rows and 5 candidates loads 2 more, while 5
            // rows and 3 candidates loads none and rows 3 and 4 are hidden below.
            if (infoList.Count > candidateCtrlList.Count)
            {
                LoadCtrl(infoList.Count - candidateCtrlList.Count);
            }
            // Iterates over rows rather than candidates, so that rows beyond the candidate count
            // get hidden.
            for (int i = 0; i < candidateCtrlList.Count; i++)
            {
                if (i < infoList.Count)
                {
                    candidateCtrlList[i].gameObject.SetActive(true);
                    candidateCtrlList[i].StartUp(infoList[i], biz);
                }
                else
                {
                    candidateCtrlList[i].gameObject.SetActive(false);
                }
            }
        }
        // Also runs when the pool is null or empty, in which case existing rows are left as they
        // were.
        RefreshUI();
    }

    /// <summary>
    /// 加载显示列表单元
    /// </summary>
    /// <param name="_count">加载数量</param>
    private void LoadCtrl(int _count)
    {
        if (_count > 0)
        {
            GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("StationCandidate");
            for (int i = 0; i < _count; i++)
            {
                //实例化对象
                GameObject go = Object.Instantiate(prefab);
                //设置对象父节点
                go.transform.SetParentEx(this.gridContainer.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                StationCandidateController ctrl = go.GetComponent<StationCandidateController>();
                this.candidateCtrlList.Add(ctrl);
            }
        }
    }

    /// <summary>
    /// 刷新界面显示的信息(比如主属性的icon名字、对象的名字等)
    /// </summary>
    private void RefreshUI()
    {
        // Con uses a differently named icon. A value outside these four cases leaves the previous
        // sprite in place.
        switch (biz.buildingInfo.HeroProperty)
        {
            case PrimaryAttrType.Str:
                RefIcon.SetSprite(imgPrimaryAttr, "Icon_Str");
                break;
            case PrimaryAttrType.Dex:
                RefIcon.SetSprite(imgPrimaryAttr, "Icon_Dex");
                break;
            case PrimaryAttrType.Int:
                RefIcon.SetSprite(imgPrimaryAttr, "Icon_Int");
                break;
            case PrimaryAttrType.Con:
                RefIcon.SetSprite(imgPrimaryAttr, "Icon_Attribute_Manual");
                break;
        }
        txtPrimaryAttrSum.text = biz.QueryStationCandidatePrimeAttributeSum().ToString();
        // Shown as selected over slots; for example, 2 selected heroes and 4 slots gives "2/4".
        txtSelectedHero.text = StringUtil.StringBuild(biz.selectedHeroCount, "/", biz.stationSlotCount);
        // The cast to int drops any fraction of a second before the value is formatted as hours,
        // minutes and seconds.
        txtStationTime.text = TimeUtil.ConvertSecondsToFormatStringHMS((int)biz.stationTime);

        RewardStruct curReward = biz.QueryCurrencyReward();
        var refGameGold = RefUniformItem.GetRefdata(curReward.Id);
        RefIcon.SetSprite(imgCurrencyId, refGameGold.Icon);
        txtCurrencyNum.text = curReward.Count.ToString();

        //碎片预期显示
        int heroShardNum = biz.QueryHeroShardReward();
        if (heroShardNum > 0)
        {
            heroShardReward.gameObject.SetActive(true);
            heroShardReward.Init(heroShardNum).ShowCountAlways(false).ShowToolTip(false);
            // Uses the same config row as the random reward range below, keyed by selected hero
            // count and station type, so both texts show the same min~max.
            var refData = RefBuildingRandomRewardConfig.GetRefdata(biz.selectedHeroCount, (int)biz.stationType);
            txtHeroShard.text = StringUtil.StringBuild(refData.rewardMin, "~", refData.rewardMax);
        }
        else
        {
            heroShardReward.gameObject.SetActive(false);
        }

        //随机其他面板获得Cnt
        if (biz.selectedHeroCount > 0)
        {
            var refData = RefBuildingRandomRewardConfig.GetRefdata(biz.selectedHeroCount, (int)biz.stationType);
            txtRandomReward.text = StringUtil.StringBuild(refData.rewardMin, "~", refData.rewardMax);
        }
        else
        {
            // With no hero selected, the range is written as "0~0" without a config lookup.
            txtRandomReward.text = StringUtil.StringBuild(0, "~", 0);
        }

        //经验池限制说明
        int curPointReward = biz.QueryActualPointReward();
        // The limit tip replaces the point reward only when heroes are selected but the actual
        // point reward is zero or below. With no heroes selected, the points row stays visible.
        if (biz.selectedHeroCount > 0 && curPointReward <= 0)
        {
            goPoint.SetActive(false);
            txtPointLimitTip.gameObject.SetActive(true);
        }
        else
        {
            goPoint.SetActive(true);
            txtPointLimitTip.gameObject.SetActive(false);
            txtPoint.text = curPointReward.ToString();
            int theoryPointReward = biz.QueryTheoreticalPointReward();
            // Green when the actual reward reaches the theoretical one, yellow when it falls
            // short. For example, actual 80 against theoretical 100 shows yellow.
            txtPoint.color = curPointReward >= theoryPointReward ? Constant.CatColorGreen : Constant.CatColorYellow;
        }
    }

    public bool OnEscapeClick()
    {
        // Escape closes the window only while it is fully open. In any other state the method
        // returns false, reporting the press as not handled.
        if (windowState == WindowState.Opened)
        {
            UIWindowController.Instance.CloseWindow(base.GetType().Name);
            return true;
        }
        return false;
    }

}
