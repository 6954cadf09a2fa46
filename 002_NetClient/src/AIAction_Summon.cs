/*
 * Action node that spawns up to Act_SummonCount summons at random points the actor can move to,
 * within Act_SummonRange on the X and Z axes around it. With Act_SetOwner set, each summon is
 * created at once through the actor's SummonMgr. Otherwise it goes through CreateSummon, either
 * immediately or after Act_DelayTime in a coroutine run on the current dungeon stage. The node
 * succeeds when at least one point was accepted.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class AIAction_Summon : AIActionNode
{
    [SerializeField]
    public int Act_SummonID = 0;

    [SerializeField]
    public float Act_DelayTime = 0.0f;

	[SerializeField]
	public bool Act_SetOwner = true;

	[SerializeField]
	public int Act_SummonCount = 1;

	[SerializeField]
	public float Act_SummonRange = 10.0f;

	public AIAction_Summon(string _name, int _summonId, int _summonCount = 1, float _summonRange = 10.0f, 
		float _delayTime = 2, bool _isSetOwner = true)
		: base(_name)
	{
		Act_SummonID = _summonId;
		Act_SummonCount = _summonCount;
		Act_SummonRange = _summonRange;
		Act_SetOwner = _isSetOwner;
		Act_DelayTime = _delayTime;
	}

	public AIAction_Summon(int _summonId, int _summonCount = 1, float _summonRange = 10.0f, 
		float _delayTime = 2, bool _isSetOwner = true)
		: this("AIAction_Summon", _summonId, _summonCount, _summonRange, _delayTime, _isSetOwner)
	{

    }

    // 默认构造函数
	public AIAction_Summon() : this(0, 1, 10.0f, 2, true)
    {
		
    }

    /// <summary>
    /// Creates the summon only while a current dungeon stage exists; it passes -1f where the
    /// Act_SetOwner path passes 0.
    /// </summary>
    protected void CreateSummon(Vector3 _pos, ActorInfo _actorInfo)
    {
        DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (null != stage)
        {
            _actorInfo.SummonMgr.CreateSummonInfo(Act_SummonID, _pos, -1f, false);
        }
    }

    /// <summary>
    /// Waits Act_DelayTime seconds before creating the summon. It runs on the stage's
    /// MonoBehaviour, so it stops if that stage object is destroyed first.
    /// </summary>
    protected IEnumerator CO_CreateSummon(Vector3 _pos, ActorInfo _actorInfo)
    {
        yield return new WaitForSeconds(Act_DelayTime);
        this.CreateSummon(_pos, _actorInfo);
        yield break;
    }

    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        ActorInfo attacker = _actorInfo;
        Actor attackerActor = _actorInfo.Actor;
        int summonCount = 0;
        // At most 65 random tries, 0 through 64. For example, Act_SummonCount 3 stops after the
        // third accepted point, while a crowded area may end with fewer summons than requested.
        for (int count = 0; count <= 64; ++count)
        {
            Vector3 pos = attacker.Position + new Vector3(UnityEngine.Random.Range(-Act_SummonRange, Act_SummonRange), 0,
                UnityEngine.Random.Range(-Act_SummonRange, Act_SummonRange));
            // Points the actor cannot move to are skipped and do not count toward the total.
            if (attacker.Actor.IsActorCanMove(pos))
            {
				if (Act_SetOwner)
				{
					attacker.SummonMgr.CreateSummonInfo(Act_SummonID, pos, 0, false);
				}
				else
				{
					// A dead actor ends the loop and reports false, even if earlier tries already
					// created summons.
					if (attackerActor.ActorData.IsDead())
					{
						return false;
					}
					if (Act_DelayTime > 0.0f)
					{
						DungeonStage dungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
						if (dungeonStage != null)
						{
							dungeonStage.StartCoroutine(CO_CreateSummon(pos, attacker));
						}
					}
					else
					{
						CreateSummon(pos, attacker);
					}
				}

                // Counted when scheduled, so a delayed summon counts toward the total before it
                // exists.
                ++summonCount;
            }
            if (summonCount >= Act_SummonCount)
            {
                break;
            }
        }
        return summonCount > 0;
    }
}
