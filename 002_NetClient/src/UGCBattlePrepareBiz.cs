/*
 * Holds the state behind the UGC battle-prepare screen: which camp is shown, the opponent, the
 * current candidate page and the island level. Query methods read card and skill id lists from
 * ugcBiz and copy them into small arrays kept as fields. Each call overwrites and returns the same
 * array, so callers must copy any values they want to keep. Edit methods act only while InEditMode
 * is true; they pass the change to ugcBiz and then raise the matching event so views can refresh.
 * CheckRob checks whether a raid can start before RequestRob loads the opponent's detail and
 * enters castle edit; RequestView enters castle edit and loads the dungeon in view mode.
 */
using System;
using System.Collections.Generic;

public class UGCBattlePrepareBiz : CatBizBase
{
    public UGCBiz ugcBiz { get; private set; }

    public BoUGCItem itemBiz { get; private set; }

    public BoUGCItem opponentItemBiz { get; private set; }

    public UGCSceneOpponentInfo opponentInfo { get; private set; }

    /// <summary>
    /// Reads straight from opponentInfo, so it needs the opponent info passed to the constructor to
    /// be non-null.
    /// </summary>
    public int MapId { get { return opponentInfo.mMapId; } }

    public int OpponentMapLevel { get { return opponentInfo.mMapLevel; } }

    public UGCCampAttr CampAttr { get; private set; }

    public int CupNum { get { return Singleton<CharacterMgr>.Instance.UgcScore.Value; } }

    /// <summary>
    /// Last page returned by either TryQuery method; a query that fails leaves it unchanged.
    /// </summary>
    public int CurrentCandidateCardGroup { get; private set; }

    /// <summary>
    /// Highest zero-based page index of six candidates. Owner counts cards only: 13 cards gives 13
    /// / 6 = 2. Enemy counts cards and skills on one list: 10 cards plus 3 skills gives (13 - 1) /
    /// 6 = 2. Any other camp gives 0.
    /// </summary>
    public int MaxCandidateCardGroup
    {
        get
        {
            int result = 0;
            switch (CampAttr)
            {
                case UGCCampAttr.owner:
                    result = ugcBiz.GetAvaliableCardIds().Count / 6;
                    break;

                case UGCCampAttr.enemy:
                    result = (ugcBiz.GetAvaliableCardIds().Count + ugcBiz.GetAtkAvaliableSkillList().Count - 1) / 6;
                    break;

                default:
                    break;
            }

            return result;
        }
    }

    //jsonconfig/ugc_floatislandrank 中的防守等级（后续叫天空城等级）
    public int FloatIsLandLevel { get; private set; }

    //炼卡替补的卡片Id
    public int AlterNativeCardId { get; private set; }

    //炼卡替补的技能Id
    public int AlterNativeSkillId { get; private set; }

    //滑动候选卡的时候，滑动到的目标位置(卡槽上的Index）
    public int SlideEnterCardSlotIndex { get; set; }

    /// <summary>
    /// Skill-slot counterpart of SlideEnterCardSlotIndex; the constructor sets it to 0 and after
    /// that only callers change it.
    /// </summary>
    public int SlideEnterSkillSlotIndex { get; set; }

    //是否处于编辑模式
    public bool InEditMode { get; set; }

    //显示小地图
    public bool ShowMinMap { get; private set; }

    //是否已经完成新手引导
    public bool IsGuildeFinished { get { return mapModel.IsGuideFinished; } }

    /// <summary>
    /// In-use lists are padded to this length and read as three rows of four slots. QueryOwnCardSet
    /// and QueryEnemyCardSet read them by row, and CheckRob tests them row by row.
    /// </summary>
    private const int MaxCardCount = 12;

    private UGCMapModel mapModel;

    private Action<bool> robCallBack;

    private Action<bool> viewCallBack;

    /// <summary>
    /// Four-slot buffer that QueryOwnCardSet overwrites and returns on every call.
    /// </summary>
    private int[] ownCardSet;

    /// <summary>
    /// Four-slot buffer that QueryEnemyCardSet overwrites and returns on every call.
    /// </summary>
    private int[] enemyCardSet;

    /// <summary>
    /// Two-slot buffer that QueryGlobalSkillSet overwrites and returns on every call.
    /// </summary>
    private int[] globalSkillSet;

    private int[] cardCandidateSet;

    /// <summary>
    /// One candidate slot. Id 0 with type None marks a slot that has no card.
    /// </summary>
    public struct CardData
    {
        public int Id;
        public UGCCardInfoBiz.UGCCardType type;

        public CardData(int _id, UGCCardInfoBiz.UGCCardType _type)
        {
            Id = _id;
            type = _type;
        }
    }

    public delegate void CardEditHandler();

    public delegate void SkillEditHandler();

    public UGCBattlePrepareBiz(UGCCampAttr _campAttr, bool _showMinMap, UGCBiz _ugcBiz, UGCSceneOpponentInfo _ugcOpponentInfo)
    {
        CampAttr = _campAttr;
        ugcBiz = _ugcBiz;
        opponentInfo = _ugcOpponentInfo;
        ShowMinMap = _showMinMap;

        mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // When the guide is not finished, opponentItemBiz stays null, so any reader of it must
        // handle that case.
        if (mapModel.IsGuideFinished)
        {
            // 完成引导 红方和蓝方市卡组正常
            itemBiz = mapModel.GetBoUGCItem(BoUGCItemType.ME);
            opponentItemBiz = mapModel.GetBoUGCItem(BoUGCItemType.CurOpponent);
        }
        else
        {
            // 未完成引导，“蓝色花园战役” 红方卡组使用的就是蓝方卡组
            itemBiz = mapModel.GetBoUGCItem(BoUGCItemType.ME);
        }

        InEditMode = false;
        ownCardSet = new int[4];
        enemyCardSet = new int[4];
        globalSkillSet = new int[2];
        cardCandidateSet = new int[6];
        CurrentCandidateCardGroup = 0;
        SlideEnterCardSlotIndex = 0;
        SlideEnterSkillSlotIndex = 0;
        // Read once here, so a later building upgrade is not seen by CheckRob or RequestView until
        // a new instance is made.
        FloatIsLandLevel = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).Level.Value;
    }

    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();
    }

    /// <summary>
    /// Takes the defense in-use list for owner or the attack list for enemy, pads it to 12, then
    /// copies row _index. For example, _index 1 gives entries 4 to 7. _index must be 0 to 2.
    /// </summary>
    public int[] QueryOwnCardSet(int _index)
    {
        List<int> _cardIds = null;
        switch (CampAttr)
        {
            case UGCCampAttr.owner:
                _cardIds = ugcBiz.GetInUsedCardIds();
                break;

            case UGCCampAttr.enemy:
                _cardIds = ugcBiz.GetAtkInUsedCardIds();
                break;

            default:
                break;
        }
        var count = _cardIds.Count;
        // Padding with -1 keeps row 2 readable when fewer cards are in use; for example, 5 cards
        // get seven -1 entries.
        if (count < MaxCardCount)
        {
            for (var i = count; i < MaxCardCount; i++)
            {
                _cardIds.Add(-1);
            }
        }
        for (var j = 0; j < ownCardSet.Length; j++)
        { 
            ownCardSet[j] = _cardIds[_index * 4 + j];
        }
        return ownCardSet;
    }

    /// <summary>
    /// Uses the attack skill list whatever the camp. The first two ids fill the slots, missing ones
    /// become -1 and any extra skills are ignored.
    /// </summary>
    public int[] QueryGlobalSkillSet()
    {
        List<int> _skillIds = ugcBiz.GetAtkInUsedSkillList();
        for (int j = 0; j < globalSkillSet.Length; j++)
        {
            if (j < _skillIds.Count)
            {
                globalSkillSet[j] = _skillIds[j];
            }
            else
            {
                globalSkillSet[j] = -1;
            } 
        }
        return globalSkillSet;
    }

    /// <summary>
    /// Same padding and row reading as QueryOwnCardSet, but the source list depends on whether the
    /// guide is finished.
    /// </summary>
    public int[] QueryEnemyCardSet(int _index)
    {
        List<int> _cardIds;
        if (mapModel.IsGuideFinished)
        {
            _cardIds = ugcBiz.mOpponentCardList.Value;
        }
        else
        {
            // Copying into a new list keeps the -1 padding below out of the map info's own
            // defMonsterCard data.
            _cardIds = new List<int>(mapModel.GetCurOpponentBattleMapInfo().defMonsterCard);
        }        
        var count = _cardIds.Count;
        if (count < MaxCardCount)
        {
            for (var i = count; i < MaxCardCount; i++)
            {
                _cardIds.Add(-1);
            }
        } 
        for (var j = 0; j < enemyCardSet.Length; j++)
        {
            enemyCardSet[j] = _cardIds[_index * 4 + j];
        }
        return enemyCardSet;
    }

    /// <summary>
    /// Fills six slots from page _groupIndex of the available cards, with trailing slots set to Id
    /// 0 and type None. If the index is out of range, it returns false and the six entries keep
    /// their default values.
    /// </summary>
    public bool TryQueryCardCandidateGroup(int _groupIndex, out CardData[] _cardDataSet, bool isDefense = false)
    {
        bool succeeded = false;
        _cardDataSet = new CardData[6];
        List<int> idList = ugcBiz.GetAvaliableCardIds();
        if (isDefense)
        {
            // The loop runs backwards so that RemoveAt does not shift entries that have not been
            // checked yet. Break monsters are removed from defense candidates.
            for (int i = idList.Count - 1; i >= 0; i--)
            {
                UGCItemCard card = itemBiz.GetCardById(idList[i]);
                var data = card.GetRefData();
                if(data.monType == MonType.Break)
                {
                    idList.RemoveAt(i);
                }
            }
        }
        // Valid pages are 0 to (Count - 1) / 6; 13 cards allow pages 0 to 2. With no cards, (0 -
        // 1) / 6 truncates to 0, so page 0 is accepted and returns six empty slots.
        if (_groupIndex > (idList.Count - 1) / 6 || _groupIndex < 0)
        {
            succeeded = false;
        }
        else
        {
            int tempIndex = 0;
            for (int j = 0; j < _cardDataSet.Length; j++)
            {
                tempIndex = _groupIndex * 6 + j;
                if (tempIndex < idList.Count)
                {
                    _cardDataSet[j] = new CardData(idList[tempIndex], UGCCardInfoBiz.UGCCardType.MonsterCard);
                }
                else
                {
                    // 无卡,填充_cardDataSet[j].Id = 0;
                    _cardDataSet[j] = new CardData(0, UGCCardInfoBiz.UGCCardType.None);
                }
            }
            CurrentCandidateCardGroup = _groupIndex;
            succeeded = true;
        }
        return succeeded;
    }

    /// <summary>
    /// Cards come first, then skills, on one continuous list. With 4 cards and 3 skills, page 0
    /// holds four cards and then skills 0 and 1; page 1 holds skill 2 and five empty slots. The
    /// bound uses (cards + skills) / 6, so with exactly 12 entries page 2 passes and comes back all
    /// empty.
    /// </summary>
    public bool TryQueryCardSkillCandidateGroup(int _groupIndex, out CardData[] _cardDataSet)
    {
        bool succeeded = false;
        _cardDataSet = new CardData[6];
        List<int> cardList = ugcBiz.GetAvaliableCardIds();
        List<int> skillList = ugcBiz.GetAtkAvaliableSkillList();
        if (_groupIndex > (cardList.Count + skillList.Count) / 6 || _groupIndex < 0)
        {
            succeeded = false;
        }
        else
        {
            int tempIndex = 0;
            for (int j = 0; j < _cardDataSet.Length; j++)
            {
                tempIndex = _groupIndex * 6 + j;
                if (tempIndex < cardList.Count)
                {
                    _cardDataSet[j] = new CardData(cardList[tempIndex], UGCCardInfoBiz.UGCCardType.MonsterCard);
                }
                else if (tempIndex < cardList.Count + skillList.Count)
                {
                    _cardDataSet[j] = new CardData(skillList[tempIndex - cardList.Count], UGCCardInfoBiz.UGCCardType.GlobalSkill);
                }
                else
                {
                    _cardDataSet[j] = new CardData(0, UGCCardInfoBiz.UGCCardType.None);
                }
            }
            CurrentCandidateCardGroup = _groupIndex;
            succeeded = true;
        }
        return succeeded;
    }

    /// <summary>
    /// Returns null for any camp other than owner or enemy.
    /// </summary>
    public UGCBuildingMapInfo QueryUGCBuildingMapInfo(UGCCampAttr _campAttr)
    {
        UGCBuildingMapInfo mapInfo = null;
        switch (_campAttr)
        {
            case UGCCampAttr.owner:
                mapInfo = mapModel.GetMyBattleMapInfo();
                break;

            case UGCCampAttr.enemy:
                mapInfo = mapModel.GetCurOpponentBattleMapInfo();
                break;

            default:
                break;
        }
        return mapInfo;
    }

    public int QueryDefenseCardTotalCost()
    {
        return ugcBiz.GetDefCardTotalCost();
    }

    public int QueryAttackCardTotalCost()
    {
        return ugcBiz.GetAtkCardTotalCost();
    }

    /// <summary>
    /// Maps row 0, 1 and 2 to card locations 1, 5 and 9, the one-based positions that start each
    /// row of four. Any other index returns 0.
    /// </summary>
    public int QueryCampUnLockLevel(int _index)
    {
        int res = 0;
        switch (_index)
        {
            case 0:
                res = RefFloatIslandRank.GetCardLocaltionUnLockLevel(1);
                break;

            case 1:
                res = RefFloatIslandRank.GetCardLocaltionUnLockLevel(5);
                break;

            case 2:
                res = RefFloatIslandRank.GetCardLocaltionUnLockLevel(9);
                break;

            default:
                break;
        }
        return res;
    }

    public event CardEditHandler UpdateAlternativeCardEvent;

    public event CardEditHandler CardSwitchEvent;

    public event CardEditHandler CardRecycleEvent;

    public event CardEditHandler CardSetEvent;

    public event CardEditHandler CardMoveEndEvent;

    public event SkillEditHandler UpdateAlternativeSkillEvent;

    public event SkillEditHandler SkillSwitchEvent;

    public event SkillEditHandler SkillRecycleEvent;

    public event SkillEditHandler SkillSetEvent;

    public event SkillEditHandler SkillMoveEndEvent;

    /// <summary>
    /// The event fires only when the id changes, so appointing the same card again does not refresh
    /// listeners.
    /// </summary>
    public void AppointAlternativeCard(int _cardId)
    {
        if (AlterNativeCardId != _cardId)
        {
            AlterNativeCardId = _cardId;
            if (UpdateAlternativeCardEvent != null)
            {
                UpdateAlternativeCardEvent();
            }
        }
    }

    /// <summary>
    /// The slot index is one-based and goes to SwitchCardId minus one; old id 0 fills an empty
    /// slot. Outside edit mode it returns false while _errorId still reads setCardSucceed, so
    /// callers must check the return value.
    /// </summary>
    public bool SetCard(int _cardId, int _slotIndex, out int _errorId)
    {
        bool succeeded = true; 
        _errorId = (int)UGCErrorId.setCardSucceed;
        if (InEditMode == true)
        {
            ugcBiz.SwitchCardId(0, _cardId, _slotIndex - 1);
            if (CardSetEvent != null) CardSetEvent();
        }
        else
        {
            succeeded = false;
        }
        return succeeded;
    }

    /// <summary>
    /// New id 0 passed to SwitchCardId clears the slot. Return value and _errorId behave as in
    /// SetCard.
    /// </summary>
    public bool RecycleCard(int _cardId, int _slotIndex, out int _errorId)
    {
        bool succeeded = true; 
        _errorId = (int)UGCErrorId.setCardSucceed;
        if (InEditMode == true)
        {
            ugcBiz.SwitchCardId(_cardId, 0, _slotIndex - 1);
            if (CardRecycleEvent != null) CardRecycleEvent();
        }
        else
        {
            succeeded = false;
        }
        return succeeded;
    }

    /// <summary>
    /// Replaces _oldCardId with _newCardId in the one-based slot. Nothing happens outside edit
    /// mode.
    /// </summary>
    public bool SwitchCard(int _newCardId, int _oldCardId, int _slotIndex, out int _errorId)
    { 
        bool succeeded = true; 
        _errorId = (int)UGCErrorId.setCardSucceed;
        if (InEditMode == true)
        {
            ugcBiz.SwitchCardId(_oldCardId, _newCardId, _slotIndex - 1);
            if (CardSwitchEvent != null) CardSwitchEvent();
        }
        else
        {
            succeeded = false;
        }
        return succeeded;
    }

    /// <summary>
    /// Same change-only rule as AppointAlternativeCard, for the skill id.
    /// </summary>
    public void AppointAlternativeSkill(int _skillId)
    {
        if (AlterNativeSkillId != _skillId)
        {
            AlterNativeSkillId = _skillId;
            if (UpdateAlternativeSkillEvent != null)
            {
                UpdateAlternativeSkillEvent();
            }
        }
    }

    /// <summary>
    /// Skill version of SetCard: old id 0 fills the one-based slot through SwitchSkillId.
    /// </summary>
    public bool SetSkill(int _cardId, int _slotIndex, out int _errorId)
    {
        bool succeeded = true; 
        _errorId = (int)UGCErrorId.setCardSucceed;
        if (InEditMode == true)
        {
            ugcBiz.SwitchSkillId(0, _cardId, _slotIndex - 1);
            if (SkillSetEvent != null) SkillSetEvent();
        }
        else
        {
            succeeded = false;
        }
        return succeeded;
    }

    /// <summary>
    /// Skill version of RecycleCard: new id 0 clears the slot.
    /// </summary>
    public bool RecycleSkill(int _cardId, int _slotIndex, out int _errorId)
    {
        bool succeeded = true; 
        _errorId = (int)UGCErrorId.setCardSucceed;
        if (InEditMode == true)
        {
            ugcBiz.SwitchSkillId(_cardId, 0, _slotIndex - 1);
            if (SkillRecycleEvent != null) SkillRecycleEvent();
        }
        else
        {
            succeeded = false;
        }
        return succeeded;
    }

    /// <summary>
    /// Skill version of SwitchCard, with the same edit-mode rule.
    /// </summary>
    public bool SwitchSkill(int _newSkillId, int _oldSkillId, int _slotIndex, out int _errorId)
    {
        bool succeeded = true; 
        _errorId = (int)UGCErrorId.setCardSucceed;
        if (InEditMode == true)
        {
            ugcBiz.SwitchSkillId(_oldSkillId, _newSkillId, _slotIndex - 1);
            if (SkillSwitchEvent != null) SkillSwitchEvent();
        }
        else
        {
            succeeded = false;
        }
        return succeeded;
    }

    /// <summary>
    /// Only passes the end of a drag on to subscribers; no state changes here.
    /// </summary>
    public void BroadcastCardMoveEnd()
    {
        if (CardMoveEndEvent != null)
        {
            CardMoveEndEvent();
        }
    }

    public void BroadcastSkillMoveEnd()
    {
        if (SkillMoveEndEvent != null)
        {
            SkillMoveEndEvent();
        }
    }

    /// <summary>
    /// The callback is stored in a field, so a second request made before the first reply replaces
    /// it. After the opponent detail arrives, it enters castle edit at the opponent's map level and
    /// then reports true.
    /// </summary>
    public void RequestRob(Action<bool> _callBack)
    {
        robCallBack = _callBack;
        mapModel.RequestUGCOpponentDetail(opponentInfo.mPosId, () =>
       { 
           Singleton<UGCCastleEditMgr>.Instance.EnterUGCCastleEdit(MapId, OpponentMapLevel, this.CampAttr, ugcBiz); 
           if (robCallBack != null)
           {
                robCallBack(true);
           }
       });
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins: vigour, then row 0, row 1 and row 2.
    /// A row fails when the island level reaches its unlock level and all four attack slots hold
    /// ids &lt;= 0, so both -1 and 0 count as empty. For example, if row 1 is reached and slots 4
    /// to 7 are all 0, the result is robCamp2Locked. The attack list needs at least 12 entries.
    /// </summary>
    public bool CheckRob(out int _errorId)
    {
        bool succeeded = true;       
        _errorId = (int)UGCErrorId.robCampSucceed;
        bool floatIsCamp0Locked = false;
        bool floatIsCamp1Locked = false;
        bool floatIsCamp2Locked = false;
        int floatIsCamp0NeedLevel = QueryCampUnLockLevel(0);
        int floatIsCamp1NeedLevel = QueryCampUnLockLevel(1);
        int floatIsCamp2NeedLevel = QueryCampUnLockLevel(2);
        // 判断的是攻防卡组阵位锁定状态！不是ugcBiz中的总卡组！不是
        var _inUseCardIds = ugcBiz.GetAtkInUsedCardIds();
        floatIsCamp0Locked = ((FloatIsLandLevel >= floatIsCamp0NeedLevel) && _inUseCardIds[0] <= 0 && _inUseCardIds[1] <= 0 && _inUseCardIds[2] <= 0 && _inUseCardIds[3] <= 0);
        floatIsCamp1Locked = ((FloatIsLandLevel >= floatIsCamp1NeedLevel) && _inUseCardIds[4] <= 0 && _inUseCardIds[5] <= 0 && _inUseCardIds[6] <= 0 && _inUseCardIds[7] <= 0);
        floatIsCamp2Locked = ((FloatIsLandLevel >= floatIsCamp2NeedLevel) && _inUseCardIds[8] <= 0 && _inUseCardIds[9] <= 0 && _inUseCardIds[10] <= 0 && _inUseCardIds[11] <= 0);

        // 如果体力小于需求也不能进入劫营
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) < RefGeneral.GetIntValue("UGCVigorCost"))
        {
            succeeded = false;
            _errorId = (int)UGCErrorId.notEnoughVigor;
        }
        else if (floatIsCamp0Locked)
        {
            succeeded = false;
            _errorId = (int)UGCErrorId.robCamp1Locked;
        }
        else if (floatIsCamp1Locked)
        {
            succeeded = false;
            _errorId = (int)UGCErrorId.robCamp2Locked;
        }
        else if (floatIsCamp2Locked)
        {
            succeeded = false;
            _errorId = (int)UGCErrorId.robCamp3Locked;
        }
        return succeeded;
    }

    /// <summary>
    /// Sets view mode before entering castle edit. Owner uses its own island level and enemy uses
    /// the opponent's map level. Any other camp skips castle edit but still loads the dungeon.
    /// </summary>
    public void RequestView(Action<bool> _callBack)
    {
        viewCallBack = _callBack;
        NewUGCDungeonStage.Mode = NewUGCDungeonStage.StageMode.View;
        switch (CampAttr)
        {
            case UGCCampAttr.owner:
                Singleton<UGCCastleEditMgr>.Instance.EnterUGCCastleEdit(MapId, FloatIsLandLevel, CampAttr, ugcBiz);
                break;

            case UGCCampAttr.enemy:
                Singleton<UGCCastleEditMgr>.Instance.EnterUGCCastleEdit(MapId, OpponentMapLevel, CampAttr, ugcBiz);
                break;

            default:
                break;
        }
        DungeonStage.LoadDungeon((int)EDungeonType.UGCMode, null, null);
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
    }

    /// <summary>
    /// Saves only in defense mode and only when the defense form is dirty; attack mode does
    /// nothing.
    /// </summary>
    public void RequestSaveDeployInfo(Action _callBack)
    {
        if (ugcBiz.GetCurMode() == UGCCardSettingMode.UGCCardSettingDef )
        {
            if (ugcBiz.IsDefFormDirty() )
            {
                ugcBiz.SaveDefenderFormToServer(null);
            }
        }
    }
}
