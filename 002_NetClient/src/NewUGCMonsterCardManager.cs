/*
 * Schedules both sides' monster cards by rounds. Initialize loads the attack and defend card ids
 * into flat lists laid out in blocks of four slots per battle phase, picks the round length and
 * phase from the opponent's stronghold count, builds the active cards for that phase and runs a
 * first round at once. After Start, Update publishes the fraction of the round left and, each time
 * a round's seconds pass, calls UpdateImmediately. That method ticks every active card and swaps
 * each card that has spawned for a fresh one with the same id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PF;
using UniRx;

public class NewUGCMonsterCardManager
{
    /// <summary>
    /// ReactiveCollections, so subscribers are notified of each card added, removed or replaced.
    /// </summary>
    public ReactiveCollection<NewUGCMonsterCard> atkActivedMonstercardList = new ReactiveCollection<NewUGCMonsterCard>();     //已启用的触发卡列表
    private List<NewUGCMonsterCard> __atk_un_actived_monstercard_list = new List<NewUGCMonsterCard>();     //未启用的触发卡列表
    private List<NewUGCMonsterCard> __atk_original_monstercard_list = new List<NewUGCMonsterCard>();       //触发卡备份
    public ReactiveCollection<NewUGCMonsterCard> defActivedMonstercardList = new ReactiveCollection<NewUGCMonsterCard>();           //已启用的防御卡列表
    private List<NewUGCMonsterCard> __def_un_actived_monstercard_list = new List<NewUGCMonsterCard>();     //未启用的防御卡列表
    private List<NewUGCMonsterCard> __def_original_monstercard_list = new List<NewUGCMonsterCard>();       //防御卡备份
    /// <summary>
    /// Fraction of the current round still left, falling from 1 toward 0.
    /// </summary>
    public ReactiveProperty<float> countDownTime = new ReactiveProperty<float>(0);           //倒计时时间

    private float __actived_wait_time;           //触发卡卡激活后的强制等待时间
    private float __began_time;                  //开始时间
    private float __round_cd_time;               //回合CD时间
    private float __round_per_s;                 //多少秒刷新一次

    private int[] tmp_Atk_PhaseCardList = new int[] { 101, 201, 0, 0, 301, 401, 0, 0, 501, 601, 0, 0 };
    private int[] tmp_Def_PhaseCardList = new int[] { 501, 601, 0, 0, 101, 201, 0, 0, 301, 401, 0, 0 };

    private int m_BattlePhase;

    private List<int> m_AttackOriginalList = new List<int>();
    private List<int> m_DefendOriginalList = new List<int>();
    private UGCMapModel m_IUGCMapInterface;

    public NewUGCMonsterCardManager(UGCMapModel _mapInterface)
    {
        m_IUGCMapInterface = _mapInterface;
    }

    public void SetRoundTime(float _second)
    {
        // Stores the round length and derives __actived_wait_time from refreshArmsRound rounds: 3
        // rounds of 5 seconds give 15 seconds.
        __round_per_s = _second;
        NewUGCBattleManager battleManger = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage).BattleMgr as NewUGCBattleManager;
        __actived_wait_time = battleManger.UgcConfigs.refreshArmsRound * __round_per_s;
    }

    // 判定战役的目前阶段（每个阶段出怪不同）
    public void SetBattlePhase(int battlePhase)
    {
        // Replaces the active cards with those in slots phase * 4 to phase * 4 + 3 of each side's
        // list. Example: phase 1 uses slots 4 to 7; missing slots and ids of 0 are skipped, and
        // every card is new, so countdowns restart.
        m_BattlePhase = battlePhase;

        // Removing item by item raises a remove notification for each card; the Clear calls that
        // follow then act on empty collections.
        for (int i = atkActivedMonstercardList.Count - 1; i >= 0; --i)
        {
            atkActivedMonstercardList.RemoveAt(i);
        }
        for (int i = defActivedMonstercardList.Count - 1; i >= 0; --i)
        {
            defActivedMonstercardList.RemoveAt(i);
        }
        atkActivedMonstercardList.Clear();
        defActivedMonstercardList.Clear();

        NewUGCMonsterCard m_Mc;
        for(int i=0; i < 4; ++i)
        {
            if(((m_BattlePhase*4+i) < m_AttackOriginalList.Count) && (m_AttackOriginalList[m_BattlePhase*4+i] != 0))
            {
                m_Mc = new NewUGCMonsterCard(m_AttackOriginalList[m_BattlePhase * 4 + i], EFighterType.Attacker);
                atkActivedMonstercardList.Add(m_Mc);
            }

            if(((m_BattlePhase*4+i) < m_DefendOriginalList.Count) && (m_DefendOriginalList[m_BattlePhase*4+i] != 0))
            {
                m_Mc = new NewUGCMonsterCard(m_DefendOriginalList[m_BattlePhase * 4 + i], EFighterType.Defencer);
                defActivedMonstercardList.Add(m_Mc);
            }
        }
    }

    public void Initialize()
    {
        // Round timing is measured from Initialize, not from Start.
        __began_time = UnityEngine.Time.time;
        __round_cd_time = UnityEngine.Time.time;

        // Under a unit test both lists are filled from the client robot's card arrays unchanged.
        if(CatGame.IsUnitTest())
        {
            tmp_Atk_PhaseCardList = Singleton<UGCMapInfoManager>.Instance.ClientRobot.monsterCard;
            tmp_Def_PhaseCardList = Singleton<UGCMapInfoManager>.Instance.ClientRobot.defMonsterCard;

            m_AttackOriginalList.Clear();
            m_DefendOriginalList.Clear();

            m_AttackOriginalList.AddRange(tmp_Atk_PhaseCardList);
            m_DefendOriginalList.AddRange(tmp_Def_PhaseCardList);
        }
        else
        {
            List<int> tmp_attack = new List<int>();
            tmp_attack.AddRange(m_IUGCMapInterface.GetAtkInUsedCardIdList());
            for (int i = 0; i < tmp_attack.Count; ++i)
            {
                BoUGCItem boUGCItem = m_IUGCMapInterface.GetBoUGCItem(BoUGCItemType.ME);
                // A 0 is kept as an empty slot so the phase * 4 indexing in SetBattlePhase still
                // lines up.
                if (tmp_attack[i] == 0)
                {
                    m_AttackOriginalList.Add(0);
                    continue;
                }
                // Stored ids are converted through the player's item cards to monster card ref
                // ids.
                UGCItemCard ugcItemCard = boUGCItem.GetCardById(tmp_attack[i]);
                RefMosterCard refData = ugcItemCard.GetRefData();
                m_AttackOriginalList.Add(refData.id);
            }

            List<int> tmp = new List<int>();
            // Before the guide is finished, the defend ids come from the opponent's battle map
            // info and are stored unchanged; afterwards they are mapped through the opponent's
            // item cards like the attack ids.
            if (m_IUGCMapInterface.IsGuideFinished)
            {
                tmp.AddRange(m_IUGCMapInterface.GetCurOpponentDefCardIdList());
            }
            else
            {
                tmp.AddRange(m_IUGCMapInterface.GetCurOpponentBattleMapInfo().defMonsterCard);
            }
            for (int i = 0; i < tmp.Count; ++i)
            {
                if (tmp[i] == 0)
                {
                    m_DefendOriginalList.Add(0);
                    continue;
                }
                if (m_IUGCMapInterface.IsGuideFinished)
                {
                    BoUGCItem boUGCItem = m_IUGCMapInterface.GetBoUGCItem(BoUGCItemType.CurOpponent);
                    UGCItemCard ugcItemCard = boUGCItem.GetCardById(tmp[i]);
                    RefMosterCard refData = ugcItemCard.GetRefData();
                    m_DefendOriginalList.Add(refData.id);
                }
                else
                {
                    m_DefendOriginalList.Add(tmp[i]);
                }
            }
        }


        NewUGCBattleManager battleManger = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage).BattleMgr as NewUGCBattleManager;
        if (!CatGame.IsUnitTest())
        {
            UGCSceneOpponentInfo info = m_IUGCMapInterface.GetCurUGCSceneOpponentInfo();
            RefFloatIslandRank refData = RefFloatIslandRank.GetRefData(info.mMapLevel);
            int stangholdCount = refData.StrongholdCount;
            // Stronghold counts 1, 2 and 3 select roundPerSecond_3, _2 and _1 with phases 0, 1 and
            // 2; any other count calls neither SetRoundTime nor SetBattlePhase.
            switch (stangholdCount)
            {
            case 1:
                SetRoundTime(battleManger.UgcConfigs.roundPerSecond_3);
                SetBattlePhase(0);
                break;
            case 2:
                SetRoundTime(battleManger.UgcConfigs.roundPerSecond_2);
                SetBattlePhase(1);
                break;
            case 3:
                SetRoundTime(battleManger.UgcConfigs.roundPerSecond_1);
                SetBattlePhase(2);
                break;
            }
        }
        else
        {
            SetRoundTime(battleManger.UgcConfigs.roundPerSecond_1);
            SetBattlePhase(2);
        }

        // The first round runs at once, but the new cards have justStart set, so this call only
        // clears it and counting begins next round.
        UpdateImmediately();
    }

    private bool __start = false;
    public void Start()
    {
        __start = true;
    }

    public void Update()
    {
        if (!__start)
        {
            return;
        }
        
        // Example: a 5-second round with 2 seconds elapsed gives (5 - 2) / 5 = 0.6.
        countDownTime.Value = (__round_per_s-(UnityEngine.Time.time - __round_cd_time))/__round_per_s;

        if (UnityEngine.Time.time - __round_cd_time > __round_per_s)
        {
            UpdateImmediately();
            // The timer restarts from the current time, so any overshoot past the round length is
            // dropped rather than carried into the next round.
            __round_cd_time = UnityEngine.Time.time;
        }
    }

    public void UpdateImmediately()
    {
        // Walking backwards and inserting each replacement at the same index keeps the cards in
        // order, and the new card is not ticked again in this pass.
        for (int i = atkActivedMonstercardList.Count - 1; i >= 0; --i)
        {
            NewUGCMonsterCard mc = atkActivedMonstercardList[i];
            mc.Update();
            if (mc.isSended)
            {
                atkActivedMonstercardList.RemoveAt(i);
                NewUGCMonsterCard m = new NewUGCMonsterCard(mc.__refdata.id, EFighterType.Attacker);
                // justStart is cleared so the replacement counts from the next round: with
                // cardRound 2 it spawns two rounds later.
                m.justStart = false;
                atkActivedMonstercardList.Insert(i,m);
            }
        }
        // While IsDoingTest2 is set, defend cards are neither ticked nor replaced.
        if (!NewUGCBattleManager.IsDoingTest2)
        {
            for (int i = defActivedMonstercardList.Count - 1; i >= 0; --i)
            {
                NewUGCMonsterCard mc = defActivedMonstercardList[i];
                mc.Update();
                if (mc.isSended)
                {
                    defActivedMonstercardList.RemoveAt(i);
                    NewUGCMonsterCard m = new NewUGCMonsterCard(mc.__refdata.id, EFighterType.Defencer);
                    m.justStart = false;
                    defActivedMonstercardList.Insert(i, m);
                }
            }
        }
    }
}
