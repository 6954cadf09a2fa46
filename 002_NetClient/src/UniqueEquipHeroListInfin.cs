/*
 * One pooled row in a recycling hero list. Awake caches the row's child controls and links it to
 * its owning `UniqueEquipHeroListScrollRect`. It also subscribes to changes of the current hero,
 * so the selection highlight tracks the selected id. When the scroll view recycles the row from
 * one end to the other, the row asks the view for the hero id that moves into view. It then
 * refills itself from `BizHero` data, or hides itself when the id is 0. Clicking the row makes its
 * hero the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static HeroModule;
using System;

public class UniqueEquipHeroListInfin : InfiniteItem
{
    protected UniqueEquipHeroListScrollRect uniqueEquipScrollView;
    private float recorderHeight;
    private Image imgSelected;
    private Image imgMask;
    private HeroPortraitCtrl heroHeadPortraitCtrl;
    private Button heroButton;
    /// <summary>
    /// Hero shown by this row; 0 means no hero, which OnClickHero checks for.
    /// </summary>
    private int heroIconID;
    /// <summary>
    /// Holds subscription handles so that OnDestroy can dispose of them.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    protected override void Awake()
    {
        base.Awake();
        imgSelected = UGUITool.GetChildControl<Image>(gameObject, "Img_Selected");
        imgMask = UGUITool.GetChildControl<Image>(gameObject, "Img_Mask");
        heroHeadPortraitCtrl = UGUITool.GetChildControl<HeroPortraitCtrl>(gameObject, "HeroHeadPortraitCtrl");
        heroButton = gameObject.GetComponent<Button>();
        recorderHeight = mRect.rect.height;
        // A hard cast: the owning scroll rect must be a UniqueEquipHeroListScrollRect, or Awake
        // throws an InvalidCastException.
        uniqueEquipScrollView = (UniqueEquipHeroListScrollRect)scrollRect;
        heroButton.onClick.AddListener(OnClickHero);
        subscribe.Add(BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange));
    }

    /// <summary>
    /// Disposes of the handles from last to first, then empties the list so a second call does
    /// nothing.
    /// </summary>
    private void DisposeSubscribe()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }

    /// <summary>
    /// Runs for every row on each change, so only the row whose heroIconID matches keeps its
    /// highlight.
    /// </summary>
    private void OnCurrentHeroChange(int _heroid)
    {
        imgSelected.gameObject.SetActive(heroIconID == _heroid);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        DisposeSubscribe();
        heroButton.onClick.RemoveAllListeners();
    }

    public void InitInfo(int _heroID)
    {
        heroIconID = _heroID;
        BoHeroInfoStruct boHeroInfoStructTemp = BizHero.GetBoHeroData(_heroID);
        heroHeadPortraitCtrl.SetContent(boHeroInfoStructTemp.id, boHeroInfoStructTemp.rankLevel, boHeroInfoStructTemp.level, boHeroInfoStructTemp.starLevel);
        // The mask is shown for heroes whose data has actived false.
        imgMask.gameObject.SetActive(!boHeroInfoStructTemp.actived);
        imgSelected.gameObject.SetActive(_heroID == BizHero.GetCurrentHero());
    }

    /// <summary>
    /// Called when this row is moved from the top to the bottom. GetNextItem moves the window of
    /// ids forward and returns the newly exposed id, or 0 when none remain, in which case the row
    /// is hidden.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        int heroID = uniqueEquipScrollView.GetNextItem();
        if (heroID != 0)
        {
            InitInfo(heroID);
            this.gameObject.SetActive(true);
        }
        else
            this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The reverse of DoFirstToLast: GetLastItem returns the id that scrolls back in at the top,
    /// and 0 hides the row.
    /// </summary>
    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        int heroID = uniqueEquipScrollView.GetLastItem();
        if (heroID != 0)
        {
            InitInfo(heroID);
            this.gameObject.SetActive(true);
        }
        else
            this.gameObject.SetActive(false);
    }

    private void OnClickHero()
    {
        if (heroIconID != 0)
            BizHero.SetCurrentHero(heroIconID);
    }
}
