/*
 * One recycled row of the climbing tower's infinite scroll list. When the parent
 * ClimbingTowerScrollRect wraps the row, DoFirstToLast or DoLastToFirst rebinds it to a new floor
 * index through RefreshTowerInfo. That sets the row height, picks the roof, base or floor part,
 * and fills in the name, background, lock and stars from the biz's TowerTierInfos. Each row
 * listens to the scroll rect's TowerLayerSelectEvent so SetSelectState can play the passed or
 * unpassed effect in its selected or plain form. Clicking a row selects its floor in both the
 * scroll rect and the biz.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClimbingTowerInfiniteItem : InfiniteItem, IPointerClickHandler, IPointerDownHandler
{
    private Text txtLevelName;

    private GameObject goStar;
    private Image imageStar_1;
    private Image imageStar_2;
    private Image imageStar_3;

    private GameObject goNormal;
    private GameObject goSpecial;

    private GameObject goLock;

    [NonSerialized]
    public GameObject goTower;

    [NonSerialized]
    private GameObject goTowerTop;

    [NonSerialized]
    private GameObject goTowerBottom;

    private int towerId;

    protected ClimbingTowerScrollRect climbingTowerScrollRect {
        get {
            return scrollRect as ClimbingTowerScrollRect;
        }
    }

    public int TowerId
    {
        get
        {
            return towerId;
        } 
        private set
        {
            towerId = value;
        }
    }

    private bool alreadyBindController = false;

    private EffectCtrl towerEffect;

    public void RefreshTowerInfo(int _towerIndex, bool _isTop, bool _isBottom) {
        // Child references are looked up once, on the first refresh of this recycled row.
        if (!alreadyBindController) {
            BindController();
            alreadyBindController = true;
        }
        // Removing before adding keeps exactly one subscription, however often the row is
        // refreshed.
        climbingTowerScrollRect.TowerLayerSelectEvent -= SetSelectState;
        climbingTowerScrollRect.TowerLayerSelectEvent += SetSelectState;
        var biz = climbingTowerScrollRect.Biz;
        TowerId = _towerIndex;

        var topRow = _isTop;
        var bottomRow = _isBottom;
        // Every fifth floor, apart from floor 0 and the roof row, uses the special background.
        var specialRow = !topRow && _towerIndex != 0 && (_towerIndex % 5 == 0);
        var normalRow = !topRow && !bottomRow && !specialRow;

        // The roof and base rows use their own heights, and every floor row uses towerLayerHeight.
        var height = topRow ? climbingTowerScrollRect.towerTopHeight : (bottomRow ? climbingTowerScrollRect.towerBottomHeight : climbingTowerScrollRect.towerLayerHeight);
        mRect.sizeDelta = new Vector2(mRect.sizeDelta.x, height);

        goTowerTop.SetActive(topRow);
        goTowerBottom.SetActive(bottomRow);
        goTower.SetActive(!bottomRow && !topRow);

        // Tier data is read only for floor rows. The roof and base rows only toggle their parts.
        // Stars show the best result: historystar 2 lights the first two.
        if (normalRow || specialRow) {
            var tierInfo = biz.TowerTierInfos[_towerIndex];
            
            txtLevelName.text = GameMessage.GetLang("Tower_Name", _towerIndex);

            goSpecial.SetActive(specialRow);
            goNormal.SetActive(!specialRow);

            goStar.SetActive(!tierInfo.inLock);
            goLock.SetActive(tierInfo.inLock);

            if (!tierInfo.inLock) {
                imageStar_1.enabled = tierInfo.historystar > 0;
                imageStar_2.enabled = tierInfo.historystar > 1;
                imageStar_3.enabled = tierInfo.historystar > 2; 
            }
        }
        // Refreshes the effect against the current progress floor, since the row may now show a
        // different floor.
        SetSelectState(biz.CurrentProgressTowerId.Value);
    }

    public override void DoFirstToLast() {
        base.DoFirstToLast();
        var nTowerIndex = climbingTowerScrollRect.GetLast();
        // The roof flag is set when the index equals towerTopIndex, and the base flag when it is
        // 0.
        RefreshTowerInfo(nTowerIndex, nTowerIndex == climbingTowerScrollRect.towerTopIndex, nTowerIndex == 0);
    }

    public override void DoLastToFirst() {
        base.DoLastToFirst();
        var nTowerIndex = climbingTowerScrollRect.GetNext();
        RefreshTowerInfo(nTowerIndex, nTowerIndex == climbingTowerScrollRect.towerTopIndex, nTowerIndex == 0);
    }
    
    public void SetSelectState(int _towerIndex) {
        // The roof and base rows never carry an effect; here the roof is the last entry of
        // TowerTierInfos.
        var isTopRow = towerId == climbingTowerScrollRect.Biz.TowerTierInfos.Length - 1;
        var isBottomRow = towerId == 0;
        if (isTopRow || isBottomRow) {
            StopEffect();
            return;
        }
        var selectState = _towerIndex == towerId;
        var tierInfo = climbingTowerScrollRect.Biz.TowerTierInfos[towerId];
        if (tierInfo != null && !tierInfo.inLock) {
            string tmpEffectName = string.Empty;
            if (tierInfo.star > 0) {
                tmpEffectName = selectState ? TowerBiz.passEffectSelect : TowerBiz.passEffect;
            } else {
                tmpEffectName = selectState ? TowerBiz.unPassEffectSelect : TowerBiz.unPassEffect;
            }
            // PlayEffect does nothing while an effect exists, so the old one is stopped only when
            // the name must change. Otherwise the running effect is kept.
            if (towerEffect != null && towerEffect.name != tmpEffectName) {
                StopEffect();
            }
            PlayEffect(tmpEffectName);
        } else {
            StopEffect();
        }
    }

    /// <summary>
    /// Reports the interaction first, then selects the floor only when tier data exists for it.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        var tmpTowerData = climbingTowerScrollRect.Biz.TowerTierInfos[towerId];
        if (tmpTowerData != null) {
            climbingTowerScrollRect.SelectTowertier(towerId);
            if (climbingTowerScrollRect.Biz != null) {
                climbingTowerScrollRect.Biz.SetCurrentTier(towerId);
            }
        }
    }
   
    public void OnPointerDown(PointerEventData eventData) {
        // Pressing a row stops the list's scrolling momentum so the tap lands on a still row.
        climbingTowerScrollRect.StopVelocity();
    }

    /// <summary>
    /// Only one effect per row. A call while one is running is ignored, so callers stop it first.
    /// </summary>
    public void PlayEffect(string _effectName) {
        if (towerEffect == null) {
            towerEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(gameObject, _effectName, 1f, true, WindowType.Normal, 2011);
        }
    }

    public void StopEffect() {
        if (towerEffect != null) {
            Singleton<SFXPlay>.Instance.StopSfx(towerEffect);
            towerEffect = null;
        }
    }
    
    /// <summary>
    /// The child paths are fixed. If any of them is missing, Find returns null and reading
    /// gameObject throws.
    /// </summary>
    private void BindController() {
        var tmpObj = transform.Find("Tower");
        goTower = tmpObj.gameObject;

        txtLevelName = UGUITool.GetChildControl<Text>(goTower, "Img_FloorBg/Txt_LevelName");

        goStar = tmpObj.transform.Find("Go_Star").gameObject;
        imageStar_1 = UGUITool.GetChildControl<Image>(goStar, "Img_Star0/Img_Star");
        imageStar_2 = UGUITool.GetChildControl<Image>(goStar, "Img_Star1/Img_Star");
        imageStar_3 = UGUITool.GetChildControl<Image>(goStar, "Img_Star2/Img_Star");

        goLock = tmpObj.transform.Find("Go_Bg/Img_Lock").gameObject;
        goNormal = tmpObj.transform.Find("Go_Bg/Img_Normal").gameObject;
        goSpecial = tmpObj.transform.Find("Go_Bg/Img_Specail").gameObject;

        goTowerTop = transform.Find("Tower_Top").gameObject;
        goTowerBottom = transform.Find("Tower_Base").gameObject;
    }
}
