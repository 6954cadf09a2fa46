using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guild's hero shard requests in the mutual help window, on recycled rows
/// (GuildHeroHelpInfiniteItem). Like the chest list, the requests are kept in three windows:
/// preHelpList for those scrolled past above, currentHelpList for those bound to rows and
/// rearHelpList for those still below; scrolling shifts one request between neighbouring windows.
/// </summary>
public class GuildMutualHelpScrollRect : InfiniteScrollRect
{
    private GuildMutualHelpBiz biz;
    private List<MutualHelpHero> helpList = new List<MutualHelpHero>();
    private List<MutualHelpHero> preHelpList = new List<MutualHelpHero>();
    private List<MutualHelpHero> currentHelpList = new List<MutualHelpHero>();
    private List<MutualHelpHero> rearHelpList = new List<MutualHelpHero>();

    public GuildMutualHelpBiz Winbiz()
    {
        return biz;
    }

    /// <summary>
    /// Binds the window's biz; the list redraws whenever the biz says the requests changed.
    /// </summary>
    public void InitInfo(GuildMutualHelpBiz _biz)
    {
        if (biz != null)
        {
            biz.RefreshHeroHelpList -= RefreshList;
        }
        biz = _biz;
        biz.RefreshHeroHelpList += RefreshList;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (biz != null)
        {
            biz.RefreshHeroHelpList -= RefreshList;
        }
    }

    protected override void Start()
    {
        base.Start();
        content.gameObject.SetActive(true);
    }

    public void RefreshList()
    {
        InitPosition();
        helpList.Clear();
        preHelpList.Clear();
        currentHelpList.Clear();
        rearHelpList.Clear();
        helpList.AddRange(biz.mutualHelpHeroList);
        // Example: 5 rows and 8 requests put 5 in current and 3 in rear.
        int count = Mathf.Min(infiniteItemList.Count, helpList.Count);
        currentHelpList.AddRange(helpList.GetRange(0, count));
        if (helpList.Count > infiniteItemList.Count)
        {
            rearHelpList.AddRange(helpList.GetRange(infiniteItemList.Count, helpList.Count - infiniteItemList.Count));
        }
        upable = rearHelpList.Count > 0;
        downable = preHelpList.Count > 0;

        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY;
        if (infiniteItemList.Count > 0)
        {
            // All rows share row 0's height; the range is every request's height less the view,
            // 0 when all fit.
            float height = infiniteItemList[0].mRect.sizeDelta.y;
            contentMaxY = contentMinY + Mathf.Clamp(height * helpList.Count - mRectTransform.rect.height, 0, float.MaxValue);
        }

        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            GuildHeroHelpInfiniteItem item = infiniteItemList[i] as GuildHeroHelpInfiniteItem;
            if (i < helpList.Count)
            {
                item.gameObject.SetActive(true);
                item.InitInfo(helpList[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The request coming in at the bottom; null when none is left below.
    /// </summary>
    public MutualHelpHero GetNextItem()
    {
        MutualHelpHero help = null;
        if (rearHelpList.Count > 0)
        {
            help = rearHelpList[0];
            rearHelpList.RemoveAt(0);
            currentHelpList.Add(help);
            preHelpList.Add(currentHelpList[0]);
            currentHelpList.RemoveAt(0);
        }
        upable = rearHelpList.Count > 0;
        downable = preHelpList.Count > 0;
        return help;
    }

    /// <summary>
    /// The request coming back at the top; null when none is left above.
    /// </summary>
    public MutualHelpHero GetLastItem()
    {
        MutualHelpHero help = null;
        if (preHelpList.Count > 0)
        {
            help = preHelpList[preHelpList.Count - 1];
            preHelpList.RemoveAt(preHelpList.Count - 1);
            currentHelpList.Insert(0, help);
            rearHelpList.Insert(0, currentHelpList[currentHelpList.Count - 1]);
            currentHelpList.RemoveAt(currentHelpList.Count - 1);
        }
        upable = rearHelpList.Count > 0;
        downable = preHelpList.Count > 0;
        return help;
    }
}
