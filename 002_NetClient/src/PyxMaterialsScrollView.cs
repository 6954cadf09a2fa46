/*
 * A scroll list of materials that reuses a fixed pool of slot views (infiniteItemList) instead of
 * one view per item. The data is split into three ordered parts: preMaterialList (scrolled past
 * above), currentMaterialList (in slots) and rearMaterialList (still below). RefreshItem rebuilds
 * that split and the content scroll bounds. GetNextItem and GetLastItem each shift one item across
 * the boundaries and return the item a recycled slot should show, or null at an end. upable and
 * downable mirror whether rear and pre are non-empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


/// <summary>
/// 碎片信息循环
/// </summary>

public class PyxMaterialsScrollView : InfiniteScrollRect
{
    /// <summary>
    /// Holds the caller's list reference, not a copy.
    /// </summary>
    List<SoulCraftStrengthMaterial> materialList;
    /// <summary>
    /// Concatenated in order, pre, current and rear always equal materialList after
    /// InitMaterialInfo.
    /// </summary>
    List<SoulCraftStrengthMaterial> preMaterialList = new List<SoulCraftStrengthMaterial>();
    List<SoulCraftStrengthMaterial> currentMaterialList = new List<SoulCraftStrengthMaterial>();
    List<SoulCraftStrengthMaterial> rearMaterialList = new List<SoulCraftStrengthMaterial>();

    public void RefreshItem(List<SoulCraftStrengthMaterial> _materialList)
    {
        materialList = _materialList;

        // On null or empty input, the content is hidden and both scroll directions are disabled,
        // and the three part lists are left as they were.
        if (materialList == null || materialList.Count < 1)
        {
            upable = false;
            downable = false;
            content.gameObject.SetActive(false);
            return;
        }

        InitMaterialInfo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化放置个数
    /// </summary>
    private void InitMaterialInfo()
    {
        content.gameObject.SetActive(true);
        // The content is reset to the top first, because contentMinY below is taken from its
        // current localPosition.
        ArrangePositionFromTop();

        preMaterialList.Clear();
        currentMaterialList.Clear();
        rearMaterialList.Clear();

        // With 5 slots and 12 materials, current holds 0–4 and rear holds 5–11, so upable is true
        // and downable false; with 3 materials, current holds all 3, rear is empty, and slots 3
        // and 4 are hidden.
        int materialNum = Mathf.Min(infiniteItemList.Count, materialList.Count);
        currentMaterialList.AddRange(materialList.GetRange(0, materialNum));

        if (materialList.Count > infiniteItemList.Count)
        {
            rearMaterialList.AddRange(materialList.GetRange(infiniteItemList.Count, materialList.Count - infiniteItemList.Count));
        }

        upable = rearMaterialList.Count > 0;
        downable = preMaterialList.Count > 0;

        Go_SoulCraftMaterialsSlot go_SoulCrafstsSlot = null;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            go_SoulCrafstsSlot = infiniteItemList[i] as Go_SoulCraftMaterialsSlot;

            if (i < materialList.Count)
            {
                go_SoulCrafstsSlot.gameObject.SetActive(true);
                go_SoulCrafstsSlot.Init(materialList[i]);
            }
            else
            {
                go_SoulCrafstsSlot.gameObject.SetActive(false);
            }
        }

        // Reads the first slot, so the pool must be non-empty, and all slots are assumed to be
        // this height.
        float itemY = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        // With itemY 100, 12 items and a 450-high view, the range is 1200-450=750; with 3 items,
        // 300-450 clamps to 0, so the list cannot scroll.
        contentMaxY = contentMinY + Mathf.Clamp(itemY * materialList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    /// <summary>
    /// With current 0–4 and rear 5–11, this returns 5 and leaves pre [0], current 1–5, rear 6–11;
    /// when rear is empty it changes nothing and returns null.
    /// </summary>
    public SoulCraftStrengthMaterial GetNextItem()
    {
        SoulCraftStrengthMaterial nextMaterial = null;

        if (rearMaterialList.Count > 0)
        {
            nextMaterial = rearMaterialList[0];
            rearMaterialList.RemoveAt(0);

            currentMaterialList.Add(nextMaterial);
            preMaterialList.Add(currentMaterialList[0]);
            currentMaterialList.RemoveAt(0);
        }

        upable = rearMaterialList.Count > 0;
        downable = preMaterialList.Count > 0;

        return nextMaterial;
    }

    /// <summary>
    /// Reverses GetNextItem: from pre [0] and current 1–5, it returns 0, moves 5 back to the front
    /// of rear and leaves current 0–4.
    /// </summary>
    public SoulCraftStrengthMaterial GetLastItem()
    {
        SoulCraftStrengthMaterial lastMaterial = null;

        if (preMaterialList.Count > 0)
        {
            lastMaterial = preMaterialList[preMaterialList.Count - 1];
            preMaterialList.RemoveAt(preMaterialList.Count - 1);

            currentMaterialList.Insert(0, lastMaterial);
            rearMaterialList.Insert(0, currentMaterialList[currentMaterialList.Count - 1]);
            currentMaterialList.RemoveAt(currentMaterialList.Count - 1);
        }

        upable = rearMaterialList.Count > 0;
        downable = preMaterialList.Count > 0;

        return lastMaterial;
    }
}
