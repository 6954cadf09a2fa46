using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 英雄继承
/// One hero (the sender) hands its level, skills, unique weapon, break and rank, scaled
/// by the rate of the paid currency, to another (the accepter). Holds the two choices and the
/// currency, checks them and sends the request.
/// </summary>
public class HeroInheritBiz : CatBizBase
{
    /// <summary>
    /// Where the sender stands now, for the confirm text.
    /// </summary>
    public enum HeroState
    {
        None,                               //空闲
        AreaDefense,                        //竞技场防守
        UGCCastleStation,                   //城堡驻守
        UGCResIslandStation,                //资源岛驻守
        AreaDefenseAndUGCCastleStation,
        AreaDefenseAndUGCResIslandStation,
    }

    /// <summary>
    /// 继承方式
    /// As the server's type byte: 1 diamond, 2 gold.
    /// </summary>
    public enum InhertType
    {
        Diamond = 1,
        Gold = 2,
    }

    public enum CandidateType
    {
        Sender,     //传承者
        Accepter,   //被传承者
    }

    /// <summary>
    /// The values an inherit moves, for one hero.
    /// </summary>
    public struct HeroInheritData
    {
        public int heroId;
        public int level;
        public int specialSkill;
        public int mobaSkill01;
        public int mobaSkill02;
        public int rageSkill;
        public int weaponLevel;
        public int breakLevel;
        public int rankLevel;
    }

    /// <summary>
    /// The accepter after the inherit and what the server gave back.
    /// </summary>
    public class HeroInheritResult
    {
        public HeroInheritData to;
        public List<Reward> refundList = new List<Reward>();
    }

    /// <summary>
    /// One hero of a choice list.
    /// </summary>
    public class CandidateInfo
    {
        public int heroId;
        public CandidateType type;
        public bool isActived;
        public bool isSelected;
    }

    public event Action SenderSelectEvent;
    public event Action AccepterSelectEvent;
    public event Action inheritTypeChangeEvent;

    /// <summary>
    /// 传承英雄
    /// 0 while none is chosen.
    /// </summary>
    public int heroFrom { get; private set; }
    /// <summary>
    /// 被传承英雄
    /// 0 while none is chosen.
    /// </summary>
    public int heroTo { get; private set; }
    /// <summary>
    /// The accepter as it was before the last inherit.
    /// </summary>
    public HeroInheritData refHeroInheritData { get; private set; }

    private InhertType m_InhertType;
    public InhertType inhertType
    {
        get { return m_InhertType; }
        set
        {
            m_InhertType = value;
            if (inheritTypeChangeEvent != null)
            {
                inheritTypeChangeEvent();
            }
        }
    }

    private Action<bool, HeroInheritResult> heroInheritCallBack;

    public HeroInheritBiz()
    {
        heroFrom = 0;
        heroTo = 0;
        m_InhertType = InhertType.Diamond;
    }

    #region 选择
    /// <summary>
    /// Senders are the owned heroes; accepters every hero whose quality the chosen sender may hand
    /// to (RefHeroInheritLimit). The hero chosen on the other side is left out. False when the
    /// list is empty.
    /// </summary>
    public bool TryGetCandidateList(CandidateType _type, out List<CandidateInfo> _list)
    {
        _list = new List<CandidateInfo>();
        List<int> _heroList = HeroModule.BizHero.SortOriginalHeroList();
        for (int i = 0; i < _heroList.Count; i++)
        {
            int _heroId = _heroList[i];
            bool _actived = HeroModule.BizHero.IsHeroActived(_heroId);
            if (_type == CandidateType.Sender)
            {
                if (!_actived || _heroId == heroTo)
                {
                    continue;
                }
            }
            else
            {
                if (_heroId == heroFrom || (heroFrom != 0 && !IsQualityAllowed(heroFrom, _heroId)))
                {
                    continue;
                }
            }
            CandidateInfo _info = new CandidateInfo();
            _info.heroId = _heroId;
            _info.type = _type;
            _info.isActived = _actived;
            _info.isSelected = _heroId == (_type == CandidateType.Sender ? heroFrom : heroTo);
            _list.Add(_info);
        }
        return _list.Count > 0;
    }

    /// <summary>
    /// Takes a hero from a choice list. A sender no longer allowed to hand to the accepter clears
    /// the accepter.
    /// </summary>
    public void SelectCandidate(CandidateInfo _info)
    {
        if (_info.type == CandidateType.Sender)
        {
            heroFrom = _info.heroId;
            if (heroTo != 0 && (heroTo == heroFrom || !IsQualityAllowed(heroFrom, heroTo)))
            {
                heroTo = 0;
                if (AccepterSelectEvent != null)
                {
                    AccepterSelectEvent();
                }
            }
            if (SenderSelectEvent != null)
            {
                SenderSelectEvent();
            }
        }
        else
        {
            heroTo = _info.heroId;
            if (AccepterSelectEvent != null)
            {
                AccepterSelectEvent();
            }
        }
    }

    /// <summary>
    /// True when RefHeroInheritLimit lets a hero of _from's quality hand to one of _to's.
    /// </summary>
    private bool IsQualityAllowed(int _from, int _to)
    {
        RefHeroInheritLimit _limit = RefHeroInheritLimit.GetRefData(GetQuality(_from));
        return _limit != null && _limit.receiveQuality.Contains(GetQuality(_to));
    }

    private int GetQuality(int _heroId)
    {
        RefHeroStar _refStar = RefHeroStar.GetRefData(_heroId);
        return _refStar == null ? 0 : _refStar.quality;
    }
    #endregion

    #region 检查
    /// <summary>
    /// The cost comes from the sender's star and rank (RefHeroInherit); 0 without a sender.
    /// </summary>
    public int GetDiamondCost()
    {
        RefHeroInherit _cost = GetCostData();
        return _cost == null ? 0 : _cost.costDiamond;
    }

    public int GetGoldCost()
    {
        RefHeroInherit _cost = GetCostData();
        return _cost == null ? 0 : _cost.costGold;
    }

    private RefHeroInherit GetCostData()
    {
        if (heroFrom == 0)
        {
            return null;
        }
        HeroModule.BoHeroInfoStruct _hero = HeroModule.BizHero.GetBoHeroData(heroFrom);
        return RefHeroInherit.GetRefData(_hero.starLevel, _hero.rankLevel);
    }

    /// <summary>
    /// _errorId: 1 no sender, 2 no accepter, 4 the accepter is not owned, 5 the pair is refused
    /// (same hero, or the sender's quality may not hand to the accepter's), 3 too few diamonds,
    /// 6 too little gold; 0 when the inherit can go.
    /// </summary>
    public bool CheckInheritable(out int _errorId)
    {
        if (heroFrom == 0)
        {
            _errorId = 1;
            return false;
        }
        if (heroTo == 0)
        {
            _errorId = 2;
            return false;
        }
        if (!HeroModule.BizHero.IsHeroActived(heroTo))
        {
            _errorId = 4;
            return false;
        }
        if (heroFrom == heroTo || !HeroModule.BizHero.IsHeroActived(heroFrom) || !IsQualityAllowed(heroFrom, heroTo))
        {
            _errorId = 5;
            return false;
        }
        if (inhertType == InhertType.Diamond)
        {
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < GetDiamondCost())
            {
                _errorId = 3;
                return false;
            }
        }
        else if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) < GetGoldCost())
        {
            _errorId = 6;
            return false;
        }
        _errorId = 0;
        return true;
    }

    /// <summary>
    /// Whether the hero defends in the arena and whether it is stationed at the player's UGC castle
    /// or on one of the player's resource islands.
    /// </summary>
    public HeroState QueryHeroState(int _heroId)
    {
        AsyncArenaModel _arenaModel = Singleton<PersistentMgr>.Instance.GetInterface<AsyncArenaModel>();
        bool _areaDefense = _arenaModel != null && _arenaModel.GetMyTeamList() != null && _arenaModel.GetMyTeamList().Contains(_heroId);

        UGCWarModel _warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
        bool _castleStation = _warModel != null && _heroId > 0 && _warModel.GetMyDefendStationHero() == _heroId;

        bool _resIslandStation = false;
        WorldMapModel _worldMapModel = Singleton<PersistentMgr>.Instance.GetInterface<WorldMapModel>();
        if (_worldMapModel != null)
        {
            List<int> _islandKeys = _worldMapModel.GetUGCIslandKeyList();
            WorldMapModel.UGCIsland _island = null;
            for (int i = 0; i < _islandKeys.Count; i++)
            {
                if (_worldMapModel.TryGetUGCIslandInfo(_islandKeys[i], out _island) && _island.islandType == WorldMapModel.IslandType.UgcResIsland)
                {
                    WorldMapModel.UgcResIslandInfo _resIsland = _island as WorldMapModel.UgcResIslandInfo;
                    if (_resIsland.belongType == WorldMapModel.IslandBelongType.Myself && _resIsland.garrisonedHero && _resIsland.heroId == _heroId)
                    {
                        _resIslandStation = true;
                        break;
                    }
                }
            }
        }

        if (_areaDefense)
        {
            if (_castleStation)
            {
                return HeroState.AreaDefenseAndUGCCastleStation;
            }
            if (_resIslandStation)
            {
                return HeroState.AreaDefenseAndUGCResIslandStation;
            }
            return HeroState.AreaDefense;
        }
        if (_castleStation)
        {
            return HeroState.UGCCastleStation;
        }
        if (_resIslandStation)
        {
            return HeroState.UGCResIslandStation;
        }
        return HeroState.None;
    }
    #endregion

    #region 请求
    public void RequestHeroInherit(Action<bool, HeroInheritResult> _callBack)
    {
        heroInheritCallBack = _callBack;
        ProtoSender.Send_HeroInherit(inhertType == InhertType.Diamond, heroFrom, heroTo, OnRecv_HeroInherit);
    }

    /// <summary>
    /// The server sends both heroes as they are now; both are loaded, the accepter's old values
    /// kept for the result window.
    /// </summary>
    private void OnRecv_HeroInherit(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        bool _ok = false;
        HeroInheritResult _result = null;
        switch (_protoRecv.InCode)
        {
            case InCodes.HeroInheritOk:
                HeroInheritOk _inheritOk = new HeroInheritOk();
                _protoRecv.UnPack(_inheritOk);
                refHeroInheritData = MakeInheritData(_inheritOk._herit_to_hero._hero_id);
                HeroModule.BizHero.ReInstallWithInheritResult(_inheritOk._herit_from_hero);
                HeroModule.BizHero.ReInstallWithInheritResult(_inheritOk._herit_to_hero);

                _result = new HeroInheritResult();
                _result.to = MakeInheritData(_inheritOk._herit_to_hero._hero_id);
                for (int i = 0; i < _inheritOk._gain._item_set.Count; i++)
                {
                    _result.refundList.Add(new Reward(_inheritOk._gain._item_set[i]._item_id, 0, (int)_inheritOk._gain._item_set[i]._quantity));
                }
                for (int i = 0; i < _inheritOk._gain._equip_set.Count; i++)
                {
                    _result.refundList.Add(new Reward(_inheritOk._gain._equip_set[i]._item_id, 0, 1));
                }
                Singleton<ItemManager>.Instance.AddEquipList(_inheritOk._gain._equip_set);
                _ok = true;
                break;
            default:
                CatDebugger.Log(string.Format("英雄继承失败 : {0}", _protoRecv.InCode));
                break;
        }
        if (heroInheritCallBack != null)
        {
            Action<bool, HeroInheritResult> _callBack = heroInheritCallBack;
            heroInheritCallBack = null;
            _callBack(_ok, _result);
        }
    }

    private HeroInheritData MakeInheritData(int _heroId)
    {
        HeroModule.BoHeroInfoStruct _hero = HeroModule.BizHero.GetBoHeroData(_heroId);
        SkillTrainData _skill = HeroModule.BizHero.GetHeroSkillTrainData(_heroId);
        HeroInheritData _data = new HeroInheritData();
        _data.heroId = _heroId;
        _data.level = _hero.level;
        _data.specialSkill = _skill.specialLevel;
        _data.mobaSkill01 = _skill.mobaLevel01;
        _data.mobaSkill02 = _skill.mobaLevel02;
        _data.rageSkill = _skill.rageLevel01;
        _data.weaponLevel = _hero.uniqueWeaponLevel;
        _data.breakLevel = _hero.breakLevel;
        _data.rankLevel = _hero.rankLevel;
        return _data;
    }
    #endregion
}
