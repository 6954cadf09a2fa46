/// <summary>
/// One hero of an arena opponent's team as the server sends it with the match (ArenaHeroData):
/// its slot, levels, skill levels and fighting properties. The battle sets the opponent actors'
/// properties from it; a hero id below 100 marks an entry that was not found.
/// </summary>
public class ArenaHeroFightData
{
    // 阵位(1起)
    public byte slot;

    public ushort _hero_id;
    public byte _level;
    public byte _star;
    public byte _rank;

    // 专属武器等级
    public ushort weapon_level;

    // 技能等级
    public byte moba1_level;
    public byte moba2_level;
    public byte rage1_level;
    public byte rage2_level;
    public byte rage3_level;
    public byte special_level;

    // 星魂效果
    public byte star_soul_effects;

    public int _str;
    public int _int;
    public int _con;
    public int _dex;
    public int _hp_max;
    public ushort _sarm_max;
    public int _phy_atk;
    public int _mag_atk;
    public int _phy_def;
    public int _mag_def;
    public float _mv_spd;
    public float _crit;
    public float _crit_dmG;
    public float _phy_def_ignore;
    public float _mag_def_ignore;
    public float _atk_spd_bonus;
    public float _mv_spd_bonus;
    public float _cool_down;
    public float _natk_dmg_bonus;
    public float _sk_dmg_bonus;
    public float _phy_dmg_bonus;
    public float _mag_dmg_bonus;
    public float _sarm_dmg_bonuS;
    public float _team_sk_eng_bonus;
    public float _cure_bonus;
    public float _natk_leech;
    public float _sk_leech;
    public float _crit_res;
    public float _crit_dmg_res;
    public float _hp_regen;
    public float _dmg_rfl;
    public float _natk_dmg_rdu;
    public float _sk_dmg_rdu;
    public float _phy_dmg_rdu;
    public float _mag_dmg_rdu;
    public float _sarm_dmg_rdu;
}
