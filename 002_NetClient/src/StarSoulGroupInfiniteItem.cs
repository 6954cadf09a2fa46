/*
 * Fills one row of a recycling scroll list with star soul slots. Init stores the row's instance
 * ids and the StarSoulBiz, then DrawStarSouls shows and initializes one slot per id and hides the
 * rest. When the list moves this row to the other end, DoFirstToLast or DoLastToFirst asks the
 * owning StarSoulGroupScrollRect for the next or previous group and redraws with the stored biz.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StarSoulGroupInfiniteItem : InfiniteItem
{
    [SerializeField]
    private StarSoulBackpackBehavior[] m_StarSoulBehavior;

    private List<int> instanceList;
    private StarSoulBiz biz;

    public StarSoulBackpackBehavior[] starSoulBehaviors
    {
        get
        {
            return m_StarSoulBehavior;
        }
    }

    private StarSoulGroupScrollRect starSoulGroupScrollRect
    {
        get
        {
            return scrollRect as StarSoulGroupScrollRect;
        }
    }

    public void Init(List<int> _list, StarSoulBiz _biz)
    {
        instanceList = _list;
        biz = _biz;
        DrawStarSouls();
    }

    public void Dispose()
    {
        for (int i = 0; i < starSoulBehaviors.Length; ++i)
        {
            starSoulBehaviors[i].Dispose();
        }
    }

    public override void DoFirstToLast()
    {
        Init(starSoulGroupScrollRect.GetNext().starsoulList, biz);
    }

    public override void DoLastToFirst()
    {
        Init(starSoulGroupScrollRect.GetLast().starsoulList, biz);
    }

    // 绘制基础项
    private void DrawStarSouls()
    {
        // A group handed out when no row is left has a null list, so the slots keep their previous
        // content.
        if (instanceList == null)
        {
            return;
        }

        int instanceId = 0;
        for (int i = 0; i < starSoulBehaviors.Length; i++)
        {
            // Slots beyond the id count are hidden; e.g. with 4 slots and a final row of 2 ids,
            // slots 2 and 3 are hidden.
            if (i < instanceList.Count)
            {
                instanceId = instanceList[i];
                starSoulBehaviors[i].gameObject.SetActive(true);
                starSoulBehaviors[i].Init(instanceId, biz);
            }
            else
            {
                starSoulBehaviors[i].gameObject.SetActive(false);
            }
        }
    }
}
