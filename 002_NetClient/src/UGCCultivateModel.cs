/*
 * Keeps the client-side state of the cultivation screen: the level of each monster and tile card,
 * per-group collection counters, the castle's level and experience, and the red-dot and receivable
 * flags the UI reads. Init must run first; it seeds the known cards at level 0 from the reference
 * tables and subscribes to shard stack changes and three server notifications, which Unit removes.
 * Each Request method stores its caller's callback in one field per request kind and sends one
 * message. The matching private handler unpacks the reply, updates the dictionaries, castle data
 * or flags, reruns the red-dot tests where relevant, then invokes the stored callback and, for all
 * kinds but the query, raises a public event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetClient;

public class UGCCultivateModel : IPersistent 
{
    public UGCCultivateModel()
    {
    }

    /// <summary>
    /// Card id to monster card. Init adds one entry per reference monster card at level 0, so the
    /// keys cover unowned monsters too and server data only overwrites values.
    /// </summary>
    private Dictionary<int, UGCMonster> monsterDict;
    
    /// <summary>
    /// Trap id to tile card, seeded like the monsters; ParseServerCardInfo uses the same trap id
    /// list to decide which dictionary a server card lands in.
    /// </summary>
    private Dictionary<int, UGCTile> tileDict;
    
    /// <summary>
    /// Card_Collect counts cards whose level is above 0; every other group holds the summed levels
    /// of its cards. ParseServerCardInfo rebuilds it in full, and the reply handlers then add to it
    /// in steps of 1.
    /// </summary>
    private Dictionary<UGCCardGroupType, int> cardCollectionDict;

    #region Callback
    /// <summary>
    /// One slot per request kind, replaced on every request, so a second request of the same kind
    /// sent before the reply makes the reply go to the newer caller only.
    /// </summary>
    Action<bool> queryCultivateFormInfoCallBack;
    Action<bool> castleUpgradeCallBack;
    Action<bool> monsterActiveCallBack;
    Action<bool> monsterCardUpgradeCallBack;
    Action<bool> tileActiveCallBack;
    Action<bool> tileUpgradeCallBack;
    /// <summary>
    /// The int is the collected cloud iron amount on success and 0 on failure.
    /// </summary>
    Action<bool, int> collectCloudIronCallBack;
    /// <summary>
    /// Receives the unpacked reply on success and null on failure.
    /// </summary>
    Action<bool, UgcGetResIslandProduceOk> collectResourceIslandCallBack;
    #endregion


    #region Events
    /// <summary>
    /// Raised with the card id after both activation and upgrade of a monster; TileCardUpgradeEvent
    /// does the same for tiles.
    /// </summary>
    public event Action<int> MonsterCardUpgradeEvent;
    public event Action<int> TileCardUpgradeEvent;
    public event Action CastleUpgradeEvent;
    /// <summary>
    /// Raised when a notification flips cloudIronReceivable and after every successful collection.
    /// </summary>
    public event Action CloudIconReciveEvent;
    public event Action ResourceReciveEvent;
    /// <summary>
    /// Raised at the end of every TestCastleUpgradable and TestAnyCardUpgradable run, even when no
    /// flag changed.
    /// </summary>
    public event Action RedpointUpdateEvent;
    #endregion

    #region Properties
    /// <summary>
    /// Null until the query reply or an UpdateCastleNotify arrives; TestCastleUpgradable reads its
    /// level and experience.
    /// </summary>
    public UGCCastleData castleData { get; private set; }

    /// <summary>
    /// True when either castleUpgradeRedpoint or cardUpgradeRedpoint is true. The query reply first
    /// copies the server flag here, but the two test methods run right after and overwrite it with
    /// that combination.
    /// </summary>
    public bool castleRedpoint { get; private set; }

    public bool castleUpgradeRedpoint { get; private set; }

    public bool cardUpgradeRedpoint { get; private set; }

    /// <summary>
    /// Public setters; the collect handlers clear these and OnResourceGainableNotify sets them from
    /// the server.
    /// </summary>
    public bool cloudIronReceivable { get; set; }

    public bool resourceReceivable { get; set; }
    #endregion

    #region Services

    /// <summary>
    /// Recreating the dictionaries drops any earlier card state, so this runs before any request or
    /// parse.
    /// </summary>
    public void Init()
    {
        monsterDict = new Dictionary<int, UGCMonster>();
        tileDict = new Dictionary<int, UGCTile>();
        cardCollectionDict = new Dictionary<UGCCardGroupType, int>();

        // Every reference monster starts at level 0, so GetMonsterList also returns cards the
        // player doesn't own yet.
        List<RefMosterCard> monsterList = RefMosterCard.GetAllCardList();
        for (int i = 0; i < monsterList.Count; i++)
        {
            monsterDict[monsterList[i].cardId] = new UGCMonster(monsterList[i].cardId, 0);
        }

        List<int> tileList = RefUGCTrap.GetTrapIdList();
        for (int i = 0; i < tileList.Count; i++)
        {
            tileDict[tileList[i]] = new UGCTile(tileList[i],0);
        }


        // Shard stack changes rerun the card red-dot test; the three notifications update
        // receivable flags, castle data and newly gained cards.
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += OnItemStackChange;
        LogicSession.Instance.RegNotifyHandler(InCodes.UgcResourceGainableNotify, OnResourceGainableNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateCastleNotify, OnCastleExpChange);
        LogicSession.Instance.RegNotifyHandler(InCodes.UgcGainCardsNotify, OnGetNewCard);
    }

    /// <summary>
    /// Reverses the four subscriptions made in Init; the dictionaries, castle data and flags are
    /// left as they are.
    /// </summary>
    public void Unit()
    {
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= OnItemStackChange;
        LogicSession.Instance.UnregNotifyHandler(InCodes.UgcResourceGainableNotify, OnResourceGainableNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateCastleNotify, OnCastleExpChange);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UgcGainCardsNotify, OnGetNewCard);
    }

    /// <summary>
    /// Rebuilds card levels and the collection counters from a server card set. A card counts as a
    /// tile when its id is in the trap id list, otherwise as a monster. Ids not in the set keep the
    /// level they already had, so a partial set (as from OnGetNewCard) only overwrites the cards it
    /// names. The heroes are recalculated after, since the counters' group tiers feed their stats.
    /// </summary>
    public void ParseServerCardInfo(List<UgcCard2> _cardSet)
    {
        // The trap id list is fetched once and searched with Contains for each card, so any id
        // absent from it is stored as a monster.
        List<int> tileList = RefUGCTrap.GetTrapIdList();
        List<UgcCard2> card = _cardSet;
        bool isTile = false;
        int id = 0;
        int level = 0;
        for (int i = 0; i < card.Count; i++)
        {
            isTile = tileList.Contains(card[i]._card_id);
            id = card[i]._card_id;
            level = card[i]._level;
            if (isTile)
            {
                tileDict[id] = new UGCTile(id, level);
            }
            else 
            {
                monsterDict[id] = new UGCMonster(id, level);
            }
        }

        // All seven counters restart at 0 and are rebuilt from the whole dictionaries rather than
        // from _cardSet. Example: melee monster at level 3, melee monster at level 2 and a trap
        // tile at level 0 give Card_Collect 2, Card_Melee 5, Card_Trap 0.
        cardCollectionDict[UGCCardGroupType.Card_Collect] = 0;
        cardCollectionDict[UGCCardGroupType.Card_Fly] = 0;
        cardCollectionDict[UGCCardGroupType.Card_Melee] = 0;
        cardCollectionDict[UGCCardGroupType.Card_Ranged] = 0; 
        cardCollectionDict[UGCCardGroupType.Card_Siege] = 0;
        cardCollectionDict[UGCCardGroupType.Card_Trap] = 0;
        cardCollectionDict[UGCCardGroupType.Card_Turret] = 0;
        RefMosterCard monsterRef;
        foreach (int cardId in monsterDict.Keys)
        {
            UGCMonster monster = monsterDict[cardId];
            this.cardCollectionDict[UGCCardGroupType.Card_Collect] += monster.level <= 0 ? 0 : 1;
            // The reference row is looked up at the card's current level, level 0 included, only
            // to learn its group type.
            monsterRef = RefMosterCard.GetRefData(monster.id, monster.level);
            this.cardCollectionDict[monsterRef.CardType] += monster.level;
        }

        RefUGCTrap tileRef;
        foreach (int cardId in tileDict.Keys)
        {
            UGCTile tile = tileDict[cardId];
            this.cardCollectionDict[UGCCardGroupType.Card_Collect] += tile.level <= 0 ? 0 : 1;
            tileRef = RefUGCTrap.GetRefData(tile.id, tile.level);
            this.cardCollectionDict[tileRef.cardType] += tile.level;
        }
        // Runs after the counters are final, so hero stats see the new collection totals.
        HeroModule.BizHero.CalculateAllProperties();
    }

    /// <summary>
    /// On a missing group TryGetValue overwrites number with 0, so -1 is never returned; before the
    /// first parse every group reads 0.
    /// </summary>
    public int GetCardCollectCondition(UGCCardGroupType _type)
    {
        int number=-1;
        cardCollectionDict.TryGetValue(_type,out number);
        return number;
    }

    /// <summary>
    /// Returns a copy of the keys, so callers may change the list without touching the dictionary.
    /// </summary>
    public List<int> GetMonsterList()
    {
        return new List<int>(monsterDict.Keys);
    }
    
    public bool TryGetMonster(int _id,out UGCMonster _card)
    {
        return monsterDict.TryGetValue(_id,out _card);
    }
    
    /// <summary>
    /// Maps the card id to its shard item id through the reference table and returns how many of
    /// that item ItemManager holds; GetTileFrag does the same for tiles.
    /// </summary>
    public int GetMonsterFrag(int _id)
    {
        RefUgcCardId refSoulStone = RefUgcCardId.GetRefdataByUGCCardId(_id);
        return Singleton<ItemManager>.Instance.GetItemNum(refSoulStone.cardShardId);
    }

    public List<int> GetTileList()
    {
        return new List<int>(tileDict.Keys);
    }
    
    public bool TryGetTile(int _id, out UGCTile _tile)
    {
        return tileDict.TryGetValue(_id,out _tile);
    }
    
    public int GetTileFrag(int _id)
    {
        RefUgcCardId refSoulStone = RefUgcCardId.GetRefdataByUGCCardId(_id);
        return Singleton<ItemManager>.Instance.GetItemNum(refSoulStone.cardShardId);
    }

    /// <summary>
    /// The reply is handled by UgcQueryCultivateAndFormInfoCallBack, which loads cards, both forms
    /// and castle data.
    /// </summary>
    public void RequestQueryCultivateAndFormInfo(Action<bool> _callBack)
    {
        queryCultivateFormInfoCallBack = _callBack;
        UgcQueryCultivateAndFormInfo body = new UgcQueryCultivateAndFormInfo();
        ProtoSend send = new ProtoSend(OutCodes.UgcQueryCultivateAndFormInfo,MessageType.Request,122,body);
        LogicSession.Instance.Send(send, UgcQueryCultivateAndFormInfoCallBack);
    }

    private void UgcQueryCultivateAndFormInfoCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case InCodes.UgcQueryCultivateAndFormInfoOk:
                UgcQueryCultivateAndFormInfoOk response = new UgcQueryCultivateAndFormInfoOk();
                _callBack.UnPack(response);
                // The cards first: the forms take their traps' and monsters' levels from them.
                ParseServerCardInfo(response._card_set);
                // Forms go to UGCWarModel, which is fetched from PersistentMgr on every reply.
                UGCWarModel warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
                warModel.ParseServerInfo(response._attack_form,response._defend_form);
                this.castleData = new UGCCastleData(response._castle_level,(int)response._castle_exp);
                this.castleRedpoint = response._castle_flag;
                // The castle test runs before the card test; each recomputes castleRedpoint, and
                // RedpointUpdateEvent fires once from each.
                TestCastleUpgradable();
                TestAnyCardUpgradable();
                // Reports success only after all state is loaded; with no callback stored it just
                // logs.
                if (queryCultivateFormInfoCallBack != null)
                {
                    queryCultivateFormInfoCallBack(true);
                }
                else
                {
                    CatDebugger.Log("queryCultivateFormInfoCallBack == null");
                }
                break; 
            // OpNg and OpNg2 report failure and log an error; any other code reports failure
            // silently. On failure no state changes.
            case InCodes.OpNg:
                if (queryCultivateFormInfoCallBack != null)
                {
                    queryCultivateFormInfoCallBack(false);
                }
                else
                {
                    CatDebugger.Log("queryCultivateFormInfoCallBack == null");
                }
                UnityEngine.Debug.LogError("UGCEditor.UgcQueryCultivateAndFormInfoCallBack() => 服务端返回OpNg");
                break;
            case InCodes.OpNg2:
                if (queryCultivateFormInfoCallBack != null)
                {
                    queryCultivateFormInfoCallBack(false);
                }
                else
                {
                    CatDebugger.Log("queryCultivateFormInfoCallBack == null");
                }
                UnityEngine.Debug.LogError("UGCEditor.UgcQueryCultivateAndFormInfoCallBack() => 服务端返回OpNg2");
                break;
            default:
                if (queryCultivateFormInfoCallBack != null) { queryCultivateFormInfoCallBack(false); }
                break;
        }
    }

    public void RequestCastleUpgrade(Action<bool> _callBack)
    {
        // Handled by CastleUpgradeCallBack.
        castleUpgradeCallBack = _callBack;
        UgcRequireCastleUpgrade request = new UgcRequireCastleUpgrade();
        ProtoSend send = new ProtoSend(OutCodes.UgcRequireCastleUpgrade,MessageType.Request,122,request);
        LogicSession.Instance.Send(send, CastleUpgradeCallBack);
    }

    private void CastleUpgradeCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            // The reply is unpacked but castleData isn't changed here; it only changes through the
            // query reply or OnCastleExpChange, so this test sees the castle data as it was before
            // the reply.
            case InCodes.UgcRequireCastleUpgradeOk:
                UgcRequireCastleUpgradeOk response = new UgcRequireCastleUpgradeOk();
                _callBack.UnPack(response);
                TestCastleUpgradable();
                if (castleUpgradeCallBack != null) { castleUpgradeCallBack(true); }
                if (CastleUpgradeEvent != null) { CastleUpgradeEvent(); }
                break;
            // Only OpNg reports failure; any other code leaves the callback uncalled. The card and
            // collect handlers below follow the same pattern.
            case InCodes.OpNg:
                if (castleUpgradeCallBack != null) { castleUpgradeCallBack(false); }
                break;
        }
    }

    public void RequestMonsterActive(int _id,Action<bool> _callBack)
    {
        monsterActiveCallBack = _callBack;
        UgcRequireActiveCard request = new UgcRequireActiveCard();
        // The id is cast to byte; in the default unchecked context an id above 255 keeps only its
        // low 8 bits, e.g. 300 is sent as 44.
        request._card_id = (byte)_id;
        ProtoSend send = new ProtoSend(OutCodes.UgcRequireActiveCard, MessageType.Request, 122, request);
        LogicSession.Instance.Send(send, MonsterActiveCallBack);
    }

    public void RequestMonsterUpgrade(int _id, Action<bool> _callBack)
    {
        // Handled by MonsterUpgradeCallBack; the tile upgrade sends the same message with its own
        // handler.
        monsterCardUpgradeCallBack = _callBack;
        UgcRequireCardUpgrade request = new UgcRequireCardUpgrade();
        request._id = (byte)_id;
        ProtoSend send = new ProtoSend(OutCodes.UgcRequireCardUpgrade, MessageType.Request, 122, request);
        LogicSession.Instance.Send(send, MonsterUpgradeCallBack);
    }

    private void MonsterUpgradeCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case InCodes.UgcRequireCardUpgradeOk:
                // The card id is read back from the sent body, since the reply only carries the
                // new level.
                UgcRequireCardUpgrade upgrade = _send.ProtoBody as UgcRequireCardUpgrade;
                UgcRequireCardUpgradeOk response = new UgcRequireCardUpgradeOk();
                _callBack.UnPack(response);
                // The entry is replaced by a new object holding the server's level.
                UGCMonster monster = new UGCMonster(upgrade._id, response._level); 
                this.monsterDict[upgrade._id] = monster;
                RefMosterCard monsterRef = RefMosterCard.GetRefData(monster.id, monster.level);
                // The group sum grows by exactly 1, whatever level the reply holds; Card_Collect
                // is left alone because only activation adds to it.
                this.cardCollectionDict[monsterRef.CardType] += 1;
                // Hero stats are recalculated before the red-dot test and before callers are told.
                HeroModule.BizHero.CalculateAllProperties();
                TestAnyCardUpgradable();
                if (monsterCardUpgradeCallBack != null) { monsterCardUpgradeCallBack(true); }
                if (MonsterCardUpgradeEvent != null) { MonsterCardUpgradeEvent(upgrade._id); }
                break;
            case InCodes.OpNg:
                if (monsterCardUpgradeCallBack != null) { monsterCardUpgradeCallBack(false); }
                break;
        }
    }

    private void MonsterActiveCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            // Monster and tile activation share this reply code; which handler runs depends on the
            // Request method that sent the message.
            case InCodes.UgcRequireActiveCardOk:
                UgcRequireActiveCard active = _send.ProtoBody as UgcRequireActiveCard;
                UgcRequireActiveCardOk response = new UgcRequireActiveCardOk();
                _callBack.UnPack(response);
                this.monsterDict[active._card_id] = new UGCMonster(active._card_id, response._level);
                // Activation adds 1 to Card_Collect and 1 to the card's group sum.
                this.cardCollectionDict[UGCCardGroupType.Card_Collect] += 1;
                RefMosterCard monsterRef = RefMosterCard.GetRefData(this.monsterDict[active._card_id].id, this.monsterDict[active._card_id].level);
                this.cardCollectionDict[monsterRef.CardType] += 1;
                List<int> idList = new List<int>();
                idList.Add(active._card_id);
                // The id goes in the first list, the monster slot; the tile handler passes its id
                // in the second.
                UGCCardReceiveBiz receiveBiz = new UGCCardReceiveBiz(idList, null);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCCardReceiveWin", receiveBiz);
                HeroModule.BizHero.CalculateAllProperties();
                TestAnyCardUpgradable();
                if (monsterActiveCallBack != null) { monsterActiveCallBack(true); }
                // Activation raises the upgrade event too, so listeners refresh on both actions.
                if (MonsterCardUpgradeEvent != null) { MonsterCardUpgradeEvent(active._card_id); }
                break;
            case InCodes.OpNg:
                if (monsterActiveCallBack != null) { monsterActiveCallBack(false); }
                break;
        }
    }

    public void RequestTileActive(int _id,Action<bool> _callBack)
    {
        // Sends the same activation message as RequestMonsterActive; only TileActiveCallBack
        // differs, writing into tileDict.
        tileActiveCallBack = _callBack;

        UgcRequireActiveCard request = new UgcRequireActiveCard();
        request._card_id = (byte)_id;
        ProtoSend send = new ProtoSend(OutCodes.UgcRequireActiveCard, MessageType.Request, 122, request);
        LogicSession.Instance.Send(send, TileActiveCallBack);
    }

    public void RequestTitleUpgrade(int _id, Action<bool> _callBack)
    {
        // Tile upgrade: the same upgrade message as for monsters, with the reply routed to
        // TitleUpgradeCallBack.
        tileUpgradeCallBack = _callBack;
        UgcRequireCardUpgrade request = new UgcRequireCardUpgrade();
        request._id = (byte)_id;
        ProtoSend send = new ProtoSend(OutCodes.UgcRequireCardUpgrade, MessageType.Request, 122, request);
        LogicSession.Instance.Send(send, TitleUpgradeCallBack);
    }

    private void TileActiveCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case InCodes.UgcRequireActiveCardOk:
                UgcRequireActiveCard active = _send.ProtoBody as UgcRequireActiveCard;
                UgcRequireActiveCardOk response = new UgcRequireActiveCardOk();
                _callBack.UnPack(response);
                // Same bookkeeping as monster activation, applied to tileDict and the tile's
                // reference group type.
                this.tileDict[active._card_id] = new UGCTile(active._card_id, response._level);
                this.cardCollectionDict[UGCCardGroupType.Card_Collect] += 1;
                RefUGCTrap tileRef = RefUGCTrap.GetRefData(this.tileDict[active._card_id].id, this.tileDict[active._card_id].level);
                this.cardCollectionDict[tileRef.cardType] += 1;
                List<int> idList = new List<int>();
                idList.Add(active._card_id);
                // The id goes in the second list, the tile slot.
                UGCCardReceiveBiz receiveBiz = new UGCCardReceiveBiz(null,idList);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCCardReceiveWin", receiveBiz);
                HeroModule.BizHero.CalculateAllProperties();
                TestAnyCardUpgradable();
                if (tileActiveCallBack != null) { tileActiveCallBack(true); }
                if (TileCardUpgradeEvent != null) { TileCardUpgradeEvent(active._card_id); }
                break;
            case InCodes.OpNg:
                if (tileActiveCallBack != null) { tileActiveCallBack(false); }
                break;
        }
    }

    private void TitleUpgradeCallBack(ProtoSend _send, ProtoRecv _callBack)

    {
        switch (_callBack.InCode)
        {
            case InCodes.UgcRequireCardUpgradeOk:
                // Mirrors MonsterUpgradeCallBack for tiles: id from the sent body, level from the
                // reply, group sum plus 1.
                UgcRequireCardUpgrade upgrade = _send.ProtoBody as UgcRequireCardUpgrade;
                UgcRequireCardUpgradeOk response = new UgcRequireCardUpgradeOk();
                _callBack.UnPack(response);
                UGCTile tile = new UGCTile(upgrade._id,response._level);
                this.tileDict[upgrade._id] = tile;
                RefUGCTrap tileRef = RefUGCTrap.GetRefData(tile.id, tile.level);
                this.cardCollectionDict[tileRef.cardType] += 1;
                HeroModule.BizHero.CalculateAllProperties();
                TestAnyCardUpgradable();
                if (tileUpgradeCallBack != null) { tileUpgradeCallBack(true); }
                if (TileCardUpgradeEvent != null) { TileCardUpgradeEvent(upgrade._id); }
                break;
            case InCodes.OpNg:
                if (tileUpgradeCallBack != null) { tileUpgradeCallBack(false); }
                break;
        }
    }

    public void RequestCollectCastleProduce(Action<bool,int> _callBack)
    {
        // Handled by CollectCastleProduceCallBack.
        collectCloudIronCallBack = _callBack;
        UgcGetCastleProduce request = new UgcGetCastleProduce();
        ProtoSend send = new ProtoSend(OutCodes.UgcGetCastleProduce,MessageType.Request,122,request);
        LogicSession.Instance.Send(send, CollectCastleProduceCallBack);
    }

    private void CollectCastleProduceCallBack(ProtoSend _send,ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case InCodes.UgcGetCastleProduceOk:
                UgcGetCastleProduceOk response = new UgcGetCastleProduceOk();
                _callBack.UnPack(response);
                List<OtherItem2> awardList = new List<OtherItem2>();
                // The award window opens only for a positive amount; the flag is cleared, and the
                // event and callback fire, whatever the amount.
                if (response._cloud_iron > 0)
                {
                    OtherItem2 item = new OtherItem2();
                    item._item_id = 41;
                    item._quantity = response._cloud_iron;
                    awardList.Add(item);
                    AwardReceiveBiz awardBiz = new AwardReceiveBiz(null,null,awardList,null);
                    Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin",awardBiz);
                }
                this.cloudIronReceivable = false;
                if (CloudIconReciveEvent != null) { CloudIconReciveEvent(); }
                // The amount is cast to int for the callback.
                if (collectCloudIronCallBack != null) { collectCloudIronCallBack(true, (int)response._cloud_iron); }
                break;
            case InCodes.OpNg:
                if (collectCloudIronCallBack != null) { collectCloudIronCallBack(false, 0); }
                break;
        }
    }

    public void RequestCollectResource(Action<bool,UgcGetResIslandProduceOk> _callBack)
    {
        // Handled by CollectResourceIslandCallBack.
        collectResourceIslandCallBack = _callBack;
        UgcGetResIslandProduce request = new UgcGetResIslandProduce();
        ProtoSend send = new ProtoSend(OutCodes.UgcGetResIslandProduce,MessageType.Request,122,request);
        LogicSession.Instance.Send(send, CollectResourceIslandCallBack);
    }

    private void CollectResourceIslandCallBack(ProtoSend _send, ProtoRecv _callBack)
    {
        switch (_callBack.InCode)
        {
            case InCodes.UgcGetResIslandProduceOk:
                UgcGetResIslandProduceOk response = new UgcGetResIslandProduceOk();
                _callBack.UnPack(response);
                List<OtherItem2> awardList = new List<OtherItem2>();
                // Each of the four amounts adds an award entry only when positive, in the order
                // shown.
                if (response._gold > 0)
                {
                    OtherItem2 item = new OtherItem2();
                    item._item_id = 2;
                    item._quantity = response._gold;
                    awardList.Add(item);
                }
                if (response._diamond > 0)
                {
                    OtherItem2 item = new OtherItem2();
                    item._item_id = 1;
                    item._quantity = response._diamond;
                    awardList.Add(item);
                }
                if (response._train_stone > 0)
                {
                    OtherItem2 item = new OtherItem2();
                    item._item_id = 33;
                    item._quantity = response._train_stone;
                    awardList.Add(item);
                }
                if (response._magic_spar > 0)
                {
                    OtherItem2 item = new OtherItem2();
                    item._item_id = 32;
                    item._quantity = response._magic_spar;
                    awardList.Add(item);
                }
                // The window opens even when all four amounts are 0 and the list is empty.
                AwardReceiveBiz awardBiz = new AwardReceiveBiz(null,null,awardList,null);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin",awardBiz);
                // The flag is cleared before the event, so listeners read false.
                this.resourceReceivable = false;
                if (ResourceReciveEvent != null) { ResourceReciveEvent(); }
                if (collectResourceIslandCallBack != null) { collectResourceIslandCallBack(true, response); }
                break;
            case InCodes.OpNg:
                if (collectResourceIslandCallBack != null) { collectResourceIslandCallBack(false, null); }
                break;
        }
    }

    private void OnResourceGainableNotify(ProtoRecv _callBack)
    {
        UgcResourceGainableNotify notify = new UgcResourceGainableNotify();
        _callBack.UnPack(notify);
        // Each flag is written, and its event raised, only when the server value differs, so
        // repeated identical notifications fire nothing.
        if (this.cloudIronReceivable != notify._castle_resource_gainable)
        {
            this.cloudIronReceivable = notify._castle_resource_gainable;
            if (CloudIconReciveEvent != null) { CloudIconReciveEvent(); }
        }
        if (this.resourceReceivable != notify._res_island_resource_gainable)
        {
            this.resourceReceivable = notify._res_island_resource_gainable;
            if (ResourceReciveEvent != null) { ResourceReciveEvent(); }
        }
    }

    private void OnCastleExpChange(ProtoRecv _callBack)
    {
        UpdateCastleNotify notify = new UpdateCastleNotify();
        _callBack.UnPack(notify);
        // Replaces the castle data wholesale with the notified level and experience, then reruns
        // only the castle test.
        this.castleData = new UGCCastleData(notify._castle_lv,(int)notify._castle_exp);
        TestCastleUpgradable();
    }

    private void OnGetNewCard(ProtoRecv _callBack)
    {
        UgcGainCardsNotify notify = new UgcGainCardsNotify();
        _callBack.UnPack(notify);
        // The notification's card set may be partial; ParseServerCardInfo only overwrites the ids
        // it names and rebuilds the counters from every card.
        this.ParseServerCardInfo(notify._card_set);
    }

    private void TestCastleUpgradable()
    {
        // Needs castleData to be set; at or above the configured max level no upgrade is offered.
        if (this.castleData.level >= Singleton<GeneralDefine>.Instance.ugcCastleMaxLevel)
        {
            this.castleUpgradeRedpoint = false;
        }
        else 
        {
            // Example: the row for level 3 needs 500 experience and team level 20. With 480
            // experience the result is false; with 500 experience and team level 19 it's still
            // false; with 500 and team level 20 it's true.
            RefFloatIslandRank castle = RefFloatIslandRank.GetRefData(this.castleData.level);
            if (this.castleData.experience < castle.CastleUpgradeExp)
            {
                this.castleUpgradeRedpoint = false;
            }
            else if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < castle.teamLevelLimit)
            {
                this.castleUpgradeRedpoint = false;
            }
            else
            {
                this.castleUpgradeRedpoint = true;
            }
        }
        // Combines with the last card test result without rerunning it.
        this.castleRedpoint = this.castleUpgradeRedpoint || this.cardUpgradeRedpoint;
        if (this.RedpointUpdateEvent != null) { this.RedpointUpdateEvent(); }
    }

    /// <summary>
    /// Scans monsters, then tiles, stopping at the first card that CheckUpgradable accepts; the
    /// currency output isn't used here.
    /// </summary>
    private void TestAnyCardUpgradable()
    {
        UGCCardListBiz.CardInfo cardInfo;
        bool upgradable = false;
        List<int> monsterIdList = this.GetMonsterList();
        UGCMonster monster;
        int upgradeCurrency = 0;
        for (int i = 0;i < monsterIdList.Count;i++)
        {
            // The ids come from the same dictionary's keys, so the lookup finds each one.
            if (this.TryGetMonster(monsterIdList[i], out monster)) 
            {
                cardInfo = new UGCCardListBiz.CardInfo(UGCCardListBiz.CardType.Monster, monster.id, monster.level, GetMonsterFrag(monster.id));
                if (UGCCardUpgradeBiz.CheckUpgradable(cardInfo,out upgradeCurrency))
                {
                    upgradable = true;
                    break;
                }
            }
        }
        // Tiles are only checked when no monster can be upgraded.
        if (!upgradable)
        {
            List<int> tileIdList = this.GetTileList();
            UGCTile tile;
            for (int i = 0;i < tileIdList.Count;i++)
            {
                if (this.TryGetTile(tileIdList[i], out tile)) 
                {
                    cardInfo = new UGCCardListBiz.CardInfo(UGCCardListBiz.CardType.Tile, tile.id, tile.level, GetTileFrag(tile.id));
                    if (UGCCardUpgradeBiz.CheckUpgradable(cardInfo,out upgradeCurrency))
                    {
                        upgradable = true;
                        break;
                    }
                }
            }
        }
        // Both flags are settled, so castleRedpoint gets the same combination TestCastleUpgradable
        // uses.
        this.cardUpgradeRedpoint = upgradable;
        this.castleRedpoint = this.castleUpgradeRedpoint || this.cardUpgradeRedpoint;
        if (RedpointUpdateEvent != null) { RedpointUpdateEvent(); }
    }

    private void OnItemStackChange(ItemStack _stack)
    {
        // Only card shard stacks matter, since fragment counts are the only item input to the card
        // test.
        if (_stack.Item.UniformRefdata.ItemType == ItemType.UGCCardShard)
        {
            TestAnyCardUpgradable();
        }
    }
    #endregion
}
