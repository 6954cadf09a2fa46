/*
 * Parses a list of bits into an opponent's defence layout: a fixed-width header, then a
 * count-prefixed list of unit records, then a count-prefixed list of hero records.
 * OppoDefenderForm.Init drives the parse, and each nested record's Init reads its own fields from
 * the same list, passed along in turn. No offset is handed to UGCDataParser.CovertBits, so the
 * parse relies on it advancing through the shared list. Every read must therefore happen in the
 * exact order of the bit layout. Parsed values are exposed only through read-only properties.
 */
using System.Collections.Generic;

/// <summary>
/// 为 “打怪过关” 设计的此文件，解析的是 DefenderForm
/// </summary>
public class OppoDefenderForm
{
    /// <summary>
    /// Leaves every member null; the header and both lists exist only after Init has run.
    /// </summary>
    public OppoDefenderForm()
    {
    }

    /// <summary>
    /// Each Init call replaces these with new objects, so parsing again drops the previous results
    /// instead of appending to them.
    /// </summary>
    private HeaderInfo headerInfo;
    private List<UnitInfo> unitInfos;
    private List<HeroInfo> heroInfos;
    /// <summary>
    /// These return the live header and lists, not copies, so a caller that changes a list changes
    /// this form's state.
    /// </summary>
    public HeaderInfo mHeaderInfo { get { return headerInfo; } }
    public List<UnitInfo> mUnitInfoList { get { return unitInfos; } }
    public List<HeroInfo> mHeroInfoList { get { return heroInfos; } }

    /// <summary>
    /// Reads the whole form from _bits in one pass: a 204-bit header, an 8-bit unit count, that
    /// many 48-bit unit records, an 8-bit hero count, and that many 724-bit hero records. For
    /// example, 2 units and 1 hero take 204 + 8 + 2 × 48 + 8 + 724 = 1040 bits.
    /// </summary>
    public void Init(List<int> _bits)
    {
        // The lists are created before any reading, so even a form with zero units or heroes
        // exposes empty lists rather than null.
        headerInfo = new HeaderInfo();
        unitInfos = new List<UnitInfo>();
        heroInfos = new List<HeroInfo>();

        // The header must be read first because the unit count follows it directly in the stream.
        // If the header's size check fails, it reads nothing, but parsing still goes on here, so
        // the count is taken from the bits where the header would have been.
        headerInfo.Init(_bits);
        //解析UnitInfo（个数占8位）
        var unitInfoCount = (int)UGCDataParser.CovertBits(_bits, 8);
        // A count of zero skips the loop. Each pass consumes one unit record, and a record that
        // fails its size check is still added to the list with every field zero.
        for (int i = 0; i < unitInfoCount; i++)
        {
            // A new object for each pass, so every list entry holds its own values.
            var unitInfo = new UnitInfo();
            unitInfo.Init(_bits);
            unitInfos.Add(unitInfo);
        }

        //解析HeroInfo（个数占8位）
        var heroInfoCount = (int)UGCDataParser.CovertBits(_bits, 8);
        // The hero count is read only after the last unit record, because it sits right after that
        // record in the stream. A wrong unit count shifts every hero field that follows.
        for (int i = 0; i < heroInfoCount; i++)
        {
            // Each hero takes 724 bits. As with units, a hero whose size check fails is still
            // appended with every stat at zero.
            var heroInfo = new HeroInfo();
            heroInfo.Init(_bits);
            heroInfos.Add(heroInfo);
        }
    }
    /// <summary>
    /// Fixed-width map header: a 4-bit map id, an 8-bit map level, and twelve pairs of 8-bit
    /// monster card id and level. They are read in that order, for 204 bits in total.
    /// </summary>
    public class HeaderInfo
    {
        /// <summary>
        /// Bit widths of each field, in stream order. Size sums these same constants, so changing
        /// one changes Size too, and it also moves the position of every field after it.
        /// </summary>
        const int mapId_size = 4;                       //关卡副本ID，0无效
		const int mapLevel_size = 8;                    //关卡副本等级
        const int mobCardId1_size = 8;                  //怪物卡片ID1，0无效
		const int mobCardLevel1_size = 8;               //怪物卡片等级1
		const int mobCardId2_size = 8;                  //怪物卡片ID2，0无效
		const int mobCardLevel2_size = 8;               //怪物卡片等级2
		const int mobCardId3_size = 8;                  //怪物卡片ID3，0无效
		const int mobCardLevel3_size = 8;               //怪物卡片等级3
		const int mobCardId4_size = 8;                  //怪物卡片ID4，0无效
		const int mobCardLevel4_size = 8;               //怪物卡片等级4
		const int mobCardId5_size = 8;                  //怪物卡片ID5，0无效
		const int mobCardLevel5_size = 8;               //怪物卡片等级5
		const int mobCardId6_size = 8;                  //怪物卡片ID6，0无效
		const int mobCardLevel6_size = 8;               //怪物卡片等级6
		const int mobCardId7_size = 8;                  //怪物卡片ID7，0无效
		const int mobCardLevel7_size = 8;               //怪物卡片等级7
		const int mobCardId8_size = 8;                  //怪物卡片ID8，0无效
		const int mobCardLevel8_size = 8;               //怪物卡片等级8
		const int mobCardId9_size = 8;                  //怪物卡片ID9，0无效
		const int mobCardLevel9_size = 8;               //怪物卡片等级9
		const int mobCardId10_size = 8;                 //怪物卡片ID10，0无效
		const int mobCardLevel10_size = 8;              //怪物卡片等级10
		const int mobCardId11_size = 8;                 //怪物卡片ID11，0无效
		const int mobCardLevel11_size = 8;              //怪物卡片等级11
		const int mobCardId12_size = 8;                 //怪物卡片ID12，0无效
		const int mobCardLevel12_size = 8;              //怪物卡片等级12
        /// <summary>
        /// These stay 0 when Init rejects the input, which is the value the constant comments mark
        /// as invalid for the map id and card ids.
        /// </summary>
        private int mapId;
        private int mapLevel;
        private int mobCardId1;
        private int mobCardLevel1;
        private int mobCardId2;
        private int mobCardLevel2;
        private int mobCardId3;
        private int mobCardLevel3;
        private int mobCardId4;
        private int mobCardLevel4;
        private int mobCardId5;
        private int mobCardLevel5;
        private int mobCardId6;
        private int mobCardLevel6;
        private int mobCardId7;
        private int mobCardLevel7;
        private int mobCardId8;
        private int mobCardLevel8;
        private int mobCardId9;
        private int mobCardLevel9;
        private int mobCardId10;
        private int mobCardLevel10;
        private int mobCardId11;
        private int mobCardLevel11;
        private int mobCardId12;
        private int mobCardLevel12;
        /// <summary>
        /// Read-only views; the values change only through Init.
        /// </summary>
        public int MapId { get { return mapId; } }
        public int MapLevel { get { return mapLevel; } }
        public int MobCardId1 { get { return mobCardId1; } }
        public int MobCardLevel1 { get { return mobCardLevel1; } }
        public int MobCardId2 { get { return mobCardId2; } }
        public int MobCardLevel2 { get { return mobCardLevel2; } }
        public int MobCardId3 { get { return mobCardId3; } }
        public int MobCardLevel3 { get { return mobCardLevel3; } }
        public int MobCardId4 { get { return mobCardId4; } }
        public int MobCardLevel4 { get { return mobCardLevel4; } }
        public int MobCardId5 { get { return mobCardId5; } }
        public int MobCardLevel5 { get { return mobCardLevel5; } }
        public int MobCardId6 { get { return mobCardId6; } }
        public int MobCardLevel6 { get { return mobCardLevel6; } }
        public int MobCardId7 { get { return mobCardId7; } }
        public int MobCardLevel7 { get { return mobCardLevel7; } }
        public int MobCardId8 { get { return mobCardId8; } }
        public int MobCardLevel8 { get { return mobCardLevel8; } }
        public int MobCardId9 { get { return mobCardId9; } }
        public int MobCardLevel9 { get { return mobCardLevel9; } }
        public int MobCardId10 { get { return mobCardId10; } }
        public int MobCardLevel10 { get { return mobCardLevel10; } }
        public int MobCardId11 { get { return mobCardId11; } }
        public int MobCardLevel11 { get { return mobCardLevel11; } }
        public int MobCardId12 { get { return mobCardId12; } }
        public int MobCardLevel12 { get { return mobCardLevel12; } }

        /// <summary>
        /// Fills all 26 fields from _bits in declaration order, each read with its own width
        /// constant.
        /// </summary>
        public void Init(List<int> _bits)
        {
            // Rejects a list holding fewer than 204 bits before reading anything, so the fields
            // are left as they were rather than half filled. The only sign of failure is the log
            // entry.
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("HeaderInfo 解析错误");
                return;
            }

            // This is the only 4-bit field; every other header field is a byte wide, so the header
            // ends half a byte off a byte boundary (204 = 25 × 8 + 4).
            mapId = (int)UGCDataParser.CovertBits(_bits, mapId_size);
            mapLevel = (int)UGCDataParser.CovertBits(_bits, mapLevel_size);
            // Card id and level alternate within each slot, id first, and slots 1 to 12 follow in
            // order. Swapping two calls would misread both values without any error.
            mobCardId1 = (int)UGCDataParser.CovertBits(_bits, mobCardId1_size);
            mobCardLevel1 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel1_size);
            mobCardId2 = (int)UGCDataParser.CovertBits(_bits, mobCardId2_size);
            mobCardLevel2 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel2_size);
            mobCardId3 = (int)UGCDataParser.CovertBits(_bits, mobCardId3_size);
            mobCardLevel3 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel3_size);
            mobCardId4 = (int)UGCDataParser.CovertBits(_bits, mobCardId4_size);
            mobCardLevel4 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel4_size);
            mobCardId5 = (int)UGCDataParser.CovertBits(_bits, mobCardId5_size);
            mobCardLevel5 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel5_size);
            mobCardId6 = (int)UGCDataParser.CovertBits(_bits, mobCardId6_size);
            mobCardLevel6 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel6_size);
            mobCardId7 = (int)UGCDataParser.CovertBits(_bits, mobCardId7_size);
            mobCardLevel7 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel7_size);
            mobCardId8 = (int)UGCDataParser.CovertBits(_bits, mobCardId8_size);
            mobCardLevel8 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel8_size);
            mobCardId9 = (int)UGCDataParser.CovertBits(_bits, mobCardId9_size);
            mobCardLevel9 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel9_size);
            mobCardId10 = (int)UGCDataParser.CovertBits(_bits, mobCardId10_size);
            mobCardLevel10 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel10_size);
            mobCardId11 = (int)UGCDataParser.CovertBits(_bits, mobCardId11_size);
            mobCardLevel11 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel11_size);
            mobCardId12 = (int)UGCDataParser.CovertBits(_bits, mobCardId12_size);
            // The last header field; the next bits in the stream are the 8-bit unit count read by
            // the outer Init.
            mobCardLevel12 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel12_size);
        }

        /// <summary>
        /// Sums the field widths: 4 + 8 + 24 × 8 = 204 bits. It is built only from constants, so
        /// every instance reports the same value, even before Init.
        /// </summary>
        public int Size { get { return mapId_size + mapLevel_size + mobCardId1_size + mobCardLevel1_size + mobCardId2_size + mobCardLevel2_size + mobCardId3_size + mobCardLevel3_size + mobCardId4_size + mobCardLevel4_size + mobCardId5_size + mobCardLevel5_size + mobCardId6_size + mobCardLevel6_size + mobCardId7_size + mobCardLevel7_size + mobCardId8_size + mobCardLevel8_size + mobCardId9_size + mobCardLevel9_size + mobCardId10_size + mobCardLevel10_size + mobCardId11_size + mobCardLevel11_size + mobCardId12_size + mobCardLevel12_size; } }
    }
    /// <summary>
    /// One placed unit of 48 bits: 16-bit X and Z coordinates, then an 8-bit unit id and an 8-bit
    /// level.
    /// </summary>
    public class UnitInfo
    {
        const int x_size = 16;                          //坐标X(单位：像素)
		const int z_size = 16;                          //坐标Z(单位：像素)
		const int unitId_size = 8;                      //UnitId，当前实例为2（塔、宝箱）
		const int unitLevel_size = 8;                   //塔等级，默认为1
        /// <summary>
        /// These remain 0 if Init rejects a short list.
        /// </summary>
        private int x;
        private int z;
        private int unitId;
        private int unitLevel;
        public int mX { get { return x; } }
        public int mZ { get { return z; } }
        public int mUnitId { get { return unitId; } }
        public int mUnitLevel { get { return unitLevel; } }

        /// <summary>
        /// Reads the four fields in the order x, z, unitId, unitLevel. Reordering these calls would
        /// misread the values without any error being raised.
        /// </summary>
        public void Init(List<int> _bits)
        {
            // Needs at least 48 bits. With fewer, it logs and returns without reading, so the next
            // record or count is taken from these same bits.
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("UnitInfo 解析错误");
                return;
            }

            x = (int)UGCDataParser.CovertBits(_bits, x_size);
            z = (int)UGCDataParser.CovertBits(_bits, z_size);
            unitId = (int)UGCDataParser.CovertBits(_bits, unitId_size);
            unitLevel = (int)UGCDataParser.CovertBits(_bits, unitLevel_size);
        }

        /// <summary>
        /// 16 + 16 + 8 + 8 = 48 bits.
        /// </summary>
        public int Size { get { return x_size + z_size + unitId_size + unitLevel_size; } }
    }
    /// <summary>
    /// One hero record: 48 fields totalling 724 bits. It holds position, id and star, seven
    /// byte-wide skill levels, a 24-bit max HP, and then 16- and 17-bit combat stats.
    /// </summary>
    public class HeroInfo
    {
        /// <summary>
        /// Widths of 8, 16, 17 and 24 bits are mixed, so later fields do not fall on byte
        /// boundaries. Each constant must equal the width of its field in the stream.
        /// </summary>
        const int x_size = 16;                          //坐标X(单位：像素)
		const int z_size = 16;                          //坐标Z(单位：像素)
		const int heroId_size = 16;                     //HeroId
		const int star_size = 16;                       //星级
		const int level_size = 8;                       //等级
		const int moba1Level_size = 8;                  //Moba被动技能1等级
		const int moba2Level_size = 8;                  //Moba被动技能2等级
		const int rage1Level_size = 8;                  //Moba大招等级
		const int rage2Level_size = 8;                  //非Moba被动技能1等级
		const int rage3Level_size = 8;                  //非Moba被动技能2等级
		const int specialLevel_size = 8;                //特殊技能等级
		const int hpmax_size = 24;                      //血量
		const int sarmmax_size = 16;                    //骨盾（MOBA不起作用）
		/// <summary>
		/// Four 17-bit fields in a row (68 bits) start at bit 160 of the record and end at bit 228,
		/// so every field after them is half a byte off byte alignment.
		/// </summary>
		const int phyatk_size = 17;                     //物理攻击
		const int magatk_size = 17;                     //魔法攻击
		const int phydef_size = 17;                     //物理防御
		const int magdef_size = 17;                     //魔法防御
		const int crit_size = 16;                       //暴击几率
		const int critdmg_size = 16;                    //暴击伤害
		const int phydefIgnore_size = 16;               //物理防御穿透
		const int magdefIgnore_size = 16;               //魔法防御穿透
		const int atkspdBonus_size = 16;                //攻击速度
		const int mvspdBonus_size = 16;                 //移动速度加成
		const int coolDown_size = 16;                   //冷却缩减
		const int natkdmgBonus_size = 16;               //普攻伤害加成
		const int skdmgBonus_size = 16;                 //技能伤害加成
		const int phydmgBonus_size = 16;                //物理伤害加成
		const int magdmgBonus_size = 16;                //魔法伤害加成
		const int sarmdmgBonus_size = 16;               //骨盾伤害加成
		const int teamskengBonus_size = 16;             //群体技能加成
		const int natkleech_size = 16;                  //普攻吸血百分比
		const int skleech_size = 16;                    //技能吸血百分比
		const int cureBonus_size = 16;                  //治疗加成
		const int cureFix_size = 16;                    //固定治疗量
		const int critres_size = 16;                    //降低暴击率
		const int critdmgres_size = 16;                 //降低暴击伤害
		const int hpregen_size = 16;                    //每秒回血
		const int dmgrfl_size = 16;                     //伤害反弹系数
		const int natkdmgrdu_size = 16;                 //普攻易伤系数
		const int skdmgrdu_size = 16;                   //技能易仍系数
		const int phydmgrdu_size = 16;                  //物理易伤系数
		const int magdmgrdu_size = 16;                  //魔法易伤系数
		const int sarmdmgrdu_size = 16;                 //骨盾易伤系数
		const int angerBonus_size = 16;                 //怒气加成
		const int poisonRes_size = 16;                  //中毒抗性（MOBA不起作用）
		const int burnRes_size = 16;                    //燃烧抗性（MOBA不起作用）
		const int bleedRes_size = 16;                   //流血抗性（MOBA不起作用）
		const int plagueRes_size = 16;                  //瘟疫抗性（MOBA不起作用）
        /// <summary>
        /// Every field defaults to 0, and a rejected record keeps those zeros.
        /// </summary>
        private int x;
        private int z;
        private int heroId;
        private int star;
        private int level;
        private int moba1Level;
        private int moba2Level;
        private int rage1Level;
        private int rage2Level;
        private int rage3Level;
        private int specialLevel;
        private int hpmax;
        private int sarmmax;
        private int phyatk;
        private int magatk;
        private int phydef;
        private int magdef;
        private int crit;
        private int critdmg;
        private int phydefIgnore;
        private int magdefIgnore;
        private int atkspdBonus;
        private int mvspdBonus;
        private int coolDown;
        private int natkdmgBonus;
        private int skdmgBonus;
        private int phydmgBonus;
        private int magdmgBonus;
        private int sarmdmgBonus;
        private int teamskengBonus;
        private int natkleech;
        private int skleech;
        private int cureBonus;
        private int cureFix;
        private int critres;
        private int critdmgres;
        private int hpregen;
        private int dmgrfl;
        private int natkdmgrdu;
        private int skdmgrdu;
        private int phydmgrdu;
        private int magdmgrdu;
        private int sarmdmgrdu;
        private int angerBonus;
        private int poisonRes;
        private int burnRes;
        private int bleedRes;
        private int plagueRes;
        /// <summary>
        /// Read-only accessors over the parsed values; the fields behind them change only through
        /// Init.
        /// </summary>
        public int mX { get { return x; } }
        public int mZ { get { return z; } }
        public int mHeroId { get { return heroId; } }
        public int mStar { get { return star; } }
        public int mLevel { get { return level; } }
        public int mMoba1Level { get { return moba1Level; } }
        public int mMoba2Level { get { return moba2Level; } }
        public int mRage1Level { get { return rage1Level; } }
        public int mRage2Level { get { return rage2Level; } }
        public int mRage3Level { get { return rage3Level; } }
        public int mSpecialLevel { get { return specialLevel; } }
        public int mHpMax { get { return hpmax; } }
        public int mSarmMax { get { return sarmmax; } }
        public int mPhyAtk { get { return phyatk; } }
        public int mMagAtk { get { return magatk; } }
        public int mPhyDef { get { return phydef; } }
        public int mMagDef { get { return magdef; } }
        public int mCrit { get { return crit; } }
        public int mCritDmg { get { return critdmg; } }
        public int mPhyDefIgnore { get { return phydefIgnore; } }
        public int mMagDefIgnore { get { return magdefIgnore; } }
        public int mAtkSpdBonus { get { return atkspdBonus; } }
        public int mMvSpdBonus { get { return mvspdBonus; } }
        public int mCoolDown { get { return coolDown; } }
        public int mNAtkDmgBonus { get { return natkdmgBonus; } }
        public int mSkDmgBonus { get { return skdmgBonus; } }
        public int mPhyDmgBonus { get { return phydmgBonus; } }
        public int mMagDmgBonus { get { return magdmgBonus; } }
        public int mSarmDmgBonus { get { return sarmdmgBonus; } }
        public int mTeamSkengBonus { get { return teamskengBonus; } }
        public int mNAtkLeech { get { return natkleech; } }
        public int mCureBonus { get { return cureBonus; } }
        public int mCureFix { get { return cureFix; } }
        public int mCritRes { get { return critres; } }
        public int mCritDmgRes { get { return critdmgres; } }
        public int mHpRegen { get { return hpregen; } }
        public int mDmgRfl { get { return dmgrfl; } }
        public int mNAtkDmgRdu { get { return natkdmgrdu; } }
        public int mSkDmgRdu { get { return skdmgrdu; } }
        public int mPhyDmgRdu { get { return phydmgrdu; } }
        public int mMagDmgRdu { get { return magdmgrdu; } }
        public int mSarmDmgRdu { get { return sarmdmgrdu; } }
        public int mAngerBonus { get { return angerBonus; } }
        public int mPoisonRes { get { return poisonRes; } }
        public int mBurnRes { get { return burnRes; } }
        public int mBleedRes { get { return bleedRes; } }
        public int mPlagueRes { get { return plagueRes; } }

        /// <summary>
        /// Reads all 48 fields in declaration order, each with its matching width constant.
        /// </summary>
        public void Init(List<int> _bits)
        {
            // Needs at least 724 bits. A shorter list is logged and left unread, and this hero
            // keeps every field at zero.
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("HeroInfo 解析错误");
                return;
            }

            // Position and identity come first: x, z, heroId and star take 16 bits each, 64 bits
            // together.
            x = (int)UGCDataParser.CovertBits(_bits, x_size);
            z = (int)UGCDataParser.CovertBits(_bits, z_size);
            heroId = (int)UGCDataParser.CovertBits(_bits, heroId_size);
            star = (int)UGCDataParser.CovertBits(_bits, star_size);
            // Seven 8-bit skill levels follow, 56 bits in all, bringing the offset within the
            // record to 120.
            level = (int)UGCDataParser.CovertBits(_bits, level_size);
            moba1Level = (int)UGCDataParser.CovertBits(_bits, moba1Level_size);
            moba2Level = (int)UGCDataParser.CovertBits(_bits, moba2Level_size);
            rage1Level = (int)UGCDataParser.CovertBits(_bits, rage1Level_size);
            rage2Level = (int)UGCDataParser.CovertBits(_bits, rage2Level_size);
            rage3Level = (int)UGCDataParser.CovertBits(_bits, rage3Level_size);
            specialLevel = (int)UGCDataParser.CovertBits(_bits, specialLevel_size);
            // hpmax is the one 24-bit field. Together with the 16-bit sarmmax after it, the offset
            // reaches bit 160.
            hpmax = (int)UGCDataParser.CovertBits(_bits, hpmax_size);
            sarmmax = (int)UGCDataParser.CovertBits(_bits, sarmmax_size);
            phyatk = (int)UGCDataParser.CovertBits(_bits, phyatk_size);
            magatk = (int)UGCDataParser.CovertBits(_bits, magatk_size);
            phydef = (int)UGCDataParser.CovertBits(_bits, phydef_size);
            magdef = (int)UGCDataParser.CovertBits(_bits, magdef_size);
            // From here to the end, 31 fields are each 16 bits wide, starting at bit 228.
            crit = (int)UGCDataParser.CovertBits(_bits, crit_size);
            critdmg = (int)UGCDataParser.CovertBits(_bits, critdmg_size);
            phydefIgnore = (int)UGCDataParser.CovertBits(_bits, phydefIgnore_size);
            magdefIgnore = (int)UGCDataParser.CovertBits(_bits, magdefIgnore_size);
            atkspdBonus = (int)UGCDataParser.CovertBits(_bits, atkspdBonus_size);
            mvspdBonus = (int)UGCDataParser.CovertBits(_bits, mvspdBonus_size);
            coolDown = (int)UGCDataParser.CovertBits(_bits, coolDown_size);
            natkdmgBonus = (int)UGCDataParser.CovertBits(_bits, natkdmgBonus_size);
            skdmgBonus = (int)UGCDataParser.CovertBits(_bits, skdmgBonus_size);
            phydmgBonus = (int)UGCDataParser.CovertBits(_bits, phydmgBonus_size);
            magdmgBonus = (int)UGCDataParser.CovertBits(_bits, magdmgBonus_size);
            sarmdmgBonus = (int)UGCDataParser.CovertBits(_bits, sarmdmgBonus_size);
            teamskengBonus = (int)UGCDataParser.CovertBits(_bits, teamskengBonus_size);
            // Each call here is needed to move past its bits, so removing any one line would shift
            // every field after it.
            natkleech = (int)UGCDataParser.CovertBits(_bits, natkleech_size);
            skleech = (int)UGCDataParser.CovertBits(_bits, skleech_size);
            cureBonus = (int)UGCDataParser.CovertBits(_bits, cureBonus_size);
            cureFix = (int)UGCDataParser.CovertBits(_bits, cureFix_size);
            critres = (int)UGCDataParser.CovertBits(_bits, critres_size);
            critdmgres = (int)UGCDataParser.CovertBits(_bits, critdmgres_size);
            hpregen = (int)UGCDataParser.CovertBits(_bits, hpregen_size);
            dmgrfl = (int)UGCDataParser.CovertBits(_bits, dmgrfl_size);
            natkdmgrdu = (int)UGCDataParser.CovertBits(_bits, natkdmgrdu_size);
            skdmgrdu = (int)UGCDataParser.CovertBits(_bits, skdmgrdu_size);
            phydmgrdu = (int)UGCDataParser.CovertBits(_bits, phydmgrdu_size);
            magdmgrdu = (int)UGCDataParser.CovertBits(_bits, magdmgrdu_size);
            sarmdmgrdu = (int)UGCDataParser.CovertBits(_bits, sarmdmgrdu_size);
            angerBonus = (int)UGCDataParser.CovertBits(_bits, angerBonus_size);
            poisonRes = (int)UGCDataParser.CovertBits(_bits, poisonRes_size);
            burnRes = (int)UGCDataParser.CovertBits(_bits, burnRes_size);
            bleedRes = (int)UGCDataParser.CovertBits(_bits, bleedRes_size);
            // The last field ends the record at bit 724 (228 + 31 × 16). The next hero record, if
            // any, starts right after it.
            plagueRes = (int)UGCDataParser.CovertBits(_bits, plagueRes_size);
        }

        /// <summary>
        /// Sum of all 48 widths: 64 + 56 + 24 + 16 + 4 × 17 + 31 × 16 = 724 bits.
        /// </summary>
        public int Size { get { return x_size + z_size + heroId_size + star_size + level_size + moba1Level_size + moba2Level_size + rage1Level_size + rage2Level_size + rage3Level_size + specialLevel_size + hpmax_size + sarmmax_size + phyatk_size + magatk_size + phydef_size + magdef_size + crit_size + critdmg_size + phydefIgnore_size + magdefIgnore_size + atkspdBonus_size + mvspdBonus_size + coolDown_size + natkdmgBonus_size + skdmgBonus_size + phydmgBonus_size + magdmgBonus_size + sarmdmgBonus_size + teamskengBonus_size + natkleech_size + skleech_size + cureBonus_size + cureFix_size + critres_size + critdmgres_size + hpregen_size + dmgrfl_size + natkdmgrdu_size + skdmgrdu_size + phydmgrdu_size + magdmgrdu_size + sarmdmgrdu_size + angerBonus_size + poisonRes_size + burnRes_size + bleedRes_size + plagueRes_size; } }
    }
}
