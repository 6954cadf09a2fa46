/*
 * Fills one row of the upgrade-material scroll list with selectable material slots. Init stores
 * the row's instance ids and the StarSoulBiz and redraws: each slot with an id is shown and bound,
 * and the remaining slots are hidden. When the list recycles this row, DoFirstToLast and
 * DoLastToFirst fetch the next or previous group from the owning StarSoulMaterialScrollRect and
 * rebind it with the same biz.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarSoulMaterialInfiniteItem : InfiniteItem
{
    [SerializeField]
    private StarSoulMaterialBehavior[] m_StarSoulBehavior;

    private List<int> starSoulInstanceId;
    private StarSoulBiz biz;

    public StarSoulMaterialBehavior[] starSoulBehaviors
    {
        get
        {
            return m_StarSoulBehavior;
        }
    }

    private StarSoulMaterialScrollRect starSoulGroupScrollRect
    {
        get
        {
            return scrollRect as StarSoulMaterialScrollRect;
        }
    }

    public void Init(List<int> _list, StarSoulBiz _biz)
    {
        starSoulInstanceId = _list;
        biz = _biz;
        DrawStarSouls();
    }

    public void Dispose()
    {
        // A row that never received ids has nothing bound, so its slots are not disposed.
        if (starSoulInstanceId == null)
        {
            return;
        }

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
        if (starSoulInstanceId == null)
        {
            return;
        }

        int instanceId = 0;
        for (int i = 0; i < starSoulBehaviors.Length; i++)
        {
            if (i < starSoulInstanceId.Count)
            {
                instanceId = starSoulInstanceId[i];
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
