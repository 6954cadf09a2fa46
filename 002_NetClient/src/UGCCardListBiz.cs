/*
 * Builds and sorts lists of the player's cards from the cultivate model for list and handbook
 * views. It also relays the model's upgrade events. The constructor subscribes to the model's
 * monster and tile upgrade events, and OnDispose removes those handlers. Monster cards come from
 * the monster id list. Tile cards come from the tile id list and are split into traps/barriers and
 * turrets by their reference data's building type. TryGetCardSet applies the upgrade-oriented
 * sort, while TryGetHandBookCardSet applies a plain level, rarity and id sort. CardInfo is a value
 * snapshot of type, id, level and shard count, taken when the list is built.
 */
using System.Collections.Generic;
using System;

public class UGCCardListBiz : CatBizBase
{
    private Action<bool> upgradeCallBack;
    private UGCCultivateModel cultivateModel;

    /// <summary>
    /// Raised with the card id whenever the model reports a monster card upgrade;
    /// UGCTileUpgradeEvent does the same for tiles.
    /// </summary>
    public event UGCCardListHandler UGCMonsterUpgradeEvent;
    public event UGCCardListHandler UGCTileUpgradeEvent;

    public UGCCardListBiz(Category _category)
    {
        currentCategory = _category;

        // Subscriptions are removed when the window disposes this biz on close.
        cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
        cultivateModel.MonsterCardUpgradeEvent += OnMonsterUpgrade;
        cultivateModel.TileCardUpgradeEvent += OnTileUpgrade;   
    }

    public Category currentCategory { get; private set; }

    protected override void OnDispose()
    {
        cultivateModel.MonsterCardUpgradeEvent -= OnMonsterUpgrade;
        cultivateModel.TileCardUpgradeEvent -= OnTileUpgrade;
        base.OnDispose();
    }

    public void SwitchCategory(Category _category)
    {
        currentCategory = _category;
    }

    /// <summary>
    /// Every known category returns true, even when its list is empty; only an unlisted category
    /// yields null and false.
    /// </summary>
    public bool TryGetCardSet(Category _category, out List<CardInfo> _cardList)
    {
        switch (_category)
        {
            case Category.All:
                _cardList = GetAllCard();
                SortCard(_cardList);
                return true;

            case Category.Monster:
                _cardList = GetAllMonsterCard();
                SortCard(_cardList);
                return true;

            case Category.Trap:
                _cardList = GetAllTrapCard();
                SortCard(_cardList);
                return true;

            case Category.Turret:
                _cardList = GetAllTurretCard();
                SortCard(_cardList);
                return true;

            default:
                _cardList = null;
                return false;
        }
    }

    /// <summary>
    /// Returns true only when at least one card exists. The list itself is always a new instance,
    /// so it is not null even on false.
    /// </summary>
    public bool TryGetHandBookCardSet(out List<CardInfo> _cardList)
    {
        _cardList = GetAllCard();
        SortHandBookCard(_cardList);
        return _cardList != null && _cardList.Count > 0;
    }

    /// <summary>
    /// One card's current level and shards from the cultivate model; false when the player does
    /// not hold it.
    /// </summary>
    public bool TryGetCardInfo(CardType _type, int _id, out CardInfo _cardInfo)
    {
        switch (_type)
        {
            case CardType.Monster:
                UGCMonster monster;
                if (cultivateModel.TryGetMonster(_id, out monster))
                {
                    _cardInfo = new CardInfo(CardType.Monster, monster.id, monster.level, cultivateModel.GetMonsterFrag(_id));
                    return true;
                }
                break;

            case CardType.Tile:
                UGCTile tile;
                if (cultivateModel.TryGetTile(_id, out tile))
                {
                    _cardInfo = new CardInfo(CardType.Tile, tile.id, tile.level, cultivateModel.GetTileFrag(_id));
                    return true;
                }
                break;
        }
        // On failure the out value still carries the requested type and id, with level and shards
        // both 0.
        _cardInfo = new CardInfo(_type, _id, 0, 0);
        return false;
    }

    /// <summary>
    /// Counts raw ids in both model lists, so it includes tiles of every building type and ids that
    /// TryGetMonster or TryGetTile would reject.
    /// </summary>
    public int GetCardTotalCount()
    {
        int totalCount = cultivateModel.GetMonsterList().Count;
        totalCount += cultivateModel.GetTileList().Count;
        return totalCount;
    }

    public int GetCardCollectCondition(UGCCardGroupType _type)
    {
        return cultivateModel.GetCardCollectCondition(_type);
    }

    /// <summary>
    /// The combined order is all monsters, then traps and barriers, then turrets. Tiles of any
    /// other building type are in none of these lists.
    /// </summary>
    List<CardInfo> GetAllCard()
    {
        List<CardInfo> _cardInfoList = new List<CardInfo>();

        _cardInfoList.AddRange(GetAllMonsterCard());

        _cardInfoList.AddRange(GetAllTrapCard());

        _cardInfoList.AddRange(GetAllTurretCard());

        return _cardInfoList;
    }

    List<CardInfo> GetAllMonsterCard()
    {
        List<CardInfo> _cardInfoList = new List<CardInfo>();

        UGCMonster monster;

        List<int> monsterIDList = cultivateModel.GetMonsterList();

        for (int i = 0; i < monsterIDList.Count; i++)
        {
            // Ids the model cannot resolve to a monster are skipped.
            if (cultivateModel.TryGetMonster(monsterIDList[i], out monster))
            {
                _cardInfoList.Add(new CardInfo(CardType.Monster, monster.id, monster.level, cultivateModel.GetMonsterFrag(monsterIDList[i])));
            }
        }

        return _cardInfoList;
    }

    List<CardInfo> GetAllTrapCard()
    {
        List<CardInfo> _cardInfoList = new List<CardInfo>();

        UGCTile tile;

        RefUGCTrap refTile;

        List<int> tileIDList = cultivateModel.GetTileList();

        for (int i = 0; i < tileIDList.Count; i++)
        {
            if (cultivateModel.TryGetTile(tileIDList[i], out tile))
            {
                refTile = RefUGCTrap.GetRefData(tile.id, tile.level);
                // Only TRAP and BARRIER tiles are kept, so turrets are left to GetAllTurretCard.
                if (refTile.tileType != UGC_BUILDING_TYPE.TRAP && refTile.tileType != UGC_BUILDING_TYPE.BARRIER)
                {
                    continue;
                }

                _cardInfoList.Add(new CardInfo(CardType.Tile, tile.id, tile.level, cultivateModel.GetTileFrag(tileIDList[i])));
            }
        }

        return _cardInfoList;
    }

    List<CardInfo> GetAllTurretCard()
    {
        List<CardInfo> _cardInfoList = new List<CardInfo>();

        UGCTile tile;

        RefUGCTrap refTile;

        List<int> tileIDList = cultivateModel.GetTileList();

        for (int i = 0; i < tileIDList.Count; i++)
        {
            if (cultivateModel.TryGetTile(tileIDList[i], out tile))
            {
                refTile = RefUGCTrap.GetRefData(tile.id, tile.level);
                if (refTile.tileType != UGC_BUILDING_TYPE.TURRET)
                {
                    continue;
                }

                _cardInfoList.Add(new CardInfo(CardType.Tile, tile.id, tile.level, cultivateModel.GetTileFrag(tileIDList[i])));
            }
        }

        return _cardInfoList;
    }

    /// <summary>
    /// The comparator ranks in this order: newly activatable (level 0 or below with enough shards),
    /// then upgradable, then higher level, higher rarity and higher id. Example: a level-0 card
    /// with 10 shards against a cost of 10 is newly activatable, so it sorts ahead of a level-3
    /// card with 50 shards against a cost of 20, which is only upgradable.
    /// </summary>
    void SortCard(List<CardInfo> _cardInfoList)
    {
        _cardInfoList.Sort((a, b) =>
        {
            bool isUpgradableA = CheckUpgradable(a);
            bool isUpgradableB = CheckUpgradable(b);

            // A card counts as new only when it is unowned (level at most 0) and already has
            // enough shards to activate.
            bool isNewlyA = a.level <= 0 ? isUpgradableA : false;
            bool isNewlyB = b.level <= 0 ? isUpgradableB : false;

            if ( isNewlyA && !isNewlyB)
                return -1;
            else if ( !isNewlyA && isNewlyB)
                return 1;

            if (isUpgradableA && !isUpgradableB)
                return -1;
            else if (!isUpgradableA && isUpgradableB)
                return 1;

            // Within the same new/upgradable standing, higher levels come first.
            if (a.level > b.level)
                return -1;
            else if (a.level < b.level)
                return 1;

            int aQuality = GetCardQuality(a);
            int bQuality = GetCardQuality(b);

            if (aQuality > bQuality)
                return -1;
            else if (aQuality < bQuality)
                return 1;

            if (a.id > b.id)
                return -1;
            else if (a.id < b.id)
                return 1;
            else
                return 0;
        });
    }

    /// <summary>
    /// The handbook order ignores shards: cards are sorted by level descending, then rarity
    /// descending, then id descending.
    /// </summary>
    void SortHandBookCard(List<CardInfo> _cardInfoList)
    {
        _cardInfoList.Sort((a, b) =>
        {
            if (a.level > b.level)
                return -1;
            else if (a.level < b.level)
                return 1;

            int aQuality = GetCardQuality(a);
            int bQuality = GetCardQuality(b);

            if (aQuality > bQuality)
                return -1;
            else if (aQuality < bQuality)
                return 1;

            if (a.id > b.id)
                return -1;
            else if (a.id < b.id)
                return 1;
            else
                return 0;
        });
    }

    /// <summary>
    /// Checks only the shard count against the reference cost for the card's current level. Gold
    /// and level caps are not considered here, unlike UGCCardUpgradeBiz.CheckUpgradable.
    /// </summary>
    bool CheckUpgradable(CardInfo _cardInfo)
    {
        switch (_cardInfo.type)
        {
            case CardType.Monster:
                RefMosterCard monster = RefMosterCard.GetRefData(_cardInfo.id, _cardInfo.level);
                return _cardInfo.frag >= monster.cardCost;

            case CardType.Tile:
                RefUGCTrap refTile = RefUGCTrap.GetRefData(_cardInfo.id, _cardInfo.level);
                return _cardInfo.frag >= refTile.shardCost;

            default:
                return false;
        }
    }

    /// <summary>
    /// Rarity from reference data at the card's current level; an unknown type returns 0, which
    /// sorts it after any card with positive rarity.
    /// </summary>
    int GetCardQuality(CardInfo _cardInfo)
    {
        switch (_cardInfo.type)
        {
            case CardType.Monster:
                RefMosterCard monster = RefMosterCard.GetRefData(_cardInfo.id, _cardInfo.level);
                return monster.cardRare;

            case CardType.Tile:
                RefUGCTrap refTile = RefUGCTrap.GetRefData(_cardInfo.id, _cardInfo.level);
                return refTile.cardRare;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Forwards the model's event to this biz's own subscribers. Nothing happens when no subscriber
    /// is attached.
    /// </summary>
    void OnMonsterUpgrade( int _id )
    {
        if( UGCMonsterUpgradeEvent != null )
        {
            UGCMonsterUpgradeEvent( _id );
        }
    }

    void OnTileUpgrade(int _id)
    {
        if( UGCTileUpgradeEvent != null )
        {
            UGCTileUpgradeEvent( _id );
        }
    }

    public enum Category
    {
        All,
        Monster,
        Trap,
        Turret,
    }

    /// <summary>
    /// A struct, so every copy handed out is independent; changing a list element's fields does not
    /// touch the model.
    /// </summary>
    public struct CardInfo
    {
        public CardType type;
        public int id;
        public int level;
        /// <summary>
        /// Shards held for this card, compared against cardCost or shardCost to decide whether it
        /// can be upgraded.
        /// </summary>
        public int frag;

        public CardInfo(CardType _type, int _id, int _level, int _frag)
        {
            this.type = _type;
            this.id = _id;
            this.level = _level;
            this.frag = _frag;
        }
    }

    public enum CardType
    {
        Monster,
        Tile,
    }

    public delegate void UGCCardListHandler(int _id);
}
