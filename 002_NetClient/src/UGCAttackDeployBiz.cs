/*
 * Builds the attack-setup state for one island on the world map, chosen by the id passed to the
 * constructor. The constructor works out whether the island is a base island or a resource island.
 * It then fills, in a fixed order, the oil cost, the opponent's defence form, the pool of usable
 * monsters, the expected rewards and the player's current attack line-up. UI code reads these
 * values, edits the line-up through the Check/Add/Remove pairs and pages through the monster pool
 * in groups. It listens to the two change events and sends save and remove requests whose results
 * come back through stored callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UGCAttackDeployBiz : CatBizBase {

    #region comm func

    //己方出战的怪兽上限
    const int MY_MONSTER_MAX = 4;
    //怪兽显示组数量
    const int MONSTER_GROUP_COUNT = 7;

    /// <summary>
    /// Both events take no arguments, so listeners must re-read myMonsterSet or monsterGroupIndex
    /// themselves; the add and remove methods raise the first event and TrySwitchGroup raises the
    /// second.
    /// </summary>
    public event UGCAttackDeployHandler BattleMonsterChangeEvent;
    public event UGCAttackDeployHandler CandidateGroupChangeEvent;
    
    public int baseId { get; private set; }
    public WorldMapModel.IslandType isLandType { get; private set; }
    public WorldMapModel.UgcBaseIslandInfo baseIslandInfo { get; private set; }
    public WorldMapModel.UgcResIslandInfo resourceIslandInfo { get; private set; }
    /// <summary>
    /// Read from the cultivate model on each access rather than stored here, so it reflects later
    /// changes to the player's own castle.
    /// </summary>
    public UGCCastleData castleData { get { return cultivateModel.castleData; } }

    public PVPReward pvpReward { get { return m_PvpReward; } }
    public ResourceReward resourceReward { get; private set; }
    /// <summary>
    /// Set only for a resource island (from its exploit end time); for a base island it stays at
    /// the DateTime default.
    /// </summary>
    public DateTime robEndTime { get; private set; }
    /// <summary>
    /// Set only for a base island; for a resource island it stays at the DateTime default.
    /// </summary>
    public DateTime removableTime { get; private set; }

    /// <summary>
    /// A copy of the saved attack form's monster list, so edits here do not touch the war model
    /// until RequestSaveAttackForm is called.
    /// </summary>
    public List<UGCMonster> myMonsterSet { get; private set; }
    public List<UGCMonster> monsterPool { get; private set; }
    public int monsterGroupCount { get; private set; }
    public int monsterGroupIndex { get; private set; }
    public int oilCost { get; private set; }

    /// <summary>
    /// One slot per request kind: a second request of the same kind before the first answers
    /// replaces the stored callback.
    /// </summary>
    private Action<bool> saveAttackFormCallBack;
    private Action<bool> startBattleCallBack;
    private Action<bool> removeBaseIslandCallBack;

    private UGCCultivateModel cultivateModel;
    private UGCWarModel warModel;
    private WorldMapModel worldMapModel;

    private PVPReward m_PvpReward;
    private UGCDefendForm m_OpponentDefendForm;

    /// <summary>
    /// The island lookup runs first because the Init methods switch on isLandType and read the
    /// island info. InitOil must precede InitRewardInfo, which multiplies oilCost into the team and
    /// castle experience.
    /// </summary>
    public UGCAttackDeployBiz(int _baseId) {
        baseId = _baseId;
        cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel> ();
        warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel> ();
        worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel> ();

        monsterGroupIndex = 0;
        opponentCombatMartixIndex = 0;

        WorldMapModel.UGCIsland _instance;
        // If no island has this id, neither info object is set and isLandType keeps its default.
        if(worldMapModel.TryGetUGCIslandInfo(baseId, out _instance)) {
            isLandType = _instance.islandType;
            switch(_instance.islandType) {
                case WorldMapModel.IslandType.UgcBaseIsland:
                    baseIslandInfo = (WorldMapModel.UgcBaseIslandInfo)_instance;
                    removableTime = baseIslandInfo.removableTime;
                    break;
                case WorldMapModel.IslandType.UgcResIsland:
                    resourceIslandInfo = (WorldMapModel.UgcResIslandInfo)_instance;
                    robEndTime = resourceIslandInfo.exploitEndTime;
                    break;
            }
        }

        InitOil();
        InitDefendForm ();
        InitMonsterPool ();
        InitRewardInfo ();
        InitMyBattleMonster ();
    }
    #endregion

    #region MyAttackForm

    public bool IsSelected(UGCMonster _monster) {
        return myMonsterSet.Contains(_monster);
    }

    /// <summary>
    /// Error 1 means the line-up already holds MY_MONSTER_MAX (4) monsters, and error 2 means this
    /// monster is already in it; the full check comes first.
    /// </summary>
    public bool CheckAddToBattle(UGCMonster _monster, out int _errorId) {
        _errorId = 0;
        if(myMonsterSet.Count >= MY_MONSTER_MAX) {
            _errorId = 1;
            return false;
        }
        if(IsSelected(_monster)) {
            _errorId = 2;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds without checking anything, so callers are expected to pass the monster through
    /// CheckAddToBattle first.
    /// </summary>
    public void AddToBattle(UGCMonster _monster) {
        myMonsterSet.Add(_monster);
        if(BattleMonsterChangeEvent != null) {
            BattleMonsterChangeEvent();
        }
    }

    /// <summary>
    /// Error 1 means the monster is not in the line-up.
    /// </summary>
    public bool CheckRemoveFromBattle(UGCMonster _monster, out int _errorId) {
        _errorId = 0;
        if (!myMonsterSet.Contains (_monster)) {
            _errorId = 1;
            return false;
        }

        if (myMonsterSet.Count == 0) {
            _errorId = 2;
            return false;
        }
        return true;
    }

    public void RemoveFromBattle(UGCMonster _monster) {
        myMonsterSet.Remove(_monster);
        if(BattleMonsterChangeEvent != null) {
            BattleMonsterChangeEvent();
        }
    }
    #endregion

    #region CandidateGroup

    /// <summary>
    /// An out-of-range index changes nothing and raises no event; a valid one raises
    /// CandidateGroupChangeEvent even if it equals the current index.
    /// </summary>
    public bool TrySwitchGroup(int _groupIndex) {
        if(_groupIndex >= 0 && _groupIndex < monsterGroupCount) {
            monsterGroupIndex = _groupIndex;
            if(CandidateGroupChangeEvent != null) {
                CandidateGroupChangeEvent();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new list, so callers may change it freely. Example: with 15 monsters and group 2,
    /// the range starts at 14 and holds min(7, 15 - 14) = 1 monster.
    /// </summary>
    public bool TryGetMonsterGroup(int _groupIndex, out List<UGCMonster> _monsterList) {
        if(_groupIndex < 0 || _groupIndex >= monsterGroupCount) {
            _monsterList = null;
            return false;
        }
        _monsterList = new List<UGCMonster>();
        _monsterList.AddRange(monsterPool.GetRange(_groupIndex * MONSTER_GROUP_COUNT, Mathf.Min(MONSTER_GROUP_COUNT, monsterPool.Count - _groupIndex * MONSTER_GROUP_COUNT)));
        return true;
    }
    #endregion

    #region Opponent Defend Mantrix

    public UGCDefendForm opponentDefendForm { get { return m_OpponentDefendForm; } }
    public int opponentCombatMartixIndex { get; private set; }
    /// <summary>
    /// Reads through opponentDefendForm, so it relies on InitDefendForm having produced a form for
    /// this island.
    /// </summary>
    public int opponentCombatMartixCount { get { return opponentDefendForm.combatMartixSet.Count; } }

    /// <summary>
    /// Besides returning the formation, a valid index also becomes the current
    /// opponentCombatMartixIndex.
    /// </summary>
    public bool TryGetOpponentCombatMartix(int _index, out UGCCombatMartix _martix) {
        if(_index < 0 || _index >= opponentDefendForm.combatMartixSet.Count) {
            _martix = null;
            return false;
        }

        opponentCombatMartixIndex = _index;
        _martix = opponentDefendForm.combatMartixSet[opponentCombatMartixIndex];
        return true;
    }
    #endregion

    #region Save My Attack Form

    /// <summary>
    /// The line-up is copied into the request, so later Add/Remove calls do not change the form
    /// already being saved.
    /// </summary>
    public void RequestSaveAttackForm(Action<bool> _callBack) {
        saveAttackFormCallBack = _callBack;
        UGCAttackForm _attackForm = new UGCAttackForm();
        _attackForm.monsterSet = new List<UGCMonster>(myMonsterSet);
        warModel.RequestSaveAttackForm(_attackForm, SaveAttackFormCallBack);
    }

    private void SaveAttackFormCallBack(bool _ok) {
        if(saveAttackFormCallBack != null) {
            saveAttackFormCallBack(_ok);
        }
    }
    #endregion

    #region StartUGCPVP

    /// <summary>
    /// No request is sent here: the stored callback is invoked at once, synchronously, with true.
    /// </summary>
    public void RequestStartBattle(Action<bool> _callBack) {
        startBattleCallBack = _callBack;
        StartBattleCallBack (true);
    }
    private void StartBattleCallBack(bool _ok) {
        if (startBattleCallBack != null) {
            startBattleCallBack (_ok);
        }
    }
    #endregion

    #region Remove Enemy Base Island

    /// <summary>
    /// Each failed condition returns without storing or calling the callback, so the caller gets no
    /// answer. Only an enemy base island whose removable time has passed goes on to the world map
    /// request.
    /// </summary>
    public void RequestRemoveBaseIsland(Action<bool> _callBack) {
        if (isLandType != WorldMapModel.IslandType.UgcBaseIsland) {
            return;
        }
        if (baseIslandInfo.belongType != WorldMapModel.IslandBelongType.Enemy) {
            return;
        }
        // Compares against local DateTime.Now.
        if (baseIslandInfo.removableTime > DateTime.Now) {
            return;
        }
       
        removeBaseIslandCallBack = _callBack;
        worldMapModel.RequestUgcRemoveBaseIsland(baseId, RemoveBaseIslandCallBack);
    }
    private void RemoveBaseIslandCallBack(bool _ok) {
        if (removeBaseIslandCallBack != null) {
            removeBaseIslandCallBack(_ok);
        }
    }
    #endregion

    #region Data Process
    /// <summary>
    /// The oil cost depends on island kind and owner. NPC base islands use the general value
    /// "ugcBattleWinCostNpc", defaulting to 0. Other base islands add the start cost and win cost
    /// for their level. Resource islands add the win and attack costs for their resource type and
    /// level.
    /// </summary>
    private void InitOil() {
        switch(isLandType) {
            case WorldMapModel.IslandType.UgcBaseIsland:
                if(baseIslandInfo.belongType == WorldMapModel.IslandBelongType.Npc) {
                    oilCost = RefGeneral.GetIntValue("ugcBattleWinCostNpc", 0);
                } else {
                    var _base = RefUGCBaseIslands.GetRefdata(baseIslandInfo.islandLevel);
                    oilCost = _base.startCost + _base.winCost;
                }
                break;
            case WorldMapModel.IslandType.UgcResIsland:
                var _res = RefUGCResIslands.GetRefData(resourceIslandInfo.resourceType, resourceIslandInfo.islandLevel);
                switch(resourceIslandInfo.belongType) {
                    case WorldMapModel.IslandBelongType.Enemy:
                        oilCost = _res.winCost + _res.attackCost;
                        break;
                    case WorldMapModel.IslandBelongType.Npc:
                        if(resourceIslandInfo.prefabId == 0) {
                            oilCost = _res.winCost + _res.attackCost;
                        } else {
                            var _prefab = RefUGCResIslandPrefab.GetRefData(resourceIslandInfo.prefabId);
                            var _npcRes = RefUGCResIslands.GetRefData(resourceIslandInfo.resourceType, resourceIslandInfo.islandLevel);
                            oilCost = _npcRes.winCost + _npcRes.attackCost;
                        }
                        break;
                }
                break;
        }
    }

    private void InitMonsterPool() {
        monsterPool = new List<UGCMonster>();
        var _idList = cultivateModel.GetMonsterList();
        for(int i = 0; i < _idList.Count; i++) {
            UGCMonster _monster;
            if(cultivateModel.TryGetMonster(_idList[i], out _monster)) {
                if(_monster.level > 0) {
                    monsterPool.Add(_monster);
                }
            }
        }
        // Ceiling division by the group size. Example: 15 monsters give (15 - 1) / 7 + 1 = 3
        // groups, and 0 monsters give 0 groups.
        monsterGroupCount = monsterPool.Count != 0 ? ((monsterPool.Count - 1) / MONSTER_GROUP_COUNT + 1) : 0;
        // Sorted after counting, so group slices taken by TryGetMonsterGroup follow the sorted
        // order.
        SortMonster(monsterPool);
    }

    private void InitMyBattleMonster() {
        myMonsterSet = new List<UGCMonster>(warModel.GetMyAttackForm().monsterSet);
    }

    /// <summary>
    /// Base islands fill m_PvpReward and resource islands fill resourceReward; the struct keeps its
    /// zeroed default for resource islands. Both use oilCost, so InitOil must already have run.
    /// </summary>
    private void InitRewardInfo() {
        m_PvpReward = default(PVPReward);
        resourceReward = new ResourceReward();
        switch (isLandType) {
            case WorldMapModel.IslandType.UgcBaseIsland:
                if (baseIslandInfo.belongType == WorldMapModel.IslandBelongType.Enemy) {
                    var _floatIslandA = RefFloatIslandRank.GetRefData(castleData.level);
                    var _floatIslandB = RefFloatIslandRank.GetRefData(baseIslandInfo.islandLevel);
                    float _cloudIconFix = RefGeneral.GetFloatValue("UgcCloudIconFix", 0);
                    // The cloud iron reward combines the basic amount for the player's castle
                    // level with the island level's produce, scaled by "UgcCloudIconFix"; the cast
                    // to int then truncates the result.
                    float _value = _floatIslandA.cloudIronBasic + _floatIslandB.CloudIronProduce * _cloudIconFix;

                    m_PvpReward.teamExp = oilCost * RefGeneral.GetIntValue("ugcTeamExp", 0);
                    m_PvpReward.cloudIron = (int)_value;
                    m_PvpReward.exp = (int)(oilCost * RefGeneral.GetFloatValue("CastleExp", 0));
                    // The cup reward comes from the player's score against the island's score,
                    // through CalculateUGCScore.
                    m_PvpReward.cup = CalculateUGCScore(Singleton<CharacterMgr>.Instance.UgcScore.Value, baseIslandInfo.score);
                } else {
                    var _base = RefUGCBaseIslandPrefab.GetRefData(baseIslandInfo.prefabId);
                    m_PvpReward.teamExp = oilCost * RefGeneral.GetIntValue("ugcTeamExp", 0);
                    // Only the first entry of the prefab's reward numbers is used as the cloud
                    // iron amount.
                    m_PvpReward.cloudIron = _base.RewardNum[0];
                    m_PvpReward.exp = (int)(oilCost * RefGeneral.GetFloatValue("CastleExp", 0));
                    m_PvpReward.cup = _base.score;
                }
                break;
            case WorldMapModel.IslandType.UgcResIsland:
                var _res = RefUGCResIslands.GetRefData(resourceIslandInfo.resourceType, resourceIslandInfo.islandLevel);
                switch(resourceIslandInfo.belongType) {
                    case WorldMapModel.IslandBelongType.Enemy:
                        // Ids and counts are appended as parallel lists, matched by position.
                        resourceReward.Add(_res.defeatRewardList, _res.defeatRewardNum);
                        break;
                    case WorldMapModel.IslandBelongType.Npc:
                        if(resourceIslandInfo.prefabId == 0) {
                            resourceReward.Add(_res.defeatRewardList, _res.defeatRewardNum);
                        } else {
                            var _prefab = RefUGCResIslandPrefab.GetRefData(resourceIslandInfo.prefabId);
                            resourceReward.Add(_prefab.RewardList, _prefab.RewardNum);
                        }
                        break;
                }
                // Team experience for resource islands is oil cost times "ugcTeamExp", the same
                // rule used for base islands.
                resourceReward.teamExp = oilCost * RefGeneral.GetIntValue("ugcTeamExp", 0);
                break;
        }
    }

    /// <summary>
    /// Enemy base islands take their defence form from the war model's record for this base id.
    /// Every other case picks a form id and level and builds the form from a building map asset.
    /// Only an enemy resource island also carries a stationed hero, copied from the island info.
    /// </summary>
    private void InitDefendForm() {
        int _formId = 0;
        int _formLevel = 0;
        UGCStationHero _hero = default(UGCStationHero);
        switch(isLandType) {
            case WorldMapModel.IslandType.UgcBaseIsland:
                if (baseIslandInfo.belongType == WorldMapModel.IslandBelongType.Enemy) {
                    // _formId stays 0 in this branch, so the asset-loading step below is skipped
                    // and this form is kept.
                    warModel.TryGetOpponentDefendForm(baseId, out m_OpponentDefendForm);
                } else {
                    var _baseInfo = RefUGCBaseIslandPrefab.GetRefData(baseIslandInfo.prefabId);
                    _formId = _baseInfo.formId;
                    _formLevel = _baseInfo.level;
                }
                break;
            case WorldMapModel.IslandType.UgcResIsland:
                switch(resourceIslandInfo.belongType) {
                    case WorldMapModel.IslandBelongType.Enemy:
                        _formId = resourceIslandInfo.formId;
                        _formLevel = resourceIslandInfo.islandLevel;
                        _hero.heroId = resourceIslandInfo.heroId;
                        // Folds the hero's two coordinates into one index; for example, x 3 and z
                        // 5 give 3 * 11 + 5 = 38.
                        _hero.index = (int)resourceIslandInfo.heroX * 11 + (int)resourceIslandInfo.heroZ;
                        _hero.breakLevel = resourceIslandInfo.heroBreakLevel;
                        _hero.starLevel = resourceIslandInfo.heroStar;
                        _hero.starPhase = resourceIslandInfo.starPhase;
                        _hero.rankLevel = resourceIslandInfo.heroRankLevel;
                        break;
                    case WorldMapModel.IslandBelongType.Npc:
                        if(resourceIslandInfo.prefabId == 0) {
                            _formId = resourceIslandInfo.formId;
                            _formLevel = resourceIslandInfo.islandLevel;
                        } else {
                            var _prefab = RefUGCResIslandPrefab.GetRefData(resourceIslandInfo.prefabId);
                            _formId = _prefab.formId;
                            _formLevel = _prefab.level;
                        }
                        break;
                }
                break;
        }
        // If either the form id or the level is 0, nothing is loaded and m_OpponentDefendForm
        // keeps whatever it held.
        if(_formId != 0 && _formLevel != 0) {
            var _refForm = RefUgcForm.GetRefData(_formId, _formLevel);
            var _building = Singleton<LocalAssetMgr>.Instance.Load_UGCBuildingMapInfo(_refForm.fileName, string.Empty);
            UGCBuildingMapInfo.TryCoverToDefnedForm(_building, _refForm, out m_OpponentDefendForm);

            switch(isLandType) {
                case WorldMapModel.IslandType.UgcBaseIsland:
                    break;
                case WorldMapModel.IslandType.UgcResIsland:
                    switch(resourceIslandInfo.belongType) {
                        case WorldMapModel.IslandBelongType.Enemy:
                            // The hero is attached only after the form has been built from the
                            // asset, since that step sets m_OpponentDefendForm.
                            m_OpponentDefendForm.hero = _hero;
                            break;
                        case WorldMapModel.IslandBelongType.Npc:
                            break;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Orders monsters by level, highest first, and breaks ties by card rarity, highest first. Ties
    /// on both return 0, and List.Sort is not stable, so such monsters may end up in any order.
    /// </summary>
    private void SortMonster(List<UGCMonster> _monsterList) {
        _monsterList.Sort( delegate(UGCMonster _monsterA, UGCMonster _monsterB)
        {
            var monsterInfoA = RefMosterCard.GetRefData(_monsterA.id, _monsterA.level);
            var monsterInfoB = RefMosterCard.GetRefData(_monsterB.id, _monsterB.level);
            if(_monsterA.level > _monsterB.level) {
                return -1;
            }
            if(_monsterA.level < _monsterB.level) {
                return 1;
            }
            if(monsterInfoA.cardRare > monsterInfoB.cardRare) {
                return -1;
            }
            if(monsterInfoA.cardRare < monsterInfoB.cardRare) {
                return 1;
            }
            return 0;
        });
    }
    #endregion

    #region Use For Calculate The Add UGCScore

    /// <summary>
    /// An Elo-style expected-score formula with a factor of 32, where _a is the player's score and
    /// _d the defender's. The further the defender's score lies above the player's, the larger the
    /// result, within 0 to 32.
    /// </summary>
    public static int CalculateUGCScore(int _a, int _d) {
        // Example: equal scores give 1 / (1 + 10^0) = 0.5, so the result is (1 - 0.5) * 32 = 16. A
        // defender 400 higher gives 1 / 11 ≈ 0.091, so the result is 0.909 * 32 ≈ 29.09, truncated
        // to 29.
        float _param = 1f / (1f + Mathf.Pow(10, (_d - _a) / 400f));
        return (int)((1f - _param) * 32);
    }
    #endregion

    /// <summary>
    /// A struct, so pvpReward hands callers a copy, and changing that copy does not touch
    /// m_PvpReward.
    /// </summary>
    public struct PVPReward {
        public int teamExp;
        public int cloudIron;
        public int cup;
        public int exp;
    }

    public class ResourceReward {
        public int teamExp;
        public List<int> itemId;
        public List<int> itemNum;

        public ResourceReward() {
            itemId = new List<int>();
            itemNum = new List<int>();
        }

        /// <summary>
        /// Appends both lists as they are, keeping itemId and itemNum aligned by index only if the
        /// two inputs have equal lengths.
        /// </summary>
        public void Add(List<int> _id, List<int> _num) {
            itemId.AddRange(_id);
            itemNum.AddRange(_num);
        }
    }

    public delegate void UGCAttackDeployHandler();
}
