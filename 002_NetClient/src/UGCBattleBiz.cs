/*
 * Mirrors live battle state from the battle manager, the monster card manager and the global skill
 * manager singleton into reactive fields that other code can observe. The constructor seeds
 * per-hero revive entries and per-skill energy entries, then subscribes to each source. Each
 * handler copies the new value, or applies the same index-based insert or removal, into the
 * matching field. Every subscription is kept in one list so that OnDispose can release them
 * together. The skill id, battle-over and return-home queries read straight from the injected map
 * data and battle manager on each call.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class UGCBattleBiz : CatBizBase {
    public ReactiveProperty<int> mGlobalSkillEnergy = new ReactiveProperty<int>();

    public ReactiveProperty<bool> mGlobalSkill0CanCast = new ReactiveProperty<bool>();

    public ReactiveProperty<bool> mGlobalSkill1CanCast = new ReactiveProperty<bool>();

    public ReactiveProperty<float> mFightCountDownTime = new ReactiveProperty<float>();

    public ReactiveProperty<float> mSendCardCountDownTime = new ReactiveProperty<float>();

    public ReactiveProperty<float> mAttackHeadsquartesHpPerMaxHp = new ReactiveProperty<float>();

    public ReactiveCollection<NewUGCMonsterCard> mAtkMonsterCardList = new ReactiveCollection<NewUGCMonsterCard>();

    public ReactiveCollection<NewUGCMonsterCard> mDefMonsterCardList = new ReactiveCollection<NewUGCMonsterCard>();

    /// <summary>
    /// Keyed by hero reference-data id. The constructor seeds each entry with 0, and replace events
    /// from the battle manager's revive-time dictionary overwrite it.
    /// </summary>
    public ReactiveDictionary<int, float> mActorReviceCDTime = new ReactiveDictionary<int, float>();

    /// <summary>
    /// Seeded with false per hero in the constructor, then overwritten by replace events from the
    /// battle manager's revive-state dictionary.
    /// </summary>
    public ReactiveDictionary<int, bool> mActorIsRevive = new ReactiveDictionary<int, bool>();

    /// <summary>
    /// Keyed by the global skill ids in use for attack, each starting at 0.
    /// </summary>
    public ReactiveDictionary<int, int> mGlobalSkillEnergyValue = new ReactiveDictionary<int, int>();

    private NewUGCBattleManager mNewUGCBattleMgr;

    private NewUGCMonsterCardManager mNewUGCMonsterCardMgr;

    private IUGCMapInterface mUGCMapData;

    /// <summary>
    /// Holds every subscription made in the constructor; the handlers keep firing until OnDispose
    /// releases them.
    /// </summary>
    protected List<IDisposable> subscribe = new List<IDisposable>();

    public UGCBattleBiz(NewUGCBattleManager ugcBattleMgr, NewUGCMonsterCardManager ugcMonsCardMgr, IUGCMapInterface ugcMapData) {
        this.mNewUGCBattleMgr = ugcBattleMgr;
        this.mNewUGCMonsterCardMgr = ugcMonsCardMgr;
        this.mUGCMapData = ugcMapData;
        // Only heroes whose instance id resolves to an actor in this battle get revive entries.
        // Add throws if two such heroes share a reference-data id.
        foreach (TeamMateInfo current in Singleton<PlayerMgr>.Instance.PlayerInfo.AllHeroList) {
            ActorInfo actor = this.mNewUGCBattleMgr.GetActor(current.InstID);
            if (actor != null) {
                this.mActorIsRevive.Add(current.Refdata.Id, false);
                this.mActorReviceCDTime.Add(current.Refdata.Id, 0f);
            }
        }
        this.mGlobalSkillEnergyValue.Clear();
        List<int> atkInUsedSkillRefDataIdList = ugcMapData.GetAtkInUsedSkillRefDataIdList();
        // Under unit tests the skill ids come from the global skill manager instead. The list
        // returned by the map data is emptied and refilled in place before the loop reads it.
        if (CatGame.IsUnitTest()) {
            atkInUsedSkillRefDataIdList.Clear();
            atkInUsedSkillRefDataIdList.AddRange(Singleton<UGCGlobalSkillMgr>.Instance.usingSkillIds);
        }
        // Each in-use skill id gets an energy entry starting at 0; a repeated id in the list would
        // make Add throw.
        for (int i = 0; i < atkInUsedSkillRefDataIdList.Count; i++) {
            this.mGlobalSkillEnergyValue.Add(atkInUsedSkillRefDataIdList[i], 0);
        }
        // A ReactiveProperty subscription receives the current value at once, so the mirrored
        // flags and timers start in sync. The manager's skill 1 feeds field 0 and its skill 2
        // feeds field 1.
        this.subscribe.Add(Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_1_CanCast.
                                                           Subscribe(delegate(bool x) {
                                                                         this.OnGlobalSkill0CanCastChange(x);
                                                                     }));
        this.subscribe.Add(Singleton<UGCGlobalSkillMgr>.Instance.isGlobalSkill_2_CanCast.
                                                           Subscribe(delegate(bool x) {
                                                                         this.OnGlobalSkill1CanCastChange(x);
                                                                     }));
        this.subscribe.Add(this.mNewUGCBattleMgr.fightCountDownTime.
                                                 Subscribe(delegate(float x) {
                                                               this.OnFightCountDownTimeChange(x);
                                                           }));
        this.subscribe.Add(this.mNewUGCBattleMgr.MonsterCardManager.countDownTime.
                                                 Subscribe(delegate(float x) {
                                                               this.OnSendCardCountDownTimeChange(x);
                                                           }));
        // Only replace events are observed, so these handlers change only keys the source already
        // had; keys added to or removed from the source are not mirrored.
        this.subscribe.Add(this.mNewUGCBattleMgr.actorIdToIsRevive.ObserveReplace().
                                                 Subscribe(delegate(DictionaryReplaceEvent<int, bool> x) {
                                                               this.OnActorReviveStateChange(x);
                                                           }));
        this.subscribe.Add(this.mNewUGCBattleMgr.actorIdToReviviTime.ObserveReplace().
                                                 Subscribe(delegate(DictionaryReplaceEvent<int, float> x) {
                                                               this.OnActorReviveCDChange(x);
                                                           }));
        // Card lists are mirrored by index: each add inserts at the source's index and each
        // removal deletes at it. The local list stays aligned only if it starts with the same
        // contents as the source.
        this.subscribe.Add(this.mNewUGCMonsterCardMgr.atkActivedMonstercardList.ObserveAdd().
                                                      Subscribe(new Action<CollectionAddEvent<NewUGCMonsterCard>>
                                                                    (this.OnAtkMonsterAdd)));
        this.subscribe.Add(this.mNewUGCMonsterCardMgr.atkActivedMonstercardList.ObserveRemove().
                                                      Subscribe(new Action<CollectionRemoveEvent<NewUGCMonsterCard>>
                                                                    (this.OnAtkMonsterRemove)));
        this.subscribe.Add(this.mNewUGCMonsterCardMgr.defActivedMonstercardList.ObserveAdd().
                                                      Subscribe(new Action<CollectionAddEvent<NewUGCMonsterCard>>
                                                                    (this.OnDefMonsterAdd)));
        this.subscribe.Add(this.mNewUGCMonsterCardMgr.defActivedMonstercardList.ObserveRemove().
                                                      Subscribe(new Action<CollectionRemoveEvent<NewUGCMonsterCard>>
                                                                    (this.OnDefMonsterRemove)));
        this.subscribe.Add(this.mNewUGCBattleMgr.attackHeadsquartsHpPerMaxHp.
                                                 Subscribe(new Action<float>(this.OnAttackHeadsquartsHqChanged)));
    }

    private void OnActorAddForIsRevive(DictionaryAddEvent<int, bool> x) {
        this.mActorIsRevive[x.Key] = x.Value;
    }

    private void OnActorReviveStateChange(DictionaryReplaceEvent<int, bool> x) {
        this.mActorIsRevive[x.Key] = x.NewValue;
    }

    private void OnActorReviveCDChange(DictionaryReplaceEvent<int, float> x) {
        this.mActorReviceCDTime[x.Key] = x.NewValue;
    }

    /// <summary>
    /// Runs the base cleanup, disposes the subscriptions newest first, then clears the list so a
    /// later call finds nothing to dispose.
    /// </summary>
    protected override void OnDispose() {
        base.OnDispose();
        for (int i = this.subscribe.Count - 1; i >= 0; i--) {
            this.subscribe[i].Dispose();
        }
        this.subscribe.Clear();
    }

    /// <summary>
    /// Returns the live mirrored collection, not a copy, so callers can subscribe to its changes.
    /// </summary>
    public ReactiveCollection<NewUGCMonsterCard> GetAtkMonsterCardList() {
        return this.mAtkMonsterCardList;
    }

    public ReactiveCollection<NewUGCMonsterCard> GetDefMonsterCardList() {
        return this.mDefMonsterCardList;
    }

    private void OnAttackHeadsquartsHqChanged(float _hp_per_maxHp) {
        this.mAttackHeadsquartesHpPerMaxHp.Value = _hp_per_maxHp;
    }

    private void OnGlobalSkill0CanCastChange(bool canCast) {
        this.mGlobalSkill0CanCast.Value = canCast;
    }

    private void OnGlobalSkill1CanCastChange(bool canCast) {
        this.mGlobalSkill1CanCast.Value = canCast;
    }

    private void OnFightCountDownTimeChange(float time) {
        this.mFightCountDownTime.Value = time;
    }

    private void OnSendCardCountDownTimeChange(float time) {
        this.mSendCardCountDownTime.Value = time;
    }

    private void OnAtkMonsterAdd(CollectionAddEvent<NewUGCMonsterCard> val) {
        this.mAtkMonsterCardList.Insert(val.Index, val.Value);
    }

    private void OnAtkMonsterRemove(CollectionRemoveEvent<NewUGCMonsterCard> val) {
        this.mAtkMonsterCardList.RemoveAt(val.Index);
    }

    private void OnDefMonsterAdd(CollectionAddEvent<NewUGCMonsterCard> val) {
        this.mDefMonsterCardList.Insert(val.Index, val.Value);
    }

    private void OnDefMonsterRemove(CollectionRemoveEvent<NewUGCMonsterCard> val) {
        this.mDefMonsterCardList.RemoveAt(val.Index);
    }

    /// <summary>
    /// Asks the map data on every call; the energy dictionary's keys came from this same call at
    /// construction.
    /// </summary>
    public List<int> GetInUsedGlobalSkillRefDataIdList() {
        return this.mUGCMapData.GetAtkInUsedSkillRefDataIdList();
    }

    /// <summary>
    /// True only while the manager's phase is Over; any other phase gives false.
    /// </summary>
    public bool IsUGCBattleOver() {
        return this.mNewUGCBattleMgr.battlePhase == NewUGCBattleManager.BattlePhase.Over;
    }

    /// <summary>
    /// Both return-home values are read from the battle manager's config on each call, with no
    /// caching.
    /// </summary>
    public float GetReturnHomeTime() {
        return this.mNewUGCBattleMgr.UgcConfigs.returnHomeTime;
    }

    public float GetReturnHomeCD() {
        return this.mNewUGCBattleMgr.UgcConfigs.returnHomeCD;
    }
}
