/*
 * A monster card that counts down rounds and then spawns its wave. The owner calls Update once per
 * round: the first call after construction or Reset only clears justStart, and each later call
 * lowers countDownTime. When the count reaches 0 or below, the card creates monNum monsters near
 * its side's stronghold, adds each to the battle manager's way dictionary and sets isSended.
 */
using PF;
using UniRx;

public class NewUGCMonsterCard
{
	private EFighterType __fightType;            //战斗阵营
    public  RefMosterCard __refdata;             //卡片数据
    private float __send_cd_time;                //发送CD时间
    public bool isSended;                        //是否已经发送
    private NewUGCDungeonStage __currentStage;
    private NewUGCBattleManager __battleManager;
    /// <summary>
    /// A ReactiveProperty, so every decrement is published to subscribers.
    /// </summary>
    public ReactiveProperty<int> countDownTime = new ReactiveProperty<int>();    //倒计时时间
    public bool justStart;

	public NewUGCMonsterCard(int _card_id, EFighterType _fightType)
	{
        __currentStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
        __battleManager = __currentStage.BattleMgr as NewUGCBattleManager;
	    __refdata = RefMosterCard.GetRefData(_card_id);
        __fightType = _fightType;
        countDownTime.Value = __refdata.cardRound;
        isSended = false;
        justStart = true;
	}

	public void Reset()
    {
        isSended = false;
        justStart = true;
        countDownTime.Value = __refdata.cardRound;
    }

	public void Update()
	{
        // Example: with cardRound 2 the first Update only clears justStart, the second lowers the
        // count to 1 and the third to 0, which spawns the wave.
        if (justStart)
        {
            justStart = false;
            return;
        }

        --countDownTime.Value;

        // A cardRound of 0 or less fires on the first counted Update. isSended is only a flag for
        // the owner and does not stop later calls from counting down and spawning again.
        if (countDownTime.Value <= 0)
        {
            for (int i = 0; i < __refdata.monNum; ++i)
            {
                NewUGCMonster newMonster;
                UnityEngine.Vector3 position;
                if (__fightType == EFighterType.Attacker)
                {
                    // Spawn offsets cycle through nine entries by i % 9; a point outside the
                    // walkable polygons falls back to the stronghold itself.
                    position = __battleManager.attackStrongHold + new UnityEngine.Vector3(__battleManager.refreshAttackMonsterPosition[i % 9].x, 0, __battleManager.refreshAttackMonsterPosition[i % 9].y);
                    if (MovingObject.GetPointInPolygonIndex(position) == -1)
                    {
                        position = __battleManager.attackStrongHold;
                    }
                }
                else
                {
                    // Defender spawns are first shifted 4 units toward lower z from their
                    // stronghold.
                    position = __battleManager.defendStrongHold + new UnityEngine.Vector3(0, 0, -4) + new UnityEngine.Vector3(__battleManager.refreshDefendMonsterPosition[i % 9].x, 0, __battleManager.refreshDefendMonsterPosition[i % 9].y);
                    if (MovingObject.GetPointInPolygonIndex(position) == -1)
                    {
                        position = __battleManager.defendStrongHold;
                    }
                }
                // GetWayType is called once per monster, not once per wave.
                UGCWayType way = __battleManager.GetWayType(__fightType);
                newMonster = new NewUGCMonster(way,__refdata, __fightType, position, __currentStage, __battleManager);
                if (__fightType == EFighterType.Attacker)
                {
                    __battleManager.attackWayMonsterDict[way].Add(newMonster);
                }
                else
                {
                    __battleManager.defendWayMonsterDict[way].Add(newMonster);
                }

            }

            isSended = true;
        }
	}
}
