/*
 * Decodes a packed attacker lineup from a list of 0/1 ints into a header record followed by a
 * variable number of hero records. Every read goes through UGCDataParser.CovertBits, which takes
 * its value from the front of the shared list and removes those bits, so the order of reads in
 * each Init is the bit layout itself. Init reads the header first, then an 8-bit hero count, then
 * that many hero records back to back. Any trailing bits stay in the caller's list.
 */
using System.Collections.Generic;

//新上阵方式
public class AttackerFormDetail
{
    /// <summary>
    /// Both fields stay null until Init runs. Each Init call replaces them with fresh objects, so a
    /// second call discards earlier results rather than appending to them.
    /// </summary>
    HeaderInfo headerInfo;
    List<HeroInfo> heroInfos;
    /// <summary>
    /// mHeaderInfo and mHeroInfos return the live objects, not copies, so a caller that changes
    /// mHeroInfos changes this instance's list.
    /// </summary>
    public HeaderInfo mHeaderInfo
    {
        get { return headerInfo; }
    }
    public List<HeroInfo> mHeroInfos
    {
        get { return heroInfos; }
    }
    /// <summary>
    /// Consumes bits from _bits in place. After a full parse the list has lost the header, count
    /// and hero bits: 224 + 8 + 644 × count. Callers must not reuse the list expecting it to be
    /// unchanged.
    /// </summary>
    public void Init(List<int> _bits)
    {
        headerInfo = new HeaderInfo();
        heroInfos = new List<HeroInfo>();

        // The header must be read before the count because both come off the front of the same
        // list; swapping them would misalign every later field.
        headerInfo.Init(_bits);


        // The count is 8 bits wide, so there are at most 255 heroes. For example, leading bits
        // 00000011 give count 3, and three 644-bit hero records follow. This read has no length
        // check of its own, so it relies on the list holding at least 8 more bits.
        int count = (int)UGCDataParser.CovertBits(_bits, 8);
        // Heroes are read strictly in sequence. Each iteration's Init removes its 644 bits, so the
        // next HeroInfo sees the following record at the front of the list.
        for (int i = 0; i < count; i++)
        {
            HeroInfo heroInfo = new HeroInfo();
            heroInfo.Init(_bits);

            // A HeroInfo whose size check fails logs, consumes nothing and is still added with all
            // fields 0.
            heroInfos.Add(heroInfo);
        }
    }

    /// <summary>
    /// Holds two map-skill id/level pairs and twelve mob-card id/level pairs, each field 8 bits,
    /// read in interleaved id-then-level order: 28 fields and 224 bits in all.
    /// </summary>
    public class HeaderInfo
    {

        /// <summary>
        /// Widths in bits of each field; an 8-bit field decodes to 0 through 255. These constants
        /// drive both the reads in Init and the Size total, so changing one width keeps the two
        /// consistent. Adding a field needs both a new read and a new term in Size.
        /// </summary>
        const int mapSkillId1_size = 8;
        const int mapSkillLevel1_size = 8;

        const int mapSkillId2_size = 8;
        const int mapSkillLevel2_size = 8;

        const int mobCardId1_size = 8;
        const int mobCardLevel1_size = 8;

        const int mobCardId2_size = 8;
        const int mobCardLevel2_size = 8;

        const int mobCardId3_size = 8;
        const int mobCardLevel3_size = 8;

        const int mobCardId4_size = 8;
        const int mobCardLevel4_size = 8;

        const int mobCardId5_size = 8;
        const int mobCardLevel5_size = 8;

        const int mobCardId6_size = 8;
        const int mobCardLevel6_size = 8;

        const int mobCardId7_size = 8;
        const int mobCardLevel7_size = 8;

        const int mobCardId8_size = 8;
        const int mobCardLevel8_size = 8;

        const int mobCardId9_size = 8;
        const int mobCardLevel9_size = 8;

        const int mobCardId10_size = 8;
        const int mobCardLevel10_size = 8;

        const int mobCardId11_size = 8;
        const int mobCardLevel11_size = 8;

        const int mobCardId12_size = 8;
        const int mobCardLevel12_size = 8;



        //编码信息
        int mapSkillId1;
        /// <summary>
        /// All decoded values remain 0 if Init's size check fails, since nothing is read.
        /// </summary>
        int mapSkillLevel1;
        int mapSkillId2;
        int mapSkillLevel2;
        int mobCardId1;
        int mobCardLevel1;
        int mobCardId2;
        int mobCardLevel2;
        int mobCardId3;
        int mobCardLevel3;
        int mobCardId4;
        int mobCardLevel4;
        int mobCardId5;
        int mobCardLevel5;
        int mobCardId6;
        int mobCardLevel6;
        int mobCardId7;
        int mobCardLevel7;
        int mobCardId8;
        int mobCardLevel8;
        int mobCardId9;
        int mobCardLevel9;
        int mobCardId10;
        int mobCardLevel10;
        int mobCardId11;
        int mobCardLevel11;
        int mobCardId12;
        int mobCardLevel12;

        //获取结果
        public int MapSkillId1
        {
            // The getters only expose the decoded fields; none of them checks that Init has run.
            get { return mapSkillId1; }
        }
        public int MapSkillLevel1
        {
            get { return mapSkillLevel1; }
        }
        public int MapSkillId2
        {
            get { return mapSkillId2; }
        }
        public int MapSkillLevel2
        {
            get { return mapSkillLevel2; }
        }
        public int MobCardId1
        {
            get { return mobCardId1; }
        }
        public int MobCardLevel1
        {
            get { return mobCardLevel1; }
        }
        public int MobCardId2
        {
            get { return mobCardId2; }
        }
        public int MobCardLevel2
        {
            get { return mobCardLevel2; }
        }
        public int MobCardId3
        {
            get { return mobCardId3; }
        }
        public int MobCardLevel3
        {
            get { return mobCardLevel3; }
        }
        public int MobCardId4
        {
            get { return mobCardId4; }
        }
        public int MobCardLevel4
        {
            get { return mobCardLevel4; }
        }
        public int MobCardId5
        {
            get { return mobCardId5; }
        }
        public int MobCardLevel5
        {
            get { return mobCardLevel5; }
        }
        public int MobCardId6
        {
            get { return mobCardId6; }
        }
        public int MobCardLevel6
        {
            get { return mobCardLevel6; }
        }
        public int MobCardId7
        {
            get { return mobCardId7; }
        }
        public int MobCardLevel7
        {
            get { return mobCardLevel7; }
        }
        public int MobCardId8
        {
            get { return mobCardId8; }
        }
        public int MobCardLevel8
        {
            get { return mobCardLevel8; }
        }
        public int MobCardId9
        {
            get { return mobCardId9; }
        }
        public int MobCardLevel9
        {
            get { return mobCardLevel9; }
        }
        public int MobCardId10
        {
            get { return mobCardId10; }
        }
        public int MobCardLevel10
        {
            get { return mobCardLevel10; }
        }
        public int MobCardId11
        {
            get { return mobCardId11; }
        }
        public int MobCardLevel11
        {
            get { return mobCardLevel11; }
        }
        public int MobCardId12
        {
            get { return mobCardId12; }
        }
        public int MobCardLevel12
        {
            get { return mobCardLevel12; }
        }

        /// <summary>
        /// Checks the whole header length up front so no field is read from a short list. On
        /// failure it logs and returns without removing any bits, so the count read in
        /// AttackerFormDetail.Init then starts where the header would have.
        /// </summary>
        public void Init(List<int> _bits)
        {
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("HeaderInfo 解析错误");
                return;
            }
            // Each pair is read id first, then level. The first 8 bits of the list become
            // mapSkillId1 (00001010 gives 10), and the next 8 become its level.
            mapSkillId1 = (int)UGCDataParser.CovertBits(_bits, mapSkillId1_size);
            mapSkillLevel1 = (int)UGCDataParser.CovertBits(_bits, mapSkillLevel1_size);

            mapSkillId2 = (int)UGCDataParser.CovertBits(_bits, mapSkillId2_size);
            mapSkillLevel2 = (int)UGCDataParser.CovertBits(_bits, mapSkillLevel2_size);

            // The mob card pairs follow the two map skill pairs, so mobCardId1 starts at bit 32 of
            // the header.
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

            // The last pair ends at bit 224, exactly Size, so the front of the list is then
            // positioned at the hero count.
            mobCardId12 = (int)UGCDataParser.CovertBits(_bits, mobCardId12_size);
            mobCardLevel12 = (int)UGCDataParser.CovertBits(_bits, mobCardLevel12_size);
        }

        public int Size
        {
            get
            {
                // 28 fields of 8 bits give 224. Init compares this against the remaining list
                // length before reading.
                return mapSkillId1_size + mapSkillLevel1_size +
                    mapSkillId2_size + mapSkillLevel2_size +
                    mobCardId1_size + mobCardLevel1_size +
                    mobCardId2_size + mobCardLevel2_size +
                    mobCardId3_size + mobCardLevel3_size +
                    mobCardId4_size + mobCardLevel4_size +
                    mobCardId5_size + mobCardLevel5_size +
                    mobCardId6_size + mobCardLevel6_size +
                    mobCardId7_size + mobCardLevel7_size +
                    mobCardId8_size + mobCardLevel8_size +
                    mobCardId9_size + mobCardLevel9_size +
                    mobCardId10_size + mobCardLevel10_size +
                    mobCardId11_size + mobCardLevel11_size +
                    mobCardId12_size + mobCardLevel12_size;
            }
        }
    }

    /// <summary>
    /// Holds one hero's id, star, level and stat values as unsigned integers of varying widths: 40
    /// fields totaling 644 bits.
    /// </summary>
    public class HeroInfo
    {
        /// <summary>
        /// Widths are not uniform. Most fields use 16 bits (0 to 65535), level uses 8, hpmax uses
        /// 24, and phyatk, magatk, phydef and magdef use 17 (0 to 131071). The order of reads must
        /// match this table exactly.
        /// </summary>
        const int heroId_size = 16;
        const int star_size = 16;
        const int level_size = 8;
        /// <summary>
        /// 24 bits allow values up to 16777215. CovertBits returns a double built from powers of
        /// two, so widths this size cast to int without loss.
        /// </summary>
        const int hpmax_size = 24;
        const int sarmmax_size = 16;
        const int phyatk_size = 17;
        const int magatk_size = 17;
        const int phydef_size = 17;
        const int magdef_size = 17;
        const int crit_size = 16;
        const int critdmg_size = 16;
        const int phydefIgnore_size = 16;
        const int magdefIgnore_size = 16;
        const int atkspdBonus_size = 16;
        const int mvspdBonus_size = 16;
        const int coolDown_size = 16;
        const int natkdmgBonus_size = 16;
        const int skdmgBonus_size = 16;
        const int phydmgBonus_size = 16;
        const int magdmgBonus_size = 16;
        const int sarmdmgBonus_size = 16;
        const int teamskengBonus_size = 16;
        const int natkleech_size = 16;
        const int skleech_size = 16;
        const int cureBonus_size = 16;
        const int cureFix_size = 16;
        const int critres_size = 16;
        const int critdmgres_size = 16;
        const int hpregen_size = 16;
        const int dmgrfl_size = 16;
        const int natkdmgrdu_size = 16;
        const int skdmgrdu_size = 16;
        const int phydmgrdu_size = 16;
        const int magdmgrdu_size = 16;
        const int sarmdmgrdu_size = 16;
        const int angerBonus_size = 16;
        const int poisonRes_size = 16;
        const int burnRes_size = 16;
        const int bleedRes_size = 16;
        const int plagueRes_size = 16;


        //编码信息
        int heroId;
        /// <summary>
        /// With 0/1 bits as produced by CovertBytes2bits, CovertBits only sums nonnegative terms,
        /// so none of these values is negative.
        /// </summary>
        int star;
        int level;
        int hpmax;
        int sarmmax;
        int phyatk;
        int magatk;
        int phydef;
        int magdef;
        int crit;
        int critdmg;
        int phydefIgnore;
        int magdefIgnore;
        int atkspdBonus;
        int mvspdBonus;
        int coolDown;
        int natkdmgBonus;
        int skdmgBonus;
        int phydmgBonus;
        int magdmgBonus;
        int sarmdmgBonus;
        int teamskengBonus;
        int natkleech;
        int skleech;
        int cureBonus;
        int cureFix;
        int critres;
        int critdmgres;
        int hpregen;
        int dmgrfl;
        int natkdmgrdu;
        int skdmgrdu;
        int phydmgrdu;
        int magdmgrdu;
        int sarmdmgrdu;
        int angerBonus;
        int poisonRes;
        int burnRes;
        int bleedRes;
        int plagueRes;

        //获取结果
        public int HeroId
        {
            get { return heroId; }
        }
        public int Star
        {
            get { return star; }
        }
        public int Level
        {
            get { return level; }
        }
        public int Hpmax
        {
            get { return hpmax; }
        }
        public int Sarmmax
        {
            get { return sarmmax; }
        }
        public int Phyatk
        {
            get { return phyatk; }
        }
        public int Magatk
        {
            get { return magatk; }
        }
        public int Phydef
        {
            get { return phydef; }
        }
        public int Magdef
        {
            get { return magdef; }
        }
        public int Crit
        {
            get { return crit; }
        }
        public int Critdmg
        {
            get { return critdmg; }
        }
        public int PhydefIgnore
        {
            get { return phydefIgnore; }
        }
        public int MagdefIgnore
        {
            get { return magdefIgnore; }
        }
        public int AtkspdBonus
        {
            get { return atkspdBonus; }
        }
        public int MvspdBonus
        {
            get { return mvspdBonus; }
        }
        public int CoolDown
        {
            get { return coolDown; }
        }
        public int NatkdmgBonus
        {
            get { return natkdmgBonus; }
        }
        public int SkdmgBonus
        {
            get { return skdmgBonus; }
        }
        public int PhydmgBonus
        {
            get { return phydmgBonus; }
        }
        public int MagdmgBonus
        {
            get { return magdmgBonus; }
        }
        public int SarmdmgBonus
        {
            get { return sarmdmgBonus; }
        }
        public int TeamskengBonus
        {
            get { return teamskengBonus; }
        }
        public int Natkleech
        {
            get { return natkleech; }
        }
        public int Skleech
        {
            get { return skleech; }
        }
        public int CureBonus
        {
            get { return cureBonus; }
        }
        public int CureFix
        {
            get { return cureFix; }
        }
        public int Critres
        {
            get { return critres; }
        }
        public int Critdmgres
        {
            get { return critdmgres; }
        }
        public int Hpregen
        {
            get { return hpregen; }
        }
        public int Dmgrfl
        {
            get { return dmgrfl; }
        }
        public int Natkdmgrdu
        {
            get { return natkdmgrdu; }
        }
        public int Skdmgrdu
        {
            get { return skdmgrdu; }
        }
        public int Phydmgrdu
        {
            get { return phydmgrdu; }
        }
        public int Magdmgrdu
        {
            get { return magdmgrdu; }
        }
        public int Sarmdmgrdu
        {
            get { return sarmdmgrdu; }
        }
        public int Anger_bonus
        {
            get { return angerBonus; }
        }
        public int PoisonRes
        {
            get { return poisonRes; }
        }
        public int BurnRes
        {
            get { return burnRes; }
        }
        public int BleedRes
        {
            get { return bleedRes; }
        }
        public int PlagueRes
        {
            get { return plagueRes; }
        }

        /// <summary>
        /// Follows the same contract as HeaderInfo.Init. The 644-bit check runs first, and a short
        /// list logs and leaves every field 0 without consuming bits. Otherwise exactly Size bits
        /// are removed, in the order of the width table.
        /// </summary>
        public void Init(List<int> _bits)
        {
            if (_bits.Count < Size)
            {
                CatDebugger.LogError("HeroInfo 解析错误");
                return;
            }
            // If the first 16 bits are 0000000001100100, heroId becomes 100, and the next read,
            // star, begins 16 bits later.
            heroId = (int)UGCDataParser.CovertBits(_bits, heroId_size);
            star = (int)UGCDataParser.CovertBits(_bits, star_size);
            level = (int)UGCDataParser.CovertBits(_bits, level_size);
            // hpmax starts at bit 40 (16 + 16 + 8) and spans 24 bits.
            hpmax = (int)UGCDataParser.CovertBits(_bits, hpmax_size);
            sarmmax = (int)UGCDataParser.CovertBits(_bits, sarmmax_size);
            // The four 17-bit reads straddle byte boundaries, so the fields are no longer
            // byte-aligned after this point; for example, crit starts at bit 148.
            phyatk = (int)UGCDataParser.CovertBits(_bits, phyatk_size);
            magatk = (int)UGCDataParser.CovertBits(_bits, magatk_size);
            phydef = (int)UGCDataParser.CovertBits(_bits, phydef_size);
            magdef = (int)UGCDataParser.CovertBits(_bits, magdef_size);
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
            // After this read 644 bits are gone. The first hero starts byte-aligned at bit 232
            // (224 + 8), but the second starts at 876, which is 4 bits into a byte.
            plagueRes = (int)UGCDataParser.CovertBits(_bits, plagueRes_size);
        }

        /// <summary>
        /// Size is computed from constants only, so it is the same for every instance and does not
        /// depend on decoded values.
        /// </summary>
        public int Size
        {
            get
            {
                // The sum is 16 + 16 + 8 + 24 + 16 = 80, plus 4 × 17 = 68, plus 31 × 16 = 496,
                // giving 644.
                return heroId_size +
                    star_size +
                    level_size +
                    hpmax_size +
                    sarmmax_size +
                    phyatk_size +
                    magatk_size +
                    phydef_size +
                    magdef_size +
                    crit_size +
                    critdmg_size +
                    phydefIgnore_size +
                    magdefIgnore_size +
                    atkspdBonus_size +
                    mvspdBonus_size +
                    coolDown_size +
                    natkdmgBonus_size +
                    skdmgBonus_size +
                    phydmgBonus_size +
                    magdmgBonus_size +
                    sarmdmgBonus_size +
                    teamskengBonus_size +
                    natkleech_size +
                    skleech_size +
                    cureBonus_size +
                    cureFix_size +
                    critres_size +
                    critdmgres_size +
                    hpregen_size +
                    dmgrfl_size +
                    natkdmgrdu_size +
                    skdmgrdu_size +
                    phydmgrdu_size +
                    magdmgrdu_size +
                    sarmdmgrdu_size +
                    angerBonus_size +
                    poisonRes_size +
                    burnRes_size +
                    bleedRes_size +
                    plagueRes_size;
            }
        }
    }

}
