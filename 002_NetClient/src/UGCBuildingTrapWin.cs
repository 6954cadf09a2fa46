/*
 * Shows the trap screen: a score bar for the trap category, a list of owned traps and a list of
 * locked traps under a header. It follows the same flow as the card screen, but lists only traps,
 * with no skills. The biz supplies both lists when subscriptions are added, and the observed trap
 * score and trap score level drive the bar and labels. The upgrade button opens the shared upgrade
 * window for the trap category at the current level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UGCBuildingTrapWin : UIBaseWindow
{
    /// <summary>
    /// 进度条
    /// </summary>
    Slider pgbGrade;

    Text Txt_Grade;
    Text Txt_Total;
    Button btnUp;
    GameObject goCardList;
    GameObject goMoreCard;
    GameObject goMoreCardList;
    /// <summary>
    /// 陷阱道具
    /// </summary>
    UGCBuildingTrapBiz TrapBiz;
    /// <summary>
    /// Loaded lazily and cached; only loaded once an owned trap exists.
    /// </summary>
    GameObject cardItemPrefab;

    /// <summary>
    /// Reused pools of item views for the owned and locked sections.
    /// </summary>
    List<Go_UGCBuildingCardItem> UGCCardList = new List<Go_UGCBuildingCardItem>();
    List<Go_UGCBuildingCardItem> UGCNotCardList = new List<Go_UGCBuildingCardItem>();
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        pgbGrade = UGUITool.GetChildControl<Slider>(gameObject, "Go_info/Go_CardGrade/Pgb_Grade");
        Txt_Grade = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_CardGrade/Pgb_Grade/Go_Grade/Txt_Grade");
        Txt_Total = UGUITool.GetChildControl<Text>(gameObject, "Go_info/Go_CardGrade/Pgb_Grade/Go_Grade/Txt_Total");
        btnUp = UGUITool.GetChildControl<Button>(gameObject, "Go_info/Go_CardGrade/Btn_Up");
        goCardList = transform.Find("Go_info/Go_ScrollList/Go_Container/Go_CardList").gameObject;
        goMoreCard = transform.Find("Go_info/Go_ScrollList/Go_Container/Go_MoreCard").gameObject;
        goMoreCardList = transform.Find("Go_info/Go_ScrollList/Go_Container/Go_MoreCardList").gameObject;
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Paired with RemoveAllListeners in OnPreClose, so reopening keeps a single handler.
        btnUp.onClick.AddListener(OnBtnUp);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnUp.onClick.RemoveAllListeners();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        TrapBiz = windowBiz as UGCBuildingTrapBiz;

        InitActiveCard(TrapBiz.UgcallActiveCard, TrapBiz.UgcnotActivatedCard);

        // A new trap score redraws the bar and score label using the current level's requirement.
        subscribe.Add(TrapBiz.GetBoUGCItem.mCurTrapScore.Subscribe(x =>
        {
            InitInfoWin(x);

        }));
        // A new trap level swaps in that level's requirement for the bar and the "/ total" label.
        subscribe.Add(TrapBiz.GetBoUGCItem.mTrapScoreLevel.Subscribe(x =>
        {

            InitLeven(x);

        }));
    }
    /// <summary>
    /// 点击升级，清除最大等级值
    /// </summary>
    /// <param name="_vale"></param>
    private void InitLeven(int _vale)
    {

        RefUGCRate _refData = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, _vale);

        // Cast to float so a partial score gives a fraction; e.g. 45 of 90 gives 0.5 rather than
        // 0.
        pgbGrade.value = (float)TrapBiz.GetBoUGCItem.mCurTrapScore.Value / _refData.PointNeed;
        Txt_Total.text = string.Format("/ {0}", _refData.PointNeed);
    }
    /// <summary>
    /// 初始化信息
    /// </summary>
    /// <param name="_vale"></param>
    private void InitInfoWin(int _vale)
    {
        RefUGCRate _refData = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, TrapBiz.GetBoUGCItem.mTrapScoreLevel.Value);

        pgbGrade.value = (float)_vale / _refData.PointNeed;
        Txt_Grade.text = _vale.ToString();



    }

    private void InitActiveCard(List<UGCItemTrap> _activeCardList,  List<UGCItemTrap> _notactiveCardList)
    {
        #region 陷阱
        // With no owned traps nothing is laid out at all, and the locked section is skipped too.
        if (_activeCardList == null || _activeCardList.Count == 0)
        {
            return;
        }
        if (cardItemPrefab == null)
        {
            cardItemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBuildingItem");
        }
        AddTrapItem(_activeCardList, goCardList, UGCCardList, true);
        #endregion

        #region 解锁
        // A null locked list leaves the locked section and its header untouched.
        if (_notactiveCardList == null)
        {
            return;
        }
        // The header is shown only when at least one locked trap exists.
        goMoreCard.SetActive(_notactiveCardList.Count > 0);
        AddTrapItem(_notactiveCardList, goMoreCardList, UGCNotCardList);

        #endregion
    }
    void OnBtnUp()
    {
        // The upgrade window is told the category and the level to upgrade from.
        UGCTotalScoreUpgradeBiz biz = new UGCTotalScoreUpgradeBiz(UGCTotalScoreType.Trap, TrapBiz.GetBoUGCItem.mTrapScoreLevel.Value);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTotalScoreUpgradeWin", biz);
    }
    /// <summary>
    /// Creates only the views the pool lacks, e.g. 5 traps with 3 pooled views makes 2, then shows
    /// one view per trap and hides the rest. Unlike the card version, the active flag is not passed
    /// on to InitInfo.
    /// </summary>
    void AddTrapItem(List<UGCItemTrap> _CardList, GameObject _GoCard, List<Go_UGCBuildingCardItem> UGCItemCardList, bool _isactive = false)
    {
        #region 陷阱
        if (_CardList.Count > UGCItemCardList.Count)
        {
            //计算差值 生成更多的物体
            int _count = _CardList.Count - UGCItemCardList.Count;
            for (int i = 0; i < _count; i++)
            {
                GameObject go = Instantiate(cardItemPrefab);
                Transform trans = go.transform;
                go.transform.SetParent(_GoCard.transform);
                Go_UGCBuildingCardItem _script = go.AddMissingComponent<Go_UGCBuildingCardItem>();

                // SetParent keeps world placement, so z and scale are reset for the list.
                trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, 0);
                trans.localScale = new Vector3(Vector3.one.x, Vector3.one.y, Vector3.one.z);

                UGCItemCardList.Add(_script);
            }
        }


        for (int i = 0; i < UGCItemCardList.Count; i++)
        {
            //小于 显示
            if (i < _CardList.Count)
            {
                UGCItemCardList[i].gameObject.SetActive(true);
                UGCItemCardList[i].InitInfo(_CardList[i], TrapBiz);
            }
            else
            {
                //不包含 隐藏
                UGCItemCardList[i].gameObject.SetActive(false);
            }
        }
        #endregion


    }



}
