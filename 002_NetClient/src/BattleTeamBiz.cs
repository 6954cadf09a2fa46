/*
 * Holds the roster of one dungeon team. The main heroes sit in heroList, whose first entry becomes
 * CaptainId, and the team also keeps a fixed-size substitution list in which 0 marks an empty
 * slot. AddHero and RemoveHero edit both lists. When the main list is full and the team allows
 * substitutes, AddHero places the hero in a substitution slot instead. After a change they call
 * BattleTeamMgr.BroadCastAddHeroMsg or BroadCastRemoveHeroMsg and the change delegates.
 * Substitution stat bonuses build up in the parallel attributeKey/attributeVale lists through
 * InitSubstitutionAttribute, and AddAttribute later applies them to an actor. StoreOriginTeamInfo
 * and RestoreTeamFromOrigin snapshot the roster and roll it back.
 */
using System;
using System.Collections.Generic;
using NetClient;

public class BattleTeamBiz
{
    private readonly BattleTeamMgr mgr;

    /// <summary>
    /// Unlock team levels for substitution slots 0, 1 and 2, read from general config when the
    /// object is built, with 0 as the default passed in. Config keys numbered 1 to 3 map to slot
    /// indexes 0 to 2.
    /// </summary>
    private int substitution0UnlockLevel = RefGeneral.GetIntValue("LevelToUnLockSubstitution1", 0);

    private int substitution1UnlockLevel = RefGeneral.GetIntValue("LevelToUnLockSubstitution2", 0);

    private int substitution2UnlockLevel = RefGeneral.GetIntValue("LevelToUnLockSubstitution3", 0);

    /// <summary>
    /// Challenge ids, not levels. SetMaxHeroCount checks the star data of these challenges, and
    /// AddHero shows their names in the locked-slot tip.
    /// </summary>
    private int unlockTeam1Location = RefGeneral.GetIntValue("LuckdrawUnLockStageCondition", 0);

    private int unlockTeam2Location = RefGeneral.GetIntValue("LuckdrawDiamondCondition", 0);

    /// <summary>
    /// Copy of heroList taken by StoreOriginTeamInfo and read back by RestoreTeamFromOrigin.
    /// </summary>
    private List<int> allHeroListShadow = new List<int>();

    private List<int> heroList = new List<int>();

    /// <summary>
    /// Its size is fixed by the constructor, and entries are only overwritten, with 0 meaning
    /// empty. A slot's index decides which bonus InitSubstitutionAttribute grants.
    /// </summary>
    private List<int> substitutionList;

    /// <summary>
    /// Snapshot of substitutionList. It starts empty, so Clear has nothing to zero here until
    /// StoreOriginTeamInfo has run.
    /// </summary>
    private List<int> oldsubstitutionList = new List<int>();

    private int dungeonTeamId;

    /// <summary>
    /// Kept parallel to attributeKey: value i is the bonus for key i. InitSubstitutionAttribute
    /// always appends to both lists in the same order.
    /// </summary>
    public List<float> attributeVale = new List<float>();

    public List<ActorPropertyType> attributeKey = new List<ActorPropertyType>();

    public BattleTeamBiz.HeroListChangeHandler OnHeroListChangeHandler;

    public BattleTeamBiz.HeroListChangeHandler OnSubstitutionListChangeHandler;

    /// <summary>
    /// Stays 3 unless SetMaxHeroCount lowers it for team 1.
    /// </summary>
    private int maxHeroCount = 3;

    /// <summary>
    /// -9999 is the "no captain" value; RemoveHero restores it when the last main hero leaves.
    /// </summary>
    private int captainId = -9999;

    /// <summary>
    /// Returns the live list, so changes made by callers change this team directly.
    /// </summary>
    public List<int> SubstitutionList {
        get {
            return substitutionList;
        }
    }

    public List<int> HeroList {
        get {
            return heroList;
        }
    }

    public int MaxHeroCount {
        get {
            return maxHeroCount;
        }
    }

    public int DungeonTeamId {
        get {
            return dungeonTeamId;
        }
    }

    public int CaptainId {
        get {
            return captainId;
        }
        private set {
            captainId = value;
        }
    }

    public BattleTeamBiz(BattleTeamMgr _mgr, int _dungeonTeamId) {
        mgr = _mgr;
        dungeonTeamId = _dungeonTeamId;

        // Team 16 gets seven substitution slots and every other team gets three. Only slots 0 to 2
        // earn a bonus in InitSubstitutionAttribute.
        if (dungeonTeamId == 16) {
            substitutionList = new List<int>{0, 0, 0, 0, 0, 0, 0};
        } else {
            substitutionList = new List<int>{0, 0, 0};
        }
    }

    public bool IsInSubstitutionList(int _heroID) {
        return SubstitutionList.Contains(_heroID);
    }

    /// <summary>
    /// Returns the configured unlock level for slots 0 to 2, and 0 for any other index.
    /// </summary>
    public int UnlockSubstitutionLevel(int _index) {
        switch (_index) {
            case 0:return substitution0UnlockLevel;
            case 1:return substitution1UnlockLevel;
            case 2:return substitution2UnlockLevel;
        }
        return 0;
    }

    /// <summary>
    /// For team 16, a slot is open when its index is below the number of world-boss thresholds the
    /// team level has reached. For example, a count of 2 opens slots 0 and 1. For other teams, the
    /// team level is compared with each slot's unlock level, and indexes outside 0 to 2 stay
    /// locked.
    /// </summary>
    public bool IsUnlockSubstitutionList(int _index) {
        if (dungeonTeamId == 16) {
            return _index < GetWorldBossSubstitutionMaxCount();
        }
        
        switch (_index) {
            case 0:return Singleton<CharacterMgr>.Instance.TeamLevel.Value >= substitution0UnlockLevel;
            case 1:return Singleton<CharacterMgr>.Instance.TeamLevel.Value >= substitution1UnlockLevel;
            case 2:return Singleton<CharacterMgr>.Instance.TeamLevel.Value >= substitution2UnlockLevel;
        }
        return false;
    }

    /// <summary>
    /// Only tries the first empty slot. If that slot is locked it returns false without looking at
    /// later slots. A duplicate id, or a list with no 0 entry, also gives false. The change
    /// delegate fires only on success.
    /// </summary>
    public bool AddSubstitution(int __actorId) {
        bool ret = false;
        if (SubstitutionList.Contains(0) &&!SubstitutionList.Contains(__actorId)) {
            int index = SubstitutionList.IndexOf(0);
            ret = IsUnlockSubstitutionList(index);
            if (ret) {
                SubstitutionList[index] = __actorId;
                if (OnSubstitutionListChangeHandler != null) {
                    OnSubstitutionListChangeHandler();
                }
            }
        }
        return ret;
    }

    public void CleanSubstitutionAttribute() {
        attributeKey.Clear();
        attributeVale.Clear();
    }

    /// <summary>
    /// Appends to the bonus lists without clearing them, so callers run CleanSubstitutionAttribute
    /// first or the bonuses pile up. Slot 0 adds the hero's Hp and SuperArmor times their
    /// multipliers, truncated to int. For example, Hp 1000 × 0.1 gives 100, and the same amounts
    /// are also recorded for MaxHp and MaxSuperArmor. Slot 1 scales the defences and slot 2 scales
    /// the attacks.
    /// </summary>
    public void InitSubstitutionAttribute(int _actorId, int _index) {
        if (_actorId == 0) {
            return;
        }
        int hpAdd = 0;
        int armorAdd = 0;
        switch (_index)
        {
            case 0:
                hpAdd = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.Hp) * Singleton<BattleTeamMgr>.Instance.Substitution1HpAdd);
                armorAdd = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.SuperArmor) * Singleton<BattleTeamMgr>.Instance.Substitution1SuperArmorAdd);
                attributeKey.Add(ActorPropertyType.Hp);
                attributeKey.Add(ActorPropertyType.SuperArmor);
                attributeVale.Add(hpAdd);
                attributeVale.Add(armorAdd);
                
                attributeKey.Add(ActorPropertyType.MaxHp);
                attributeKey.Add(ActorPropertyType.MaxSuperArmor);
                
                attributeVale.Add(hpAdd);
                attributeVale.Add(armorAdd);
                break;
            case 1:
                int phyAdd = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.PhysDef) * Singleton<BattleTeamMgr>.Instance.Substitution2PhyDefAdd);
                int magAdd = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.MagicDef) * Singleton<BattleTeamMgr>.Instance.Substitution2MagDefAdd);
                attributeKey.Add(ActorPropertyType.PhysDef);
                attributeKey.Add(ActorPropertyType.MagicDef);
                attributeVale.Add(phyAdd);
                attributeVale.Add(magAdd);
                break;
            case 2:
                phyAdd = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.PhysAtk) * Singleton<BattleTeamMgr>.Instance.Substitution3PhyAdd);
                magAdd = (int)(HeroModule.BizHero.GetProperty(_actorId, ActorPropertyType.MagicAtk) * Singleton<BattleTeamMgr>.Instance.Substitution3MagAdd);
                attributeKey.Add(ActorPropertyType.PhysAtk);
                attributeKey.Add(ActorPropertyType.MagicAtk);
                attributeVale.Add(phyAdd);
                attributeVale.Add(magAdd);
                break;
        }
    }

    /// <summary>
    /// Adds each recorded bonus to the actor's current value for that property and writes back the
    /// sum as both float and truncated int. For example, PhysAtk 500 plus 50 gives 550. Calling it
    /// twice on one actor adds the bonus twice.
    /// </summary>
    public void AddAttribute(ActorInfo _info) {
        for (int i = 0; i < attributeKey.Count; i++) {
            float val = _info.Properties.Get(attributeKey[i]).Value + attributeVale[i];
            _info.Properties.Set(attributeKey[i], val, (int)val, 0);
        }
    }

    /// <summary>
    /// Only teams 4, 8, 9 and 16 accept substitutes. AddHero falls back to a substitution slot only
    /// for these.
    /// </summary>
    public bool IsHaveSubstitution() {
        return dungeonTeamId == 8 || dungeonTeamId == 9 || dungeonTeamId == 4 || dungeonTeamId == 16;
    }

    /// <summary>
    /// Loads a saved layout by position. Indexes 0 to 2 go to heroList, skipping 0 and duplicates.
    /// Higher indexes go through AddSubstitution, which fills the first empty slot rather than the
    /// given index. It does not broadcast anything or set the captain.
    /// </summary>
    public void InitAddHero(int _actorId, int _index) {
        if (_index < 3) {
            if (!heroList.Contains(_actorId) && _actorId != 0) {
                heroList.Add(_actorId);
            }
        } else {
            AddSubstitution(_actorId);
        }
    }

    /// <summary>
    /// 初始化队长ID
    /// </summary>
    public void SetCaptainId() {
        // The first non-zero main hero becomes captain. If heroList is empty, CaptainId keeps its
        // previous value.
        for (int i = 0; i < heroList.Count; i++)
        {
            if (heroList[i] != 0) {
                CaptainId = heroList[i];
                break;
            }
        }
    }

    public bool AddHero(int _actorId) {
        if (!mgr.AllHeroList.Contains(_actorId)) {
        }
        string name = RefActor.GetRefData(_actorId).Name;
        // A hero already in either list is rejected quietly, before any capacity check.
        if (heroList.Contains(_actorId) || SubstitutionList.Contains(_actorId)) {
            return false;
        }
        if (IsTollToLimit()) {
            // A limit of 1 or 2 means team 1's later slots are still locked behind challenge
            // progress, so the tip names the challenge that must be cleared.
            if (maxHeroCount == 1) {
                RefChallenge data = RefChallenge.GetRefdata(unlockTeam1Location);
                GameMessage.TipsMessage(GameMessage.GetLang("HeroSkillUnLockTip_01", GameMessage.GetLang(data.name)), 200, 1f);
            } else if (maxHeroCount == 2) {
                RefChallenge data = RefChallenge.GetRefdata(unlockTeam2Location);
                GameMessage.TipsMessage(GameMessage.GetLang("HeroSkillUnLockTip_01", GameMessage.GetLang(data.name)), 200, 1f);
            } else {
                // A full three-hero team tries a substitution slot. That path returns without
                // calling BroadCastAddHeroMsg or OnHeroListChangeHandler; only the substitution
                // delegate fires.
                if (IsHaveSubstitution()) {
                    if (!AddSubstitution(_actorId)) {
                        GameMessage.TipsMessage(GameMessage.GetLang("NoVacanciesInBattleTeam"),200, 1f);
                        return false;
                    }
                    return true;
                } else {
                    GameMessage.TipsMessage(GameMessage.GetLang("NoVacanciesInBattleTeam"),200, 1f);
                }
            }

            return false;
        }
        // The captain is re-read from the front of the list after every successful add, so it
        // stays the first hero.
        heroList.Add(_actorId);
        CaptainId = heroList[0];
        mgr.BroadCastAddHeroMsg(dungeonTeamId, _actorId);
        if (OnHeroListChangeHandler != null) {
            OnHeroListChangeHandler();
        }
        return true;
    }

    public bool RemoveHero(int _actorId) {
        string name = GameMessage.GetLang(RefActor.GetRefData(_actorId).Name);
        if (!heroList.Contains(_actorId) && !substitutionList.Contains(_actorId)) {
            GameMessage.TipsMessage(GameMessage.GetLang("HeroIsOutOfBattleTeam", name), 200, 1f);
            return false;
        }
        // When the captain leaves, the next main hero is promoted. For example, removing 5 from
        // [5,7] makes 7 the captain. This branch only edits heroList.
        if (CaptainId == _actorId) {
            heroList.Remove(_actorId);
            if (heroList.Count > 0) {
                CaptainId = heroList[0];
            } else {
                CaptainId = -9999;
            }
        } else {
            // A substitute is removed by zeroing its slot, so the list length and the positions of
            // the other slots stay the same.
            if (heroList.Contains(_actorId)) {
                heroList.Remove(_actorId);
            } else if (substitutionList.Contains(_actorId)) {
                int index = substitutionList.IndexOf(_actorId);
                substitutionList[index] = 0;
                if (OnSubstitutionListChangeHandler != null) {
                    OnSubstitutionListChangeHandler();
                }
            }
        }
        // Main and substitution removals both broadcast and fire OnHeroListChangeHandler.
        mgr.BroadCastRemoveHeroMsg(dungeonTeamId, _actorId);
        if (OnHeroListChangeHandler != null) {
            OnHeroListChangeHandler();
        }
        return true;
    }

    /// <summary>
    /// Empties the main list but only zeroes the substitution slots, so their count survives.
    /// CaptainId is left unchanged.
    /// </summary>
    public void Clear() {
        heroList.Clear();
        CleanSubstitutionAttribute();
        for (int i = 0; i < substitutionList.Count; i++)
        {
            substitutionList[i] = 0;
        }
        for (int i = 0; i < oldsubstitutionList.Count; i++) {
            oldsubstitutionList[i] = 0;
        }
    }

    /// <summary>
    /// Moves the chosen hero to the front of heroList. CaptainId itself is updated only by
    /// SetCaptainId or by a later AddHero or RemoveHero.
    /// </summary>
    public void AppointCaptain(int _id) {
        if (!heroList.Contains(_id)) {
            CatDebugger.Log(string.Format("<color=yellow>{0}</color>不在战斗英雄列表中！", _id));
            return;
        }
        heroList.Remove(_id);
        heroList.Insert(0, _id);
    }

    /// <summary>
    /// Copies the current ids into the snapshots, so later edits to the live lists leave them
    /// unchanged.
    /// </summary>
    public void StoreOriginTeamInfo() {
        allHeroListShadow.Clear();
        oldsubstitutionList.Clear();
        oldsubstitutionList.AddRange(substitutionList);
        for (int i = 0; i < heroList.Count; i++) {
            allHeroListShadow.Add(heroList[i]);
        }
    }

    /// <summary>
    /// Replaces both live lists with whatever the snapshots hold, so StoreOriginTeamInfo must run
    /// first. It fires no delegates and does not recompute CaptainId.
    /// </summary>
    public void RestoreTeamFromOrigin() {
        heroList.Clear();
        substitutionList.Clear();
        substitutionList.AddRange(oldsubstitutionList);
        for (int i = 0; i < allHeroListShadow.Count; i++) {
            heroList.Add(allHeroListShadow[i]);
        }
    }

    /// <summary>
    /// Sums the fight power of every main hero and every filled substitution slot; 0 entries are
    /// skipped.
    /// </summary>
    public int GetTeamCombatPower() {
        int power = 0;
        for (int i = 0; i < heroList.Count; i++) {
            power += HeroModule.BizHero.GetFightPower(heroList[i]);
        }
        for (int i = 0; i < substitutionList.Count; i++) {
            if (substitutionList[i] != 0) {
                power += HeroModule.BizHero.GetFightPower(substitutionList[i]);
            }
        }
        return power;
    }

    /// <summary>
    /// Only team 1 is limited. With no stars on the first unlock challenge it allows 1 hero, with
    /// no stars on the second it allows 2, and otherwise 3. Other teams keep their current value.
    /// </summary>
    private void SetMaxHeroCount() {
        if (dungeonTeamId == 1) {
            ChapterModel chapter = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (chapter.GetChallengeStarData(unlockTeam1Location) <= 0) {
                maxHeroCount = 1;
            } else if (chapter.GetChallengeStarData(unlockTeam2Location) <= 0) {
                maxHeroCount = 2;
            } else {
                maxHeroCount = 3;
            }
        }
    }

    /// <summary>
    /// Recomputes the limit on every call. Unit-test runs never hit the limit.
    /// </summary>
    private bool IsTollToLimit() {
        SetMaxHeroCount();
        if (!CatGame.IsUnitTest() && heroList.Count >= maxHeroCount) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 世界BOSS替补栏位开启数
    /// </summary>
    public int GetWorldBossSubstitutionMaxCount() {
        // The config string holds level thresholds separated by ';', and each one the team level
        // reaches opens one slot. For example, "10;20;30" at level 25 gives 2. int.Parse throws on
        // any entry that is not a number.
        int current = 0;
        var str = RefGeneral.GetStringValue("WorldBossHeroSlotUnlockLevels", string.Empty);
        var strArray = str.Split(';');
        for (var i = 0; i < strArray.Length; i++) {
            if (Singleton<CharacterMgr>.Instance.TeamLevel.Value >= int.Parse(strArray[i])) {
                current++;
            }
        }
        return current;
    }

    /// <summary>
    /// Signature shared by OnHeroListChangeHandler and OnSubstitutionListChangeHandler; it carries
    /// no arguments, so listeners re-read the lists.
    /// </summary>
    public delegate void HeroListChangeHandler();
}
