/*
 * Backs the boss selection view. The constructor takes the boss id list and the player's combat
 * power once and preselects a boss. The current selection itself is stored in the shared model.
 * Index lookups, challenge checks and activity times are served from the cached list or the model.
 */
using System.Collections.Generic;
using System;

// 挑战Boss的视图级业务逻辑集
public class BossChallengeSelectBiz : CatBizBase
{
    private List<int> bossChallenges;
    public event Action selectedBossChangeEvent;

    public BossChallengeSelectBiz()
    {
        bossChallenges = model.GetAllBoss();
        power = Singleton<CharacterMgr>.Instance.CombatPower.Value;

        // Does not stop at the first match, so the last active boss in list order becomes the
        // selection. With no active boss, the model's previous selection is kept.
        for (int i = 0; i < bossChallenges.Count; ++i)
        {
            BossChallenge bc;
            if (model.TryGetBossChallenge(bossChallenges[i], out bc))
                if (bc.active)
                    model.selectedBossId = bc.id;
        }
        
        // 促使ModelSourece加载两个表
        RefVip refTest = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);

    }

    private BossChallengeModel model
    {
        get { return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>(); }
    }

    public int bossCount { get { return bossChallenges.Count; } }

    public int power { get; private set; }

    public bool duringActivity { get { return model.IsDuringActivity(); } }

    public int selectedBoss
    {
        get { return model.selectedBossId; }
        // Raises selectedBossChangeEvent on every assignment, even when the value is unchanged.
        set 
        {
            model.selectedBossId = value;
            if(selectedBossChangeEvent != null)
                selectedBossChangeEvent();
        }
    }

    public List<BossChallengeActivityTime> GetActivityTimeSet()
    {
        return model.GetActivityTimeSet();
    }

    // 根据boss序号查找boss
    public int GetBossIdByIndex(int _index)
    {
        int _bossId = 0;
        // Out-of-range indexes are logged and return 0 instead of throwing.
        if (_index < 0 || _index >= bossChallenges.Count)
        {
            CatDebugger.Log("错误的序号！");
            return _bossId;
        }
        _bossId = bossChallenges[_index];
        return _bossId;
    }

    // 获取bossChallenge
    public bool TryGetBossChallenge(int _id, out BossChallenge _bossChallenge)
    {
        return model.TryGetBossChallenge(_id, out _bossChallenge);
    }

    // 检查是否能挑战boss
    public bool TestChallengeBoss(out int _error)
    {
        // Error 1 covers both a selected boss the model does not know and one that is not active.
        _error = 0;
        bool isBossActive = false;
        BossChallenge boss = new BossChallenge();
        if (TryGetBossChallenge(selectedBoss, out boss))
        {
            isBossActive = boss.active;
        }
        if (!isBossActive)
        {
            _error = 1;
            return false;
        }
        return true;
    }
    //----------------- BizBase回调区 ------------
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }
}
