/*
 * Keeps one HeroRedPoint per activated hero in a static dictionary keyed by hero id and folds
 * their states into HeroListRedPointState, which is true while any hero has a red point. The
 * constructor and NewHeroActive register heroes and subscribe to each one's state. CheckRedPoint
 * is static, so other code can trigger one check by type without an instance. Destroy destroys
 * every entry, clears the shared dictionary and disposes the subscriptions; entries from an
 * earlier instance stay in the dictionary until then.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class HeroRedPointBiz
{
    //保存每个英雄红点逻辑的类
    private static Dictionary<int, HeroRedPoint> HeroRedPointDict = new Dictionary<int, HeroRedPoint>();
    //英雄列表里的红点状态
    public ReactiveProperty<bool> HeroListRedPointState { get; private set; }

    /// <summary>
    /// Raised only for heroes added through NewHeroActive, not for those found by the constructor.
    /// </summary>
    public event Action<int> newHeroEvent;

    /// <summary>
    /// Subscription handles, disposed in Destroy.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();


    public HeroRedPointBiz()
    {
        HeroListRedPointState = new ReactiveProperty<bool>(false);
        // Only entries whose actived value is true get a HeroRedPoint.
        List<HeroModule.BoHeroInList> heroInList = HeroModule.BizHero.GetHerosForList(false);
        for (int i = 0; i < heroInList.Count; i++)
        {
            if (heroInList[i].actived.Value)
            {
                HeroRedPoint _redPoint = new HeroRedPoint(heroInList[i].id);
                HeroRedPointDict[heroInList[i].id] = _redPoint;
                subscribe.Add(_redPoint.HeroRedPointState.Subscribe(x => OnAnyHeroRedPointStateChanged(x)));
            }
        }
    }

    /// <summary>
    /// 目前只有外部检查
    /// </summary>
    public static void CheckRedPoint(int _heroId, HeroRedPointType _type)
    {
        // Ids that are not registered, and types not listed in the switch, are ignored without
        // effect.
        if (HeroRedPointDict != null &&HeroRedPointDict.ContainsKey(_heroId))
        {
            switch (_type)
            {
                case HeroRedPointType.HeroEquip:
                    HeroRedPointDict[_heroId].CheckHeroEquipRedPoint();
                    break;
                case HeroRedPointType.HeroRune:
                    HeroRedPointDict[_heroId].CheckHeroRuneRedPoint();
                    break;
                case HeroRedPointType.HeroUniqueWeapons:
                    HeroRedPointDict[_heroId].CheckUniqueWeaponsRedPoint();
                    break;
                case HeroRedPointType.HeroSkill:
                    HeroRedPointDict[_heroId].CheckHeroSkillRedPoint();
                    break;
                case HeroRedPointType.HeroInfo:
                    HeroRedPointDict[_heroId].CheckHeroInfoRedPoint();
                    break;
                case HeroRedPointType.HeroTrain:
                    HeroRedPointDict[_heroId].CheckHeroTrainRedPoint();
                    break;
                case HeroRedPointType.HeroBreak:
                    HeroRedPointDict[_heroId].CheckHeroBreakRedPoint();
                    break;
                case HeroRedPointType.HeroStarSoul:
                    HeroRedPointDict[_heroId].CheckHeroStarSoulRedPoint();
                    break;
            }
        }
    }

    private bool AsyncCheckAllHeroRedPoint()
    {
        // Keys are copied first so that iteration does not run over the live dictionary; the
        // method always returns true.
        List<int> heroIDs = new List<int>(HeroRedPointDict.Keys);
        for (int i = 0; i < heroIDs.Count; i++)
        {
            HeroRedPointDict[heroIDs[i]].AsyncCheckAllRedPoint();
        }
        return true;
    }

    public void Destroy()
    {
        // Destroys every entry from a copy of the keys, then clears the dictionary.
        List<int> heroIDs = new List<int>(HeroRedPointDict.Keys);
        for (int i = heroIDs.Count - 1; i >= 0; i--)
        {
            HeroRedPointDict[heroIDs[i]].Destroy();
        }
        HeroRedPointDict.Clear();

        UGUITool.DisposeSubscribeList(subscribe);
    }
    /// <summary>
    /// 当任意一个英雄好友的红点状态改变调用
    /// </summary>
    /// <param name="x"></param>
    private void OnAnyHeroRedPointStateChanged(bool x)
    {
        // A true value sets the list state directly; a false value rescans every hero, so the list
        // state stays true while any other hero still has a red point. Example: heroes 1 and 2 are
        // both true and hero 1 turns false; the scan finds hero 2, so the state stays true.
        if (x)
        {
            HeroListRedPointState.Value = x;
        }
        else
        {
            List<int> heroIDs = new List<int>(HeroRedPointDict.Keys);
            for (int i = 0; i < heroIDs.Count; i++)
            {
                if (HeroRedPointDict[heroIDs[i]].HeroRedPointState.Value)
                {
                    HeroListRedPointState.Value = true;
                    return;
                }
            }
            HeroListRedPointState.Value = false;
        }
    }

    /// <summary>
    /// 新入队英雄
    /// </summary>
    /// <param name="_heroId"></param>
    public void NewHeroActive(int _heroId)
    {
        // A duplicate id adds no second subscription and raises no event.
        if (!HeroRedPointDict.ContainsKey(_heroId))
        {
            HeroRedPoint _redPoint = new HeroRedPoint(_heroId);
            HeroRedPointDict[_heroId] = _redPoint;
            subscribe.Add(_redPoint.HeroRedPointState.Subscribe(x => OnAnyHeroRedPointStateChanged(x)));

            if (null != newHeroEvent)
            {
                newHeroEvent(_heroId);
            }
        }
    }

    /// <summary>
    /// Returns null for ids never registered, such as heroes that were not activated at
    /// construction and not added through NewHeroActive.
    /// </summary>
    public HeroRedPoint GetHeroRedPoint(int _heroId)
    {
        if (HeroRedPointDict.ContainsKey(_heroId))
        {
            return HeroRedPointDict[_heroId];
        }
        else
            return null;
    }
}
