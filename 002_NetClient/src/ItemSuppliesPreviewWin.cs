/*
 * Shows a scrolling list of item groups from an ItemSuppliesPreviewBiz, one row per group. Once
 * the biz is bound, it initialises the scroll view with the group count and fills the rows. The
 * close button and Escape both close the window by its type name.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System;


/// <summary>
/// 物资预览界面
/// </summary>
public class ItemSuppliesPreviewWin : UIBaseWindow, IEscapeClickHandler
{

    private Button btnBack;
    private SimpleInfiniteScrollRect scrollRect;

    private ItemSuppliesPreviewBiz biz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        btnBack = gameObject.GetChildControl<Button>("Go_ItemSuppliesPreview/Go_Background/Btn_Close");
        scrollRect = gameObject.GetChildControl<SimpleInfiniteScrollRect>("Go_ItemSuppliesPreview/Go_ScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as ItemSuppliesPreviewBiz;
        ShowItems();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnBack.onClick.AddListener(Btnback_OnClick);
    }

    protected override void OnPreClose()
    {
        btnBack.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    void Btnback_OnClick()
    {
        // Closes by this class's own name, so the window can close itself without a hard-coded
        // string.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
    }

    /// <summary>
    /// 展示所有物品组
    /// </summary>
    protected void ShowItems()
    {
        // The same method is passed for both callbacks; the loop below then fills the rows already
        // under content directly.
        scrollRect.Init(biz.totalGroup, ShowItemGroup, ShowItemGroup);
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            RectTransform rect = scrollRect.content.GetChild(i) as RectTransform;
            // Rows beyond the group count are hidden; 3 groups in 5 rows leave rows 3 and 4
            // inactive.
            if (i < biz.totalGroup)
            {
                rect.gameObject.SetActive(true);
                ShowItemGroup(i, rect);
            }
            else
            {
                rect.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 展示一组物品
    /// </summary>
    void ShowItemGroup(int _group, RectTransform _rect)
    {
        List<int> itemids = null;
        // A missing group, or a row without ItemPreviewInfiniteItem, is left unchanged.
        if(biz.TryGetGroup(_group,out itemids))
        {
            ItemPreviewInfiniteItem itemRes = _rect.GetComponent<ItemPreviewInfiniteItem>();
            if (itemRes != null)
            {
                itemRes.DisplayItems(itemids);
            }
        }
    }


    public bool OnEscapeClick()
    {
        // Acts only while opened; returns whether it closed the window.
        if (windowState == WindowState.Opened)
        {
            Btnback_OnClick();
            return true;
        }
        return false;
    }
}
