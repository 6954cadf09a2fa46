/*
 * Base handler for objects that take attacks. PushAttacked and NetPushAttacked hand an AttackInfo
 * to a virtual handler, log any exception with its message and stack trace, and always call
 * Recover on the AttackInfo afterwards. The same started flag pattern as the trap controller lets
 * Start run again when the object is re-enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class UnderAttackDealwithBase : MonoBehaviour
{
    //掉落物品ID组
    [NonSerialized]
    public int[] DropId = null;
    private bool started = false;


    [NonSerialized]
    public Actor actorCache = null;


    //受到攻击对列，避免由于动画，技能，子弹导致的多次攻击问题
    protected Queue<AttackInfo> attackQueue = new Queue<AttackInfo>();

    protected virtual void Awake()
    {
    }

    // 重置Start函数，采用OnEnable方法中调用control
    protected virtual void Start()
    {
        started = true;
    }

    protected virtual void OnEnable()
    {
        if (!started)
        {
            Start();
        }
    }
    //待重构接口
    public void PushAttacked(AttackInfo _attackInfo)
    {
        try
        {
            RealAttackDealwith(_attackInfo);
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError(string.Format("msg - {0} stackTrace -{1}", e.Message, e.StackTrace));
        }
        finally
        {
            _attackInfo.Recover();
        }
    }

    public void NetPushAttacked(AttackInfo _attackInfo)
    {
        try
        {
            NetRealAttackDealwith(_attackInfo);
        }
        catch (System.Exception e)
        {
            CatDebugger.LogError(string.Format("msg - {0} stackTrace -{1}", e.Message, e.StackTrace));
        }
        finally
        {
            _attackInfo.Recover();
        }
    }

	//待重构接口
    protected virtual void RealAttackDealwith(AttackInfo _attackInfo)
    {
        //默认实现
        string attakermissionstr = "{0} 被攻击! 攻击者: {1} 攻击技能：{2} 攻击阶段： {3} ";
        string skillName = GameMessage.GetLang(_attackInfo.skillInfo.SkillNameKey);
        attakermissionstr = string.Format(attakermissionstr, gameObject.name, _attackInfo.casterActorInfo.Name, skillName, _attackInfo.skillPhaseInfo.Id.ToString());
		CatDebugger.LogWarning(attakermissionstr);
    }
    //联网模式下的受击对象方法
    //待重构接口
    protected virtual void NetRealAttackDealwith(AttackInfo _attackInfo)
    {

    }
}
