/*
 * Tracks one card on an upgrade screen and sends activate or upgrade requests to the cultivate
 * model for it. The constructor snapshots the card and its level caps and computes whether it can
 * be upgraded. RequestMonsterUpgrade or RequestTileUpgrade then sets a busy flag and sends one
 * request. The matching callback clears the flag, reloads the card from the model on success,
 * recomputes upgradable and calls the caller's callback. After a reconnect, the card is reloaded
 * the same way and OnReconnectEvent is raised.
 */
using System;
using UnityEngine;

public class UGCCardUpgradeBiz : CatBizBase
{
    private Action<bool> monsterUpgradeCallBack;
    private Action<bool> tileUpgradeCallBack;
    private UGCCultivateModel cultivateModel;
    /// <summary>
    /// True while a request is waiting for its reply. Further requests are ignored until a callback
    /// or a reconnect clears it.
    /// </summary>
    private bool isServerQuiring;

    public event UGCCardUpgradeBizHandler OnReconnectEvent;

    public UGCCardUpgradeBiz(UGCCardListBiz.CardInfo _cardInfo, bool _viewTeamAttribute)
    {
        cardInfo = _cardInfo;
        this.viewTeamAttribute = _viewTeamAttribute;
        cultivateModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();

        // The absolute cap is the castle's maximum level times the per-level factor. The current
        // cap uses the castle's present level, for example castle level 3 with a factor of 5 gives
        // a limitLevel of 15. Both values are fixed at construction, while castleLevel reads the
        // model live.
        maxLevel = Singleton<GeneralDefine>.Instance.ugcCastleMaxLevel * Singleton<GeneralDefine>.Instance.ugcCardMaxLevelFix;
        limitLevel = cultivateModel.castleData.level * Singleton<GeneralDefine>.Instance.ugcCardMaxLevelFix;

        int errorCode = 0;
        upgradable = CheckUpgradable(cardInfo, out errorCode);
    }

    public UGCCardListBiz.CardInfo cardInfo { get; private set; }
    public int castleLevel { get { return cultivateModel.castleData.level; } }
    public int maxLevel { get; private set; }
    public int limitLevel { get; private set; }
    public bool upgradable { get; private set; }
    public bool viewTeamAttribute { get; private set; }

    /// <summary>
    /// Shards needed for the next step at the card's current level. An unknown card type gives 0.
    /// </summary>
    public int CalculateShardNeed()
    {
        int shardNeed = 0;

        switch (cardInfo.type)
        {
            case UGCCardListBiz.CardType.Monster:
                RefMosterCard monster = RefMosterCard.GetRefData(cardInfo.id, cardInfo.level);
                shardNeed = monster.cardCost;
                break;

            case UGCCardListBiz.CardType.Tile:
                RefUGCTrap refTile = RefUGCTrap.GetRefData(cardInfo.id, cardInfo.level);
                shardNeed = refTile.shardCost;
                break;
        }

        return shardNeed;
    }

    /// <summary>
    /// Checks run in order, and the first failure sets the code: 1 when the card is at the absolute
    /// maximum, 4 when it is at the current castle cap, 2 when shards are short, 3 when gold is
    /// short. The caps are recomputed on each call, so this static version reflects the current
    /// castle level.
    /// </summary>
    public static bool CheckUpgradable(UGCCardListBiz.CardInfo _cardInfo, out int _error)
    {
        _error = 0;

        int maxLevel = Singleton<GeneralDefine>.Instance.ugcCastleMaxLevel * Singleton<GeneralDefine>.Instance.ugcCardMaxLevelFix;
        int limitLevel = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>().castleData.level * Singleton<GeneralDefine>.Instance.ugcCardMaxLevelFix;

        if (_cardInfo.level >= maxLevel)
        {
            _error = 1;
            return false;
        }

        // Example: with a factor of 5 and castle level 3, a card at level 15 fails here with 4,
        // even if it has enough shards.
        if (_cardInfo.level >= limitLevel)
        {
            _error = 4;
            return false;
        }

        int cardNeed = 0;

        switch (_cardInfo.type)
        {
            case UGCCardListBiz.CardType.Monster:
                RefMosterCard monster = RefMosterCard.GetRefData(_cardInfo.id, _cardInfo.level);
                cardNeed = monster.cardCost;
                break;

            case UGCCardListBiz.CardType.Tile:
                RefUGCTrap refTile = RefUGCTrap.GetRefData(_cardInfo.id, _cardInfo.level);
                cardNeed = refTile.shardCost;
                break;
        }

        if (cardNeed > _cardInfo.frag)
        {
            _error = 2;
            return false;
        }

        int goldNeed = 0;
        // Gold is read from the currency data at the moment of the check, so the result can change
        // without any change to the card.
        int currentGold = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);

        switch (_cardInfo.type)
        {
            case UGCCardListBiz.CardType.Monster:
                RefMosterCard monsterCard = RefMosterCard.GetRefData(_cardInfo.id, _cardInfo.level);
                goldNeed = monsterCard.costNum;
                break;

            case UGCCardListBiz.CardType.Tile:
                RefUGCTrap refTile = RefUGCTrap.GetRefData(_cardInfo.id, _cardInfo.level);
                goldNeed = refTile.costGold;
                break;
        }

        if (goldNeed > currentGold)
        {
            _error = 3;
            return false;
        }

        return true;
    }

    /// <summary>
    /// A call made while another request is pending returns at once, and its callback is never
    /// called.
    /// </summary>
    public void RequestMonsterUpgrade(Action<bool> _callBack)
    {
        if (isServerQuiring)
        {
            return;
        }

        isServerQuiring = true;

        // A card at level 0 or below is unowned, so it is activated rather than upgraded.
        if (cardInfo.level <= 0)
        {
            monsterUpgradeCallBack = _callBack;
            cultivateModel.RequestMonsterActive(cardInfo.id, MonsterUpgradeCallBack);
        }
        else
        {
            monsterUpgradeCallBack = _callBack;
            cultivateModel.RequestMonsterUpgrade(cardInfo.id, MonsterUpgradeCallBack);
        }
    }

    public void RequestTileUpgrade(Action<bool> _callBack)
    {
        if (isServerQuiring)
        {
            return;
        }

        isServerQuiring = true;

        if (cardInfo.level <= 0)
        {
            tileUpgradeCallBack = _callBack;
            cultivateModel.RequestTileActive(cardInfo.id, TileUpgradeCallBack);
        }
        else
        {
            tileUpgradeCallBack = _callBack;
            cultivateModel.RequestTitleUpgrade(cardInfo.id, TileUpgradeCallBack);
        }
    }

    /// <summary>
    /// The busy flag is cleared before anything else, so the caller's callback may start a new
    /// request.
    /// </summary>
    void MonsterUpgradeCallBack(bool _ok)
    {
        isServerQuiring = false;

        if (_ok)
        {
            UGCMonster monster;

            if (cultivateModel.TryGetMonster(cardInfo.id, out monster))
            {
                // On success the card is re-read from the model, so cardInfo and upgradable are
                // already updated when the caller's callback runs. If the monster cannot be found,
                // the old snapshot is kept.
                cardInfo = new UGCCardListBiz.CardInfo(cardInfo.type, monster.id, monster.level, cultivateModel.GetMonsterFrag(cardInfo.id));
            }

            int error = 0;
            upgradable = CheckUpgradable(cardInfo, out error);
        }

        // On failure the caller is still called with false, and the card snapshot is left
        // unchanged.
        if (monsterUpgradeCallBack != null)
        {
            monsterUpgradeCallBack(_ok);
        }
    }

    void TileUpgradeCallBack(bool _ok)
    {
        isServerQuiring = false;

        if (_ok)
        {
            UGCTile tile;
            if (cultivateModel.TryGetTile(cardInfo.id, out tile))
            {
                cardInfo = new UGCCardListBiz.CardInfo(cardInfo.type, tile.id, tile.level, cultivateModel.GetTileFrag(cardInfo.id));
            }

            int error = 0;
            upgradable = CheckUpgradable(cardInfo, out error);
        }

        if (tileUpgradeCallBack != null)
        {
            tileUpgradeCallBack(_ok);
        }
    }

    /// <summary>
    /// The busy flag is cleared, because a reply to a request sent before the reconnect may never
    /// arrive. Listeners are told only after the card and upgradable have been refreshed.
    /// </summary>
    protected override void OnAfterReconnected()
    {
        base.OnAfterReconnected();

        isServerQuiring = false;

        switch (cardInfo.type)
        {
            case UGCCardListBiz.CardType.Monster:
                UGCMonster monster;
                if (cultivateModel.TryGetMonster(cardInfo.id, out monster))
                {
                    cardInfo = new UGCCardListBiz.CardInfo(cardInfo.type, monster.id, monster.level, cultivateModel.GetMonsterFrag(monster.id));
                }
                break;
            case UGCCardListBiz.CardType.Tile:
                UGCTile tile;
                if (cultivateModel.TryGetTile(cardInfo.id, out tile))
                {
                    cardInfo = new UGCCardListBiz.CardInfo(cardInfo.type, tile.id, tile.level, cultivateModel.GetTileFrag(tile.id));
                }
                break;
        }

        int error = 0;
        upgradable = CheckUpgradable(cardInfo, out error);

        if (OnReconnectEvent != null)
        {
            OnReconnectEvent();
        }
    }

    public delegate void UGCCardUpgradeBizHandler();
}
