/*
 * Backs the team editor. It loads the BattleTeamBiz for the given dungeon and team type, copies
 * its hero ids into editingHeroList, and maps them onto three HeroOrder slots; the hero at
 * position 0 becomes captain. Activated heroes are sorted by fight power and grouped by actor
 * class, and SetCurHeroClass publishes one group as mCurShowHeroList. SelectedHero and
 * UnSelectedHero change the team and the slots together, then recompute combat power and captain
 * and raise their events. BlockOperation stops both until AcceptOperation or a reconnect.
 */
using System;
using System.Collections.Generic;

using static HeroModule;
using UniRx;

public class TeamEditBiz : CatBizBase
{
    public delegate void SubstitutionListChangeHandler();
    /// <summary>
    /// Invoked after every successful select or unselect.
    /// </summary>
    public SubstitutionListChangeHandler OnSubstitutionListChangeHandler;

    public ReactiveProperty<bool> mIsEditorTeam;
    public ReactiveProperty<EDungeonType> mDungeonType;

    // 三种英雄
    public Dictionary<int, List<BoHeroInfoStruct>> mHeroTypeToListDict;
    public ReactiveProperty<ActorClass> mCurShowHeroClass;
    public ReactiveProperty<List<BoHeroInfoStruct>> mCurShowHeroList;
    public ReactiveProperty<int> mMyCaptainId;
    public ReactiveProperty<int> mMyTeamCombatPower;

    /// <summary>
    /// Holds exactly three slots once the constructor finishes; several loops below index 0 to 2
    /// directly.
    /// </summary>
    public List<HeroOrder> mHeroOrderList;

    GuildCompetitionModel competitionModel;
    /// <summary>
    /// Holds the caller of the latest RequestCompetition until the query answers.
    /// </summary>
    System.Action<bool> guildCompetitionCallBack;


    public BattleTeamBiz mBattleTeamBiz;

    public event Action SelectHeroEvent;
    public event Action UnSelectHeroEvent;

    /// <summary>
    /// The order of steps matters here. The dictionary, the three slots and editingHeroList all
    /// have to exist before InitHeroList runs, and competitionModel is only set at the end.
    /// </summary>
    public TeamEditBiz(bool isEditorTeam, EDungeonType dungeonType , EDungeonTeamType dungeonTeamType , TeamEditType winType, int _requirePower = 0)
    {
        mIsEditorTeam = new ReactiveProperty<bool>();
        mDungeonType = new ReactiveProperty<EDungeonType>();

        mHeroTypeToListDict = new Dictionary<int, List<BoHeroInfoStruct>>()
        {
            { (int)ActorClass.none,new List<BoHeroInfoStruct>()},
            { (int)ActorClass.melee,new List<BoHeroInfoStruct>()},
            { (int)ActorClass.range,new List<BoHeroInfoStruct>()},
            { (int)ActorClass.assist,new List<BoHeroInfoStruct>()}
        };

        mCurShowHeroClass = new ReactiveProperty<ActorClass>();
        mCurShowHeroList = new ReactiveProperty<List<BoHeroInfoStruct>>();

        mMyCaptainId = new ReactiveProperty<int>();
        mMyTeamCombatPower = new ReactiveProperty<int>();

        mHeroOrderList = new List<HeroOrder>();

        this.mAcceptOperation = true;
        this.mRequirePower = _requirePower;

        mIsEditorTeam.Value = isEditorTeam;
        mDungeonType.Value = dungeonType;
        this.mBattleTeamBiz = BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(dungeonType, dungeonTeamType));

        // In UGC mode, an empty team is first filled with the LevelChallenge team of the same team
        // type.
        if(dungeonType == EDungeonType.UGCMode && this.mBattleTeamBiz.HeroList.Count == 0) {
            this.mBattleTeamBiz.HeroList.AddRange(BattleTeamMgr.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, dungeonTeamType)).HeroList);
        }

        // A copy of the team's ids in team order. Its order decides which slot each hero fills in
        // InitHeroList, and OnAfterReconnected uses it to restore heroes.
        editingHeroList = new List<int>(mBattleTeamBiz.HeroList);
        // Runs after the UGC copy above, so it sees the filled team.
        mBattleTeamBiz.StoreOriginTeamInfo();
        // InitHeroList may then replace this with the hero at position 0 of editingHeroList.
        mMyCaptainId.Value = GeneralDefine.HeroIdInvaild;
        mMyTeamCombatPower.Value = 0;

         this.mWinType = winType;

        // Replaces the list created above with three empty slots.
        mHeroOrderList = new List<HeroOrder>()
        {
          new HeroOrder(),
          new HeroOrder(),
          new HeroOrder()
        };

        // Publishes the none list object before InitHeroList fills it; InitHeroList adds to that
        // same object, so the shown list ends up holding every activated hero.
        SetCurHeroClass(ActorClass.none);
        InitHeroList();

        competitionModel = PersistentMgr.Instance.GetInterface<GuildCompetitionModel>();
 
    }

   
    /// <summary>
    /// Sets the list first and the class second, so subscribers to mCurShowHeroClass already find
    /// the matching list.
    /// </summary>
    public void SetCurHeroClass(ActorClass actorClass)
    {
        OnShowActorClassChange(actorClass);
        mCurShowHeroClass.Value = actorClass;
    }


    List<int> editingHeroList;

    /// <summary>
    /// When false, SelectedHero and UnSelectedHero return false without changing anything.
    /// </summary>
    bool mAcceptOperation = true;

    /// <summary>
    /// Kept from the constructor; the editor window reads it.
    /// </summary>
    public TeamEditType mWinType { get; private set; }

    /// <summary>
    /// Where going back from the team editor leads (set by an entry that must reopen its own
    /// screen); the window runs it once and clears it.
    /// </summary>
    public Action OnBackAction;

    int mRequirePower = 0;

    public int RequirePower { get { return mRequirePower; } }


    bool isInquring = false;
   

    /// <summary>
    /// Looked up again from PersistentMgr on every access.
    /// </summary>
    public BossChallengeModel bossInvadeModel { get { return PersistentMgr.Instance.GetInterface<BossChallengeModel>(); } }



    /// <summary>
    /// Returns false without changes when operations are blocked or the team refuses the removal.
    /// Otherwise it drops the id from editingHeroList and empties the slot that holds it. It then
    /// notifies the substitution handler, picks a new captain only if the removed hero was captain,
    /// and raises UnSelectHeroEvent.
    /// </summary>
    public bool UnSelectedHero(int heroId)
    {
        if (mAcceptOperation == false)
        {
            return false;
        }
        if (mBattleTeamBiz.RemoveHero(heroId) == false)
        {
            return false;
        }
        editingHeroList.Remove(heroId);

        // Empty slots are skipped before mHeroInfo is compared, so a stale mHeroInfo in an empty
        // slot never matches.
        for (int i = 0; i < 3; i++)
        {
            var item = mHeroOrderList[i];
            if (item.mInHeroId.Value == -1)
            {
                continue;
            }
            if (item.mHeroInfo.id != heroId)
            {
                continue;
            }
            item.mInHeroId.Value = -1;
            CalcTeamCombatPower();
        }

        if (OnSubstitutionListChangeHandler != null)
        {
            OnSubstitutionListChangeHandler();
        }
        // CalcCaptain picks the first filled slot; when all slots are empty it changes nothing.
        if (heroId == mMyCaptainId.Value)
        {
            CalcCaptain();
        }

        if (UnSelectHeroEvent != null)
        {
            UnSelectHeroEvent();
        }

        return true;
    }
    /// <summary>
    /// Returns false without changes when operations are blocked or the team refuses the addition.
    /// Otherwise it records the id and places the hero in the first empty slot; finding the same id
    /// already in a slot ends the method with false.
    /// </summary>
    public bool SelectedHero(BoHeroInfoStruct heroInfo)
    {
        if (mAcceptOperation == false)
        {
            return false;
        }
        if (mBattleTeamBiz.AddHero(heroInfo.id) == false)
        {
            return false;
        }
        int heroId = heroInfo.id;
        editingHeroList.Add(heroId);
        // For example, with slots [5, -1, -1], selecting 7 fills slot 1. When all three slots are
        // full, the loop ends without placing the hero, and the events below still fire.
        for (int i = 0; i < 3; i++)
        {
            var item = mHeroOrderList[i];
            if (item.mInHeroId.Value == heroId)
            {
                return false;
            }
            if (item.mInHeroId.Value != -1)
            {
                continue;
            }
            mHeroOrderList[i].mHeroInfo = heroInfo;
            mHeroOrderList[i].mInHeroId.Value = heroInfo.id;
            // Fills an unset captain, but CalcCaptain right after sets the captain to the first
            // filled slot anyway. For example, with slots [-1, 7, -1], selecting 9 fills slot 0,
            // and 9 becomes captain.
            if (mMyCaptainId.Value == -1)
            {
                mMyCaptainId.Value = heroInfo.id;
            }
            CalcTeamCombatPower();
            CalcCaptain();
            break;
        }

        if (SelectHeroEvent != null)
        {
            SelectHeroEvent();
        }
       

        if (OnSubstitutionListChangeHandler != null)
        {
            OnSubstitutionListChangeHandler();
        }
        return true;
    }


    public void AcceptOperation()
    {
        mAcceptOperation = true;
    }
    public void BlockOperation()
    {
        mAcceptOperation = false;
    }

    /// <summary>
    /// Outside BossInvade this returns false with a ratio of 1. Inside BossInvade, the first lucky
    /// hero with a matching id supplies the ratio, and the method returns true.
    /// </summary>
    public bool TryGetBossInvadeDamageRatio(int _heroId, out float _ratio)
    {
        var result = false;
        _ratio = 1;
        if (mDungeonType.Value != EDungeonType.BossInvade)
        {
            result = false;
        }
        else
        {
            var luckHeroList = bossInvadeModel.GetAllLuckyHero();
            for (var i = 0; i < luckHeroList.Count; ++i)
            {
                var luckyHero = luckHeroList[i];

                if (luckyHero.id == _heroId)
                {
                    _ratio = luckHeroList[i].ratio;
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Works the same way as the BossInvade version, but for WorldBoss, taking the ratio from
    /// _atk_fix of the matching lucky hero.
    /// </summary>
    public bool TryGetWorldBossDamageRatio(int _heroId, out float _ratio)
    {
        var result = false;
        _ratio = 1;
        if (mDungeonType.Value != EDungeonType.WorldBoss)
        {
            result = false;
        }
        else
        {
            var worldBossModel = PersistentMgr.Instance.GetInterface<WorldBossModel>();
            for (var i = 0; i < worldBossModel.luckyHero.Count; ++i)
            {
                if (worldBossModel.luckyHero[i]._hero_id == _heroId)
                {
                    _ratio = worldBossModel.luckyHero[i]._atk_fix;
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Re-enables operations, then re-adds every edited hero that the team no longer holds. Heroes
    /// in the team but not in editingHeroList are left untouched.
    /// </summary>
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
        AcceptOperation();
        for(var i = 0; i < editingHeroList.Count; ++i)
        {
            if (mBattleTeamBiz.HeroList.Contains(editingHeroList[i]) == false)
            {
                mBattleTeamBiz.AddHero(editingHeroList[i]);
            }
        }
    }

    /// <summary>
    /// Collects the activated heroes from GeneralDefine.HeroList and sorts them by fight power. It
    /// then adds each one to the none list and to its class list, and places it in the slot given
    /// by its position in editingHeroList. Combat power is computed last, once the slots are
    /// filled.
    /// </summary>
    void InitHeroList()
    {
        int id = 0;
        BoHeroInfoStruct heroData = new BoHeroInfoStruct();

        List<int> heroList = new List<int>();
        for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
        {
            id = GeneralDefine.HeroList[i];
            if (BizHero.IsHeroActived(id) == false)
            {
                continue;
            }
            heroList.Add(id);
        }
        
        SortHeroList(ref heroList);

        for (int i = 0; i < heroList.Count; i++)
        {
            id = heroList[i];
            heroData = BizHero.GetBoHeroData(id);
            mHeroTypeToListDict[(int)ActorClass.none].Add(heroData);
            RefActor refActor = RefActor.GetRefData(heroData.id);
            List<BoHeroInfoStruct> typeList;
            // A class missing from the dictionary is logged; that hero stays in the none list but
            // appears in no class list.
            if (mHeroTypeToListDict.TryGetValue(refActor.Class, out typeList))
            {
                mHeroTypeToListDict[refActor.Class].Add(heroData);
            }
            else
            {
                CatDebugger.LogError("未知英雄类型 {0}" + refActor.Class.ToString());
            }
           
            // The hero's position in the team decides its slot, and position 0 also makes it
            // captain. For example, a team [12, 4] puts 12 in slot 0 as captain and 4 in slot 1.
            var index = editingHeroList.IndexOf(refActor.Id);
            if (index != -1)
            {
                if (index == 0)
                {
                    mMyCaptainId.Value = refActor.Id;
                }
                mHeroOrderList[index].mInHeroId.Value = refActor.Id;
                mHeroOrderList[index].mHeroInfo = heroData;
            }
        }
        CalcTeamCombatPower();
       
    }

    void OnShowActorClassChange(ActorClass actorClass)
    {
        List<BoHeroInfoStruct> typeList;
        if (mHeroTypeToListDict.TryGetValue((int)actorClass, out typeList))
        {
            mCurShowHeroList.Value = typeList;
        }
        else
        {
            CatDebugger.LogError("未知类型 " + actorClass.ToString());
        }
    }

    /// <summary>
    /// Sums the fight power of every filled slot and every nonzero substitution id. For example,
    /// slots of 1200 and 900, one empty slot, and substitutions [0, a hero of 700] give 2800.
    /// </summary>
    public void CalcTeamCombatPower()
    {
        int result = 0;
        for (int i = 0; i < mHeroOrderList.Count; ++i)
        {
            int id = mHeroOrderList[i].mInHeroId.Value;
            if (id == -1)
            {
                continue;
            }
            result += BizHero.GetFightPower(id);
        }

        for (int i = 0; i < mBattleTeamBiz.SubstitutionList.Count; ++i)
        {
            if (mBattleTeamBiz.SubstitutionList[i] != 0)
            {
                result += BizHero.GetFightPower(mBattleTeamBiz.SubstitutionList[i]);
            }
        }

        mMyTeamCombatPower.Value = result;
    }

    /// <summary>
    /// Takes the first filled slot in order 0 to 2, then appoints that hero in the team and
    /// publishes its id.
    /// </summary>
    void CalcCaptain()
    {
        int captainId = -1;
        for (int i = 0; i < 3; i++)
        {
            var order = mHeroOrderList[i];
            if (order.mInHeroId.Value == -1)
            {
                continue;
            }
            captainId = order.mInHeroId.Value;
            break;
        }
        if (captainId != -1)
        {
            mBattleTeamBiz.AppointCaptain(captainId);
            mMyCaptainId.Value = captainId;
        }
    }

    /// <summary>
    /// Sorts by fight power, highest first, fetching hero data on every comparison. List.Sort is
    /// not stable, so heroes with equal power may come out in any order.
    /// </summary>
    void SortHeroList(ref List<int> _heroList)
    {
        _heroList.Sort(delegate(int id1, int id2) {

            BoHeroInfoStruct hero1 = BizHero.GetBoHeroData(id1);
            BoHeroInfoStruct hero2 = BizHero.GetBoHeroData(id2);
            if (hero1.fightPower < hero2.fightPower)
            {
                return 1;
            }
            else if (hero1.fightPower > hero2.fightPower)
            {
                return -1;
            }
            return 0;
        });
    }

    /// <summary>
    /// Both getters read competitionModel, which the constructor sets.
    /// </summary>
    public GuildStageType GetStageType()
    {
        return competitionModel.StageType;
    }

    public int GetCurbattleRround()
    {
        return competitionModel.CurbattleRround;
    }

    /// <summary>
    /// Only one callback is stored, so a second call before the reply replaces the first.
    /// </summary>
    public void RequestCompetition(System.Action<bool> _callBack)
    {
        guildCompetitionCallBack = _callBack;

        competitionModel.QueryGuildFightInfo(RequestQueryGuildFightInfoCallback);

    }

    /// <summary>
    /// Passes the query result on to the stored callback, which is not cleared afterwards.
    /// </summary>
    void RequestQueryGuildFightInfoCallback(bool _ok)
    {
        if (guildCompetitionCallBack != null)
        {
            guildCompetitionCallBack(_ok);
        }
    }

   
}
