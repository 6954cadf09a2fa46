/*
 * Defines the client-side shapes of a defence layout, an attack line-up and several battle
 * records, and builds them from NetClient server messages. UGCDefendForm combines a stationed
 * hero, a list of waves (UGCCombatMartix, each a list of UGCMonsterGroup counts), trap tiles and
 * terrain cells, while UGCAttackForm holds a flat monster list. Some constructors resolve card ids
 * through a UGCCultivateModel fetched lazily from PersistentMgr and silently drop ids it does not
 * return; others take levels straight from the message. Grid positions are flattened to one int as
 * x * 11 + z. The record classes copy attacker and resource fields over the UGCRecord base.
 */
using System.Collections.Generic;
using NetClient;
using UnityEngine;

public struct UGCCastleData
{
    public int level;
    public int experience;

    public UGCCastleData(int _level, int _exp){
        level = _level;
        experience = _exp;
    }
}

public struct UGCMonster
{
    public int id;
    public int level;

    public UGCMonster(int _id, int _level){
        id = _id;
        level = _level;
    }

    /// <summary>
    /// Both id and level must match, so the same card at level 2 and level 3 compares unequal; call
    /// it as UGCMonster.Equals(a, b).
    /// </summary>
    public static bool Equals(UGCMonster a, UGCMonster b){
	    if (a.id == b.id && a.level == b.level) {
		    return true;
	    }
        return false;
    }

    /// <summary>
    /// Builds a new value with id 0 and level 0 on every access, so Equals(m, UGCMonster.Zero)
    /// holds only when both fields of m are 0.
    /// </summary>
    public static UGCMonster Zero
    {
        get { return new UGCMonster(0, 0); }
    }
}

public struct UGCTile
{
    public int id;
    public int level;

    public UGCTile(int _id, int _level){
        id = _id;
        level = _level;
    }

    /// <summary>
    /// Same field-by-field rule as UGCMonster.Equals: id and level must both match.
    /// </summary>
    public static bool Equals(UGCTile a, UGCTile b){
        if (a.id == b.id && a.level == b.level)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A new (0, 0) tile on each read; compare with Equals rather than by reference.
    /// </summary>
    public static UGCTile Zero
    {
        get { return new UGCTile(0, 0); }
    }
}

/// <summary>
/// Immutable text triple; all three properties are set once here and only readable afterwards.
/// </summary>
public class UGCCardAttribData
{
    public UGCCardAttribData(string icon, string val, string name)
    {
        this.icon = icon;
        value = val;
        this.name = name;
    }

    public string icon { get; private set; }
    public string value { get; private set; }
    public string name { get; private set; }
}

public class UGCDefendForm
{
    public List<UGCCombatMartix> combatMartixSet;
    public List<UGCMonster> candidateMonster;
    public List<UGCTileGridData> tileSet;
    public List<int> terrainSet;
    public UGCStationHero hero;

    /// <summary>
    /// Filled on first read of cultivateModel and reused by later lookups from the same form.
    /// </summary>
    private UGCCultivateModel m_CultivateModel;

    /// <summary>
    /// The counts only preallocate capacity; all four lists start empty and hero stays null until
    /// assigned.
    /// </summary>
    public UGCDefendForm(int _matrixCount, int _tileCount){
        combatMartixSet = new List<UGCCombatMartix>(_matrixCount);
        tileSet = new List<UGCTileGridData>(_tileCount);
        candidateMonster = new List<UGCMonster>();
        terrainSet = new List<int>();
    }

    /// <summary>
    /// Leaves hero null, which Copy relies on being overwritten from the source form.
    /// </summary>
    public UGCDefendForm()
    {
        combatMartixSet = new List<UGCCombatMartix>();
        tileSet = new List<UGCTileGridData>();
        candidateMonster = new List<UGCMonster>();
        terrainSet = new List<int>();
    }

    /**服务器数据转换成本地数据**/
    public UGCDefendForm(UgcOpponentDefendForm _serverDefendform)
    {
        hero = new UGCStationHero();
        // The two grid coordinates are flattened into one slot index; for example x = 3, z = 5
        // gives 3 * 11 + 5 = 38.
        hero.index = _serverDefendform._hero_x * 11 + _serverDefendform._hero_z;
        hero.heroId = _serverDefendform._hero_id;
        hero.level = _serverDefendform._hero_level;
        hero.rankLevel = _serverDefendform._hero_rune_level;
        // The packed star value is split by its decimal digits: 35 becomes starLevel 3 and
        // starPhase 5.
        hero.starLevel = _serverDefendform._hero_star / 10;
        hero.starPhase = _serverDefendform._hero_star % 10;
        hero.breakLevel = _serverDefendform._hero_breach_level;

        // This message carries no candidate list, so it stays empty.
        candidateMonster = new List<UGCMonster>();
        // Maps card id to level from _card_set so waves and traps can look up levels; if an id
        // appears twice, the later entry wins.
        Dictionary<int, int> dic = new Dictionary<int, int>();
        for (int i = 0; i < _serverDefendform._card_set.Count; i++)
        {
            UgcCard2 card = _serverDefendform._card_set[i];
            dic[card._card_id] = card._level;
        }

        combatMartixSet = new List<UGCCombatMartix>();
        int id = 0;
        int lv = 0;
        for (int j = 0; j < _serverDefendform._beast_tide_set.Count; j++)
        {
            UGCCombatMartix matrix = new UGCCombatMartix();
            for (int k = 0; k < _serverDefendform._beast_tide_set[j]._monsters.Count; k++)
            {
                id = _serverDefendform._beast_tide_set[j]._monsters[k]._card_id;
                // TryGetValue sets lv to 0 when the id is not in _card_set, so such a monster gets
                // level 0 instead of being skipped.
                dic.TryGetValue(id, out lv);
                matrix.monsterGroupSet.Add(new UGCMonsterGroup(id, lv, _serverDefendform._beast_tide_set[j]._monsters[k]._num));
            }
            combatMartixSet.Add(matrix);
        }

        tileSet = new List<UGCTileGridData>();
        for (int j = 0; j < _serverDefendform._trap_set.Count; j++)
        {
            UgcTrapFormInfo trap = _serverDefendform._trap_set[j];
            // Uses the indexer, so every trap card id must be present in _card_set or a
            // KeyNotFoundException ends the constructor.
            tileSet.Add(new UGCTileGridData(trap._x, trap._z, new UGCTile(trap._card_id, dic[trap._card_id])));
        }

        terrainSet = new List<int>();
        for (int i = 0; i < _serverDefendform._terrain_tile_set.Count; i++)
        {
            UgcTerrainTile terrain = _serverDefendform._terrain_tile_set[i];
            // Terrain cells use the same x * 11 + z flattening as the hero index.
            terrainSet.Add(terrain._x * 11 + terrain._z);
        }
    }

    /**服务器数据转换成本地数据**/
    public UGCDefendForm(UgcDefendForm _serverDefendform)
    {
        hero = new UGCStationHero();
        hero.index = _serverDefendform._hero_x * 11 + _serverDefendform._hero_z;
        hero.heroId = _serverDefendform._hero_id;

        // Only position and id come from the message; level, break, star, phase and rank are read
        // from the local hero module's data for that hero id.
        HeroModule.BoHeroInfoStruct boHeroData = HeroModule.BizHero.GetBoHeroData(hero.heroId);
        hero.level = boHeroData.level;
        hero.breakLevel = boHeroData.breakLevel;
        hero.starLevel = boHeroData.starLevel;
        hero.breakLevel = boHeroData.breakLevel;
        hero.starPhase = boHeroData.phase;
        hero.rankLevel = boHeroData.rankLevel;

        combatMartixSet = new List<UGCCombatMartix>();
        for (int j = 0; j < _serverDefendform._beast_tides.Count; j++)
        {
            // Each wave goes through the UgcBeastTide constructor, which takes levels from the
            // cultivate model and drops unknown cards.
            combatMartixSet.Add(new UGCCombatMartix(_serverDefendform._beast_tides[j]));
        }

        candidateMonster = new List<UGCMonster>();
        for (int j = 0; j < _serverDefendform._card_ids.Count; j++)
        {
            int id = _serverDefendform._card_ids[j];
            UGCMonster monster;
            // The first read of cultivateModel fetches and caches the model; ids it does not
            // return are skipped, so the list can be shorter than _card_ids.
            if (cultivateModel.TryGetMonster(id, out monster))
            {
                candidateMonster.Add(monster);
            }
        }

        tileSet = new List<UGCTileGridData>();
        for (int j=0;j<_serverDefendform._trap_set.Count;j++)
        {
            UgcTrapFormInfo grid = _serverDefendform._trap_set[j];
            UGCTile tile;
            // Traps whose card the model does not return are left out, so tileSet may hold fewer
            // entries than _trap_set.
            if(cultivateModel.TryGetTile(grid._card_id, out tile))
            {
                tileSet.Add(new UGCTileGridData(grid._x, grid._z, tile));   
            }
        }

        terrainSet = new List<int>();
        // Declared outside the loop and overwritten on each pass.
        UgcTerrainTile terrain = null;
        for (int i = 0; i < _serverDefendform._terrain_tile_set.Count; i++)
        {
            terrain = _serverDefendform._terrain_tile_set[i];
            terrainSet.Add(terrain._x * 11 + terrain._z);
        }
    }

    /**服务器数据（第三方玩家防守信息）转换成本地数据**/
    public UGCDefendForm(UgcQueryRankDefenderFormDetailOk _serverDefendform)
    {
        hero = new UGCStationHero();
        hero.index = _serverDefendform._hero_x * 11 + _serverDefendform._hero_z;
        hero.heroId = _serverDefendform._hero_id;
        // Hero stats here come from the message itself, with the same digit split for stars as the
        // opponent form.
        hero.level = _serverDefendform._hero_level;
        hero.rankLevel = _serverDefendform._hero_rune_level;
        hero.starLevel = _serverDefendform._hero_star / 10;
        hero.starPhase = _serverDefendform._hero_star % 10;

        // This message has no candidate cards, so the list is created empty.
        candidateMonster = new List<UGCMonster>();

        combatMartixSet = new List<UGCCombatMartix>();
        for (int j = 0; j < _serverDefendform._beast_tide_set.Count; j++)
        {
            // The UgcDefenderBeastTide overload takes each monster's level from the message rather
            // than from the local model.
            combatMartixSet.Add(new UGCCombatMartix(_serverDefendform._beast_tide_set[j]));
        }

        tileSet = new List<UGCTileGridData>();
        for (int j = 0; j < _serverDefendform._trap_set.Count; j++)
        {
            UgcTrapFormInfo grid = _serverDefendform._trap_set[j];
            UGCTile tile;
            // Trap tiles, unlike hero and waves, are resolved through the local cultivate model,
            // and cards it does not return are dropped.
            if (cultivateModel.TryGetTile(grid._card_id, out tile))
            {
                tileSet.Add(new UGCTileGridData(grid._x, grid._z, tile));
            }
        }

        terrainSet = new List<int>();
        UgcTerrainTile terrain = null;
        for (int i = 0; i < _serverDefendform._terrain_tile_set.Count; i++)
        {
            terrain = _serverDefendform._terrain_tile_set[i];
            terrainSet.Add(terrain._x * 11 + terrain._z);
        }
    }

    /// <summary>
    /// Lazy lookup: the ?? assignment stores the first non-null result; while GetInterface returns
    /// null, every read asks PersistentMgr again.
    /// </summary>
    private UGCCultivateModel cultivateModel {
        get
        {
            return m_CultivateModel ?? (m_CultivateModel = PersistentMgr.Instance.GetInterface<UGCCultivateModel>());
        }
    }

    /// <summary>
    /// The lists are new, so adding or removing entries on the copy leaves this form alone, but
    /// UGCCombatMartix entries are class instances shared by both forms.
    /// </summary>
    public UGCDefendForm Copy()
    {
        UGCDefendForm form = new UGCDefendForm();
        form.combatMartixSet = new List<UGCCombatMartix>(this.combatMartixSet);
       
        form.tileSet = new List<UGCTileGridData>(this.tileSet);

        form.candidateMonster = new List<UGCMonster>(this.candidateMonster);
     
        form.terrainSet = new List<int>(this.terrainSet);
     
        // hero is assigned directly rather than rebuilt field by field.
        form.hero = this.hero;
        return form;
    }
}

public class UGCAttackForm
{
    public List<UGCMonster> monsterSet;

    private UGCCultivateModel m_CultivateModel;

    public UGCAttackForm()
    {
        monsterSet = new List<UGCMonster>();
    }

    /// <summary>
    /// Monsters are resolved by id through the cultivate model, so levels come from local data and
    /// ids the model does not return are dropped.
    /// </summary>
    public UGCAttackForm(UgcAttackForm _form)
    {
        monsterSet =new List<UGCMonster>();
        for (int i =0;i<_form._monsters.Count;i++)
        {
            int id = _form._monsters[i];
            UGCMonster monster;
            if(cultivateModel.TryGetMonster(id, out monster))
            {
                monsterSet.Add(monster);
            }
        }
    }

    private UGCCultivateModel cultivateModel
    {
        get
        {
            return m_CultivateModel ?? (m_CultivateModel = PersistentMgr.Instance.GetInterface<UGCCultivateModel>());
        }
    }
    /// <summary>
    /// Rather than copying values, each monster is looked up again by id, so the copy carries the
    /// model's current level and omits monsters the model no longer returns.
    /// </summary>
    public UGCAttackForm Copy()
    {
        UGCAttackForm form = new UGCAttackForm();
        form.monsterSet = new List<UGCMonster>();
        for(int i= 0; i < this.monsterSet.Count; i++)
        {
            UGCMonster news;
            if(cultivateModel.TryGetMonster(this.monsterSet[i].id, out news))
            {
                form.monsterSet.Add(news);
            }
        }

        return form;
    }
}


/// <summary>
/// One wave entry: a monster plus how many of it appear.
/// </summary>
public struct UGCMonsterGroup
{
    public UGCMonster monster;
    public int count;

    public UGCMonsterGroup(int _id, int _level, int _count){
        monster = new UGCMonster(_id, _level);
        count = _count;
    }

    /// <summary>
    /// Returns a new value with the monster replaced and the count kept; the struct itself is not
    /// changed, so a caller holding it in a list must store the result back.
    /// </summary>
    public UGCMonsterGroup SetMonster(UGCMonster _monster){
       return new UGCMonsterGroup(){monster = _monster, count=this.count};
    }

    /// <summary>
    /// Same pattern as SetMonster: a new value with the count replaced and the monster kept.
    /// </summary>
    public UGCMonsterGroup SetCount(int _count){
        return new UGCMonsterGroup() { monster = this.monster, count = _count };
    }
}

public class UGCCombatMartix
{
    public List<UGCMonsterGroup> monsterGroupSet;

    private UGCCultivateModel m_CultivateModel;

    /// <summary>
    /// Empty wave, filled by callers such as the opponent form constructor.
    /// </summary>
    public UGCCombatMartix()
    {
        monsterGroupSet = new List<UGCMonsterGroup>();
    }

    /// <summary>
    /// Levels come from the cultivate model, not the message; for each monster only _card_id and
    /// _num are read, and cards the model does not return are skipped.
    /// </summary>
    public UGCCombatMartix(UgcBeastTide _beastTide)
    {
        monsterGroupSet = new List<UGCMonsterGroup>();
        for (int i = 0; i < _beastTide._monsters.Count; i++)
        {
            UGCMonster monster;
            if(cultivateModel.TryGetMonster(_beastTide._monsters[i]._card_id, out monster))
            {
                monsterGroupSet.Add(new UGCMonsterGroup(monster.id, monster.level, _beastTide._monsters[i]._num));
            }
        }
    }

    /// <summary>
    /// Copies id, level and count straight from each message entry with no model lookup, so no
    /// entry is dropped.
    /// </summary>
    public UGCCombatMartix(UgcDefenderBeastTide _beastTide)
    {
        monsterGroupSet = new List<UGCMonsterGroup>();
        // Reused across iterations; each pass overwrites it with the current entry.
        UgcCardInfo monster = null;
        for (int i=0;i<_beastTide._monsters.Count;i++)
        {
            monster=  _beastTide._monsters[i];
            monsterGroupSet.Add(new UGCMonsterGroup(monster._card_id, monster._level,monster._num));
        }
    }

    private UGCCultivateModel cultivateModel
    {
        get
        {
            return m_CultivateModel ?? (m_CultivateModel = PersistentMgr.Instance.GetInterface<UGCCultivateModel>());
        }
    }
}

/**基地资源岛战报失败记录**/
public class UGCBaseIslandLoseRecord : UGCRecord
{
    public int attackerId { get; private set; }
    public string attackerName { get; private set; }
    public int attackerIcon { get; private set; }
    public int attackerScore { get; private set; }
    public int attackLevel { get; private set; }
    public int scoreLose { get; private set; }
    public int cloudIronLose { get; private set; }
    public List<UGCAttackerHero> attackerHeroSet;
    public List<UGCMonster> attackerMonsterSet;

    /// <summary>
    /// Common record fields are handled by the UGCRecord base constructor before the attacker
    /// fields below.
    /// </summary>
    public UGCBaseIslandLoseRecord(UgcCastleLoseRecord _record)
        : base(_record)
    {
        // The server id is narrowed to int with an explicit cast.
        attackerId = (int)_record._atk_sg_id;
        attackerName = _record._atk_name;
        attackerIcon = _record._atk_icon;
        attackerScore = _record._atk_score;
        attackLevel = _record._atk_level;
        scoreLose = _record._score_lose;
        cloudIronLose = (int)_record._cloud_iron_lose;

        // One UGCAttackerHero per entry in _atk_hero_info, in message order.
        attackerHeroSet = new List<UGCAttackerHero>();
        for (int i = 0; i < _record._atk_hero_info.Count; i++)
        {
            attackerHeroSet.Add(new UGCAttackerHero(_record._atk_hero_info[i]));
        }
        // Attacker cards keep the id and level sent by the server; there is no model lookup here.
        attackerMonsterSet = new List<UGCMonster>();
        for (int i = 0; i < _record._atk_card_info.Count; i++)
        {
            attackerMonsterSet.Add(new UGCMonster(_record._atk_card_info[i]._card_id, _record._atk_card_info[i]._level));
        }
    }
}

/**资源岛战报失败记录**/
public class UGCResIslandLoseRecord : UGCRecord
{
    public int attackerId { get; private set; }
    public string attackerName { get; private set; }
    public int attackerIcon { get; private set; }
    public int attackLevel { get; private set; }
    public int attackerScore { get; private set; }
    public UgcResIslandTypes resourceType { get; private set; }
    public int resourceValue { get; private set; }
    public int islandLevel { get; private set; }
    /// <summary>
    /// Unlike the other properties, got has a public setter, so it can change after the record is
    /// built.
    /// </summary>
    public bool got { get; set; }
    public List<UGCAttackerHero> attackerHeroSet;
    public List<UGCMonster> attackerMonsterSet;

    /// <summary>
    /// Same attacker mapping as the base island loss, plus island level and the resource type and
    /// value.
    /// </summary>
    public UGCResIslandLoseRecord(UgcResIslandLoseRecord _record)
        : base(_record)
    {
        attackerId = (int)_record._atk_sg_id;
        attackerName = _record._atk_name;
        attackLevel = _record._atk_level;
        attackerIcon = _record._atk_icon;
        attackerScore = _record._atk_score;
        attackerHeroSet = new List<UGCAttackerHero>();
        islandLevel = _record._island_level;
        for (int i = 0; i < _record._atk_hero_info.Count; i++)
        {
            attackerHeroSet.Add(new UGCAttackerHero(_record._atk_hero_info[i]));
        }
        attackerMonsterSet = new List<UGCMonster>();
        for (int i = 0; i < _record._atk_card_info.Count; i++)
        {
            attackerMonsterSet.Add(new UGCMonster(_record._atk_card_info[i]._card_id, _record._atk_card_info[i]._level));
        }

        // The raw resource type is cast to UgcResIslandTypes without a range check.
        resourceType = (UgcResIslandTypes)_record._res_type;
        resourceValue = (int)_record._res_val;
        got = _record._got;
    }
}

/**资源岛战报失效记录**/
public class UGCResIslandExpireRecord : UGCRecord
{
    public UgcResIslandTypes resourceType { get; private set; }
    public int resourceValue { get; private set; }
    public int islandLevel { get; private set; }
    public bool got { get; set; }

    /// <summary>
    /// Carries only resource type, value, island level and the got flag; there is no attacker data.
    /// </summary>
    public UGCResIslandExpireRecord(UgcResIslandExpiredRecord _record)
        : base(_record)   
    {
        resourceType = (UgcResIslandTypes)_record._res_type;
        resourceValue = (int)_record._res_val;

        islandLevel = _record._island_level;
        // got is publicly settable here too, so it can change after construction.
        got = _record._got;
    }
}

/**基地资源岛战报胜利记录**/
public class UGCBaseIslandDefenseWinRecord : UGCRecord
{
    public int attackerId { get; private set; }
    public string attackerName { get; private set; }
    public int attackerIcon { get; private set; }
    public int attackerScore { get; private set; }
    public int attackLevel { get; private set; }
    public List<UGCAttackerHero> attackerHeroSet;
    public List<UGCMonster> attackerMonsterSet;

    /// <summary>
    /// Same attacker fields as the base island loss record, without score or cloud iron losses.
    /// </summary>
    public UGCBaseIslandDefenseWinRecord(UgcCastleDefenseWinRecord _record)
        : base(_record)
    {
        attackerId = (int)_record._atk_sg_id;
        attackerName = _record._atk_name;
        attackLevel = _record._atk_level;
        attackerIcon = _record._atk_icon;
        attackerScore = _record._atk_score;
        attackerHeroSet = new List<UGCAttackerHero>();
        for (int i = 0; i < _record._atk_hero_info.Count; i++)
        {
            attackerHeroSet.Add(new UGCAttackerHero(_record._atk_hero_info[i]));
        }
        attackerMonsterSet = new List<UGCMonster>();
        for (int i = 0; i < _record._atk_card_info.Count; i++)
        {
            attackerMonsterSet.Add(new UGCMonster(_record._atk_card_info[i]._card_id, _record._atk_card_info[i]._level));
        }
    }
}

/**资源岛战报胜利记录**/
public class UGCResIslandDefenseWinRecord : UGCRecord
{
    public int attackerId { get; private set; }
    public string attackerName { get; private set; }
    public int attackerIcon { get; private set; }
    public int attackerScore { get; private set; }
    public int attackLevel { get; private set; }
    public UgcResIslandTypes resourceType { get; private set; }
    public int islandLevel { get; private set; }
    public List<UGCAttackerHero> attackerHeroSet;
    public List<UGCMonster> attackerMonsterSet;

    /// <summary>
    /// Same attacker mapping as the resource island loss, plus resource type and island level but
    /// no resource value or got flag.
    /// </summary>
    public UGCResIslandDefenseWinRecord(UgcResIslandDefenseWinRecord _record)
        : base(_record)
    {
        attackerId = (int)_record._atk_sg_id;
        attackerName = _record._atk_name;
        attackLevel = _record._atk_level;
        attackerIcon = _record._atk_icon;
        attackerScore = _record._atk_score;
        resourceType = (UgcResIslandTypes)_record._res_type;
        islandLevel = _record._island_level;

        attackerHeroSet = new List<UGCAttackerHero>();
        for (int i = 0; i < _record._atk_hero_info.Count; i++)
        {
            attackerHeroSet.Add(new UGCAttackerHero(_record._atk_hero_info[i]));
        }
        attackerMonsterSet = new List<UGCMonster>();
        for (int i = 0; i < _record._atk_card_info.Count; i++)
        {
            attackerMonsterSet.Add(new UGCMonster(_record._atk_card_info[i]._card_id, _record._atk_card_info[i]._level));
        }
    }
}
