/*
 * Backs the boss challenge hall screen: it keeps the chosen boss and level range, a cached room
 * list and one stored caller callback per request kind. Each public Request method stores the
 * caller's callback and then sends a request through the model. The model answers through a
 * private handler, which refreshes the cache where needed and forwards the result once. Fast join
 * chains a room query into up to three join attempts, and all of them share fastJoinTryTimes as
 * the next room index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossChallengeHallBiz : CatBizBase
{
    /// <summary>
    /// Each stored callback is forwarded at most once and then cleared. Starting a second request
    /// of the same kind before the first reply arrives replaces it, so only the latest caller hears
    /// back.
    /// </summary>
    System.Action<bool> queryRoomsCallBack;
    System.Action<bool> createRoomCallBack;
    System.Action<bool> joinRoomCallBack;
    System.Action<bool> fastJoinRoomCallBack;

    /// <summary>
    /// Local cache of the model's rooms, refreshed only on successful queries and during fast join;
    /// roomCount and GetRoomByIndex read this cache rather than the model.
    /// </summary>
    List<BossChallengeRoom> rooms = new List<BossChallengeRoom>();
    public List<int> ranges = new List<int>();

    private readonly int fastJoinTryMaxTimes = 3;
    /// <summary>
    /// Index of the next cached room to try in a fast join, which also equals the number of join
    /// attempts already sent.
    /// </summary>
    private int fastJoinTryTimes;
    /// <summary>
    /// Seeds the selection from the model, so a new instance resumes the last chosen boss and level
    /// range.
    /// </summary>
    public BossChallengeHallBiz()
    {
        rooms = model.GetAllRoom();
        bossId = model.selectedBossId;
        levelRange = model.selectedBossLevelRange;
        ranges = RefBossRaidLevelRanges.GetAllKeys();
    }

    BossChallengeModel model
    {
        get
        {
            return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        }
    }

    /// <summary>
    /// 多人挑战房间数
    /// </summary>
    public int roomCount
    {
        get
        {
            return rooms == null ? 0 : rooms.Count;
        }
    }

    /// <summary>
    /// Boss 挑战Id
    /// </summary>
    int bossIdValue;
    public int bossId
    {
        get
        {
            return bossIdValue;
        }
        set
        {
            bossIdValue = value;
        }
    }

    /// <summary>
    /// 等级段
    /// </summary>
    int levelRangeValue;
    public int levelRange
    {
        get
        {
            return levelRangeValue;
        }
        set
        {
            levelRangeValue = value;
        }
    }

    /// <summary>
    /// 获取所有可挑战的Boss队列
    /// </summary>
    /// <returns></returns>
    public List<int> GetAllBoss()
    {
        List<int> list = new List<int>();
        // Ids without challenge data in the model are dropped along with inactive ones, so the
        // result can be shorter than the model's list.
        List<int> allBoss = model.GetAllBoss();
        for (int i = 0; i < allBoss.Count; i++)
        {
            int id = allBoss[i];
            BossChallenge boss = new BossChallenge();
            if (model.TryGetBossChallenge(id, out boss))
            {
                if (boss.active == true)
                {
                    list.Add(id);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 获取房间信息
    /// </summary>
    /// <param name="_index"></param>
    /// <returns></returns>
    public BossChallengeRoom GetRoomByIndex(int _index)
    {
        // Out-of-range indexes are logged and return null, so callers must handle null.
        if (_index < 0 || _index >= rooms.Count)
        {
            CatDebugger.Log("错误的序号！");
            return null;
        }
        return rooms[_index];
    }

    /// <summary>
    /// 指定难度是否等级已满足条件
    /// </summary>
    /// <param name="_range"></param>
    /// <returns></returns>
    public bool IsRangleLock(int _range)
    {
        bool isLock = false;
        RefBossRaidLevelRanges data = RefBossRaidLevelRanges.GetRefdata(_range);

        BossChallenge boss = new BossChallenge();
        // Example: boss level 20 against a range minLevel of 25 gives locked; level 25 or more
        // gives unlocked. A bossId with no challenge data also counts as locked.
        if (model.TryGetBossChallenge(bossId, out boss))  //这个地方应该永远都能得到数据
        {
            isLock = boss.level >= data.minLevel ? false : true;
        }
        else
        {
            isLock = true;
        }
        return isLock;
    }

    /// <summary>
    /// 请求查询多人挑战房间信息
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestQueryRooms(System.Action<bool> _callBack)
    {
        queryRoomsCallBack = _callBack;
        model.RequestQueryBossChallengeRooms(bossId,levelRange, QueryRoomsCallBack);
    }

    /// <summary>
    /// 创建房间前先检查一下
    /// </summary>
    /// <param name="_error"></param>
    /// <returns></returns>
    public bool TestCreateRoom(out int _error)
    {
        // Only the remaining challenge count is checked: error 1 means none are left, and error 0
        // with true means a room can be created.
        if(model.bossChallengeRemindTimes <= 0)
        {
            _error = 1;
            return false;
        }
        _error = 0;
        return true;
    }

    /// <summary>
    /// 请求创建多人挑战房间
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestCreateRoom(System.Action<bool> _callBack)
    {
        createRoomCallBack = _callBack;

        BossChallenge boss;
        if (model.TryGetBossChallenge(bossId, out boss))    //这个地方应该永远都能得到数据
        {
            // This local shadows the levelRange property, so the computed range goes only into
            // this request. The scan starts at index 2 of ranges and a later match overwrites an
            // earlier one. Example: with ranges {10,20,30,40} and a level inside both 30's and
            // 40's bands, 40 is sent; with no match, 2 is sent.
            int levelRange = 2;
            for (int i = 2; i < ranges.Count; i++)
            {
                RefBossRaidLevelRanges data = RefBossRaidLevelRanges.GetRefdata(ranges[i]);
                if (boss.level >= data.minLevel && boss.level <= data.maxLevel)
                {
                    levelRange = ranges[i];
                }
            }

            model.RequestCreateRoom(bossId, levelRange, boss.level, CreateRoomCallBack);
        }

    }

    /// <summary>
    /// 请求加入多人挑战房间（指定房主Id）
    /// </summary>
    /// <param name="_playerId">房主玩家Id</param>
    /// <param name="_callBack"></param>
    public void RequestJoinRoom(int _playerId, System.Action<bool> _callBack)
    {
        joinRoomCallBack = _callBack;
        model.RequestJoinRoom(_playerId, JoinRoomCallBack);
    }

    /// <summary>
    /// 请求快速你加入多人挑战房间
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestFastJoinRoom(System.Action<bool> _callBack)
    {
        // Resetting here makes every fast join start from the first cached room.
        fastJoinTryTimes = 0;
        fastJoinRoomCallBack = _callBack;
        //程序特别为快速加入设计的回调函数，快速加入只是后续流程加入了一个判断和反馈
        model.RequestQueryBossChallengeRooms(bossId, levelRange, FastJoinQueryRoomsCallBack);
    }

    /// <summary>
    /// 查询多人挑战房间信息回调
    /// </summary>
    /// <param name="_ok"></param>
    void QueryRoomsCallBack(bool _ok)
    {
        if (_ok)
        {
            // A failed query keeps the previous cache.
            rooms = model.GetAllRoom();
        }

        if (queryRoomsCallBack != null)
        {
            queryRoomsCallBack(_ok);
            queryRoomsCallBack = null; //确保回调只调用一次
        }
    }

    /// <summary>
    /// 创建房间回调
    /// </summary>
    /// <param name="_ok"></param>
    void CreateRoomCallBack(bool _ok)
    {
        if (_ok)
        {
        }

        if (createRoomCallBack != null)
        {
            createRoomCallBack(_ok);
            createRoomCallBack = null; //确保回调只调用一次
        }
    }

    /// <summary>
    /// 加入房间回调
    /// </summary>
    /// <param name="_ok"></param>
    void JoinRoomCallBack(bool _ok)
    {
        if (_ok)
        {
        }

        if (joinRoomCallBack != null)
        {
            joinRoomCallBack(_ok);
            joinRoomCallBack = null; //确保回调只调用一次
        }
    }

    void FastJoinQueryRoomsCallBack(bool _ok)
    {
        if (_ok)
        {
            rooms = model.GetAllRoom();
            if (roomCount > 0)
            {
                // The counter was just reset, so this joins the creator of room 0; incrementing
                // afterwards points a later retry at room 1.
                model.RequestJoinRoom(rooms[fastJoinTryTimes].createrId, FastJoinRoomCallBack);
                fastJoinTryTimes++;
            }
            else
            {
                if (fastJoinRoomCallBack != null)
                {
                    fastJoinRoomCallBack(false);
                    fastJoinRoomCallBack = null; //确保回调只调用一次
                }
            }
        }
        else
        {
            if (fastJoinRoomCallBack != null)
            {
                fastJoinRoomCallBack(false);
                fastJoinRoomCallBack = null; //确保回调只调用一次
            }
        }
    }

    /// <summary>
    /// 快速加入房间回调函数
    /// </summary>
    /// <param name="_ok"></param>
    void FastJoinRoomCallBack(bool _ok)
    {
        if (_ok)
        {
            if (fastJoinRoomCallBack != null)
            {
                fastJoinRoomCallBack(true);
                fastJoinRoomCallBack = null; //确保回调只调用一次
            }
        }
        else
        {
            // Example: with 5 rooms, the attempts use indexes 0, 1 and 2, and after the third
            // failure the counter is 3, so false is reported. With 2 rooms it stops after indexes
            // 0 and 1.
            if(fastJoinTryTimes < fastJoinTryMaxTimes && fastJoinTryTimes < roomCount)
            {
                // The model's room list is re-read before picking the next creator, so the retry
                // indexes the latest list.
                rooms = model.GetAllRoom();
                model.RequestJoinRoom(rooms[fastJoinTryTimes].createrId, FastJoinRoomCallBack);
                fastJoinTryTimes++;
            }
            else
            {
                if (fastJoinRoomCallBack != null)
                {
                    fastJoinRoomCallBack(false);
                    fastJoinRoomCallBack = null; //确保回调只调用一次
                }
            }
        }
    }

    protected override void OnAfterReconnected()
    {
        // Reconnecting resets the fast join attempt index.
        fastJoinTryTimes = 0;
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        // Once cleared, replies that arrive after disposal reach the handlers but are not
        // forwarded to any caller.
        createRoomCallBack = null;
        queryRoomsCallBack = null;
        fastJoinRoomCallBack = null;
        base.OnDispose();
    }
}
