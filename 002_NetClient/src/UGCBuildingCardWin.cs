/*
 * Shows the building-card screen: a score bar for the card category, a list of owned entries and,
 * under a header, a list of locked entries. When subscriptions are added, the window's biz
 * supplies owned and locked cards plus owned and locked global skills, and these are laid out into
 * two pools of reusable item views. Two observed values, the current card score and the card score
 * level, then drive the bar and its two labels. The upgrade button opens a separate upgrade window
 * for the current level.
 */
using System;
using System.Collections.Generic;
using static HeroModule;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class UGCBuildingCardWin : UIBaseWindow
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
    /// 建筑道具
    /// </summary>
    UGCBuildingCardBiz Biz;
    /// <summary>
    /// Loaded on first use and kept, so later layouts reuse the same prefab.
    /// </summary>
    GameObject cardItemPrefab;

    /// <summary>
    /// Item views for the owned section, kept between layouts and reused; surplus views are hidden,
    /// not destroyed.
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
        // Added on open and cleared in OnPreClose, so reopening the window leaves one click
        // handler, not a stack of them.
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

        Biz = windowBiz as UGCBuildingCardBiz;

        // Layout happens before the score subscriptions, so the item pools are ready independent
        // of the score values.
        InitActiveCard(Biz.UgcActiveCard, Biz.UgcnotActiveCard, Biz.UgcActiveSkill, Biz.UgcNotActivatSkill);

        // A new score redraws the bar and the score label against the requirement of the current
        // level.
        subscribe.Add(Biz.GetBoUGCItem.mCurCardScore.Subscribe(x =>
        {
            InitInfoWin(x);

        }));
        // A new level changes the requirement, so the bar and the "/ total" label are recomputed.
        subscribe.Add(Biz.GetBoUGCItem.mCardScoreLevel.Subscribe(x =>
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
        RefUGCRate _refData = RefUGCRate.GetRefData(UGCTotalScoreType.Card, _vale);

        // The float cast avoids integer division: score 30 with PointNeed 120 gives 0.25, where
        // int division would give 0.
        pgbGrade.value = (float)Biz.GetBoUGCItem.mCurCardScore.Value / _refData.PointNeed;
        Txt_Total.text = string.Format("/ {0}", _refData.PointNeed);
    }
    /// <summary>
    /// 初始化信息
    /// </summary>
    /// <param name="_vale"></param>
    private void InitInfoWin(int _vale)
    {
        // The requirement comes from the current level, because the argument here is the score,
        // not the level.
        RefUGCRate _refData = RefUGCRate.GetRefData(UGCTotalScoreType.Card, Biz.GetBoUGCItem.mCardScoreLevel.Value);

        pgbGrade.value = (float)_vale / _refData.PointNeed;
        Txt_Grade.text = _vale.ToString();



    }

    private void InitActiveCard(List<UGCItemCard> _activeCardList, List<UGCItemCard> _notactiveCardList, List<UGCItemGlobalSkill> _activeSkillList, List<UGCItemGlobalSkill> _notactiveSkillList)
    {
        #region 道具

        // With no owned cards the card list is treated as empty, so owned skills and the locked
        // section are still built.
        if (_activeCardList == null || _activeCardList.Count == 0)
        {
            _activeCardList = new List<UGCItemCard>();
        }
        if (cardItemPrefab == null)
        {
            cardItemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCBuildingItem");
        }
        // Owned entries get true as the last InitInfo argument; locked entries use the default
        // false.
        AddTrapItem(_activeCardList, _activeSkillList,goCardList, UGCCardList, true);
        #endregion

        #region 解锁
        // With no locked-card list the locked section is left as it was, including the header's
        // visibility.
        if (_notactiveCardList == null)
        {
            return;
        }
        // The header's visibility follows only the count of locked cards, not of locked skills.
        goMoreCard.SetActive(_notactiveCardList.Count > 0);
        AddTrapItem(_notactiveCardList, _notactiveSkillList, goMoreCardList, UGCNotCardList);
        #endregion
    }
    void OnBtnUp()
    {
        UGCTotalScoreUpgradeBiz biz = new UGCTotalScoreUpgradeBiz(UGCTotalScoreType.Card, Biz.GetBoUGCItem.mCardScoreLevel.Value);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTotalScoreUpgradeWin", biz);
    }
    /// <summary>
    /// Grows the pool to fit cards plus skills, then fills it in order: cards first, then skills,
    /// then hides what is left. Example: 3 cards, 2 skills, pool of 4, so 1 view is made; indices
    /// 0–2 show cards, 3–4 show skills 0–1.
    /// </summary>
    void AddTrapItem(List<UGCItemCard> _CardList,List<UGCItemGlobalSkill> _SkillList, GameObject _GoCard, List<Go_UGCBuildingCardItem> UGCItemCardList, bool _isactive = false)
    {
        #region 数据
        if ((_CardList.Count + _SkillList.Count) > UGCItemCardList.Count)
        {
            //计算差值 生成更多的物体
            int _count = _CardList.Count + _SkillList.Count - UGCItemCardList.Count;
            for (int i = 0; i < _count; i++)
            {
                GameObject go = Instantiate(cardItemPrefab);
                Transform trans = go.transform;
                go.transform.SetParent(_GoCard.transform);
                Go_UGCBuildingCardItem _script = go.AddMissingComponent<Go_UGCBuildingCardItem>();

                // SetParent keeps the world position, so the local z and scale are reset to sit
                // flat and unscaled under the list.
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
                UGCItemCardList[i].InitInfo(_CardList[i], Biz, _isactive);

            }else if (i >= _CardList.Count && i < _CardList.Count + _SkillList.Count)
            {
                UGCItemCardList[i].gameObject.SetActive(true);
                // Skills start after the cards, so the skill index is shifted back by the card
                // count.
                UGCItemCardList[i].InitInfo(_SkillList[i - _CardList.Count], Biz, _isactive);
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
