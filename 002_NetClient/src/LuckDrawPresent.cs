/*
 * Plays the summoning presentation as a state. Enter starts the two altar sound events, schedules
 * camera, water, material and god-skill steps, and queues the effect list chosen by draw type and
 * single or multi draw. Each Action plays the head effect once its delay since state start has
 * passed, and any held touch requests a skip. Completed ends the state on a skip outside guidance,
 * fast-forwarding through GoSkip, or after the environment duration.
 */
using FMOD.Studio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 呈现卡牌状态
/// </summary>
public class LuckDrawPresent : LuckDrawState
{
    /// <summary>
    /// Set by touches or Skip, acted on in Completed, and reset on every Enter.
    /// </summary>
    bool skip;
    // 魔法阵 特效
    Queue<EffectInfomation> effectQueue = new Queue<EffectInfomation>();
    /// <summary>
    /// Effects actually started in this run, kept so GoSkip can stop them.
    /// </summary>
    List<EffectCtrl> summonEffectList   = new List<EffectCtrl>();
    EventInstance summon_l;
    EventInstance summon_r;

    public LuckDrawPresent(LuckDrawStateMachine _fsm, int _index, string _name, fsm.State _parent = null) : base(_fsm, _index, _name, _parent)
    {
	}

	protected override void Enter(fsm.State _exit, fsm.State _enter)
	{
		base.Enter(_exit, _enter);

        summon_l = FMODUnity.RuntimeManager.CreateInstance("event:/ui/vfx/E_SummonAltar_L");
        summon_r = FMODUnity.RuntimeManager.CreateInstance("event:/ui/vfx/E_SummonAltar_R");

        if (summon_l != null)
        {
            // quit starts at 0; GoSkip ends the sounds by setting it to 1 rather than stopping the
            // instances.
            summon_l.setParameterValue("quit", 0f);
            summon_l.start();
        }
        if (summon_r != null)
        {
            summon_r.setParameterValue("quit", 0f);
            summon_r.start();
        }

        skip = false;
        // Cleared so effects left from an earlier skipped run are not replayed.
        effectQueue.Clear();
        luckDrawStateMachine.WeatherFadeIn();
        luckDrawStateMachine.InvokeMethod("PlayCameraAnimation", 0f);
        luckDrawStateMachine.InvokeMethod("PlayWater", luckDrawStateMachine.__luckDrawEnvData.waterAnimatorDelay);
        luckDrawStateMachine.InvokeMethod("ChangeGodMaterial", 0f);
        luckDrawStateMachine.InvokeMethod("PlayGodSkill", LuckDrawStateMachine.Instance.__luckDrawEnvData.godSkillDelay);

        List<EffectInfomation> list = null;
        // Any other draw type leaves list null, so no effects are queued.
        switch (luckDrawStateMachine.LuckDrawType)
        {
            case LuckDrawType.Activity:
                if (luckDrawStateMachine.OneShot)
                {
                    list = luckDrawStateMachine.__luckDrawEnvData.Activity_One_EffectNameList;
                }
                else
                {
                    list = luckDrawStateMachine.__luckDrawEnvData.Activity_EffectNameList;
                }
                break;
            case LuckDrawType.diamond:
                if (luckDrawStateMachine.OneShot)
                {
                    list = luckDrawStateMachine.__luckDrawEnvData.Diamond_One_EffectNameList;
                }
                else
                {
                    list = luckDrawStateMachine.__luckDrawEnvData.Diamond_EffectNameList;
                }
                break;
            case LuckDrawType.gold:
                if (luckDrawStateMachine.OneShot)
                {
                    list = luckDrawStateMachine.__luckDrawEnvData.Gold_One_EffectNameList;
                }
                else
                {
                    list = luckDrawStateMachine.__luckDrawEnvData.Gold_EffectNameList;
                }
                break;
        }
        if (null != list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                effectQueue.Enqueue(list[i]);
            }
        }
    }

    void TouchCaptured()
    {
        // captured all touch events
        bool tFlag = false;
        Vector2 tPos;
        int tTouchCount = Input.touchCount;
        if (tTouchCount > 0)
        {
            for (int i = 0; i < tTouchCount; i++)
            {
                Touch tTouch = Input.GetTouch(i);
                // Began, Moved and Stationary all count, so holding a finger down keeps requesting
                // a skip; Ended and Canceled do not.
                tFlag = ((tTouch.phase == TouchPhase.Began)
                || (tTouch.phase == TouchPhase.Moved)
                || (tTouch.phase == TouchPhase.Stationary));

                tPos = tTouch.position;
                if (tFlag)
                {
                    Skip();
                }
            }
        }
    }

	protected override void Action(fsm.State _state)
    {
        TouchCaptured();

        base.Action(_state);

        float delay = Time.time - __beginTime;
		// Only the head is checked, so effects play in list order, at most one per frame. An entry
		// with a smaller delay still waits behind an earlier one.
		if(effectQueue.Count > 0){
			EffectInfomation effectInfo = effectQueue.Peek();
            if (null != effectInfo && delay >= effectInfo.delay)
            {
                EffectCtrl tCtrl = Singleton<SFXPlay>.Instance.PlayInPos(effectInfo.pos, effectInfo.name, 1f);

                summonEffectList.Add(tCtrl);
                effectQueue.Dequeue();
            }
		}
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
	{
        base.Exit(_exit, _enter);
        summonEffectList.Clear();
    }

    public override bool Completed()
    {
        // During a guide, a skip request stays pending until the guide ends or the duration runs
        // out.
        if (skip && !Singleton<GameGuideManager>.Instance.InGuiding)
        {
            GoSkip();
            return true;
        }
        float delay = Time.time - __beginTime;

        float envDuration = luckDrawStateMachine.__luckDrawEnvData.EnvironmentDuration;
        // Single draws use One_EnvironmentDuration instead of EnvironmentDuration.
        if (luckDrawStateMachine.OneShot)
        {
            envDuration = luckDrawStateMachine.__luckDrawEnvData.One_EnvironmentDuration;
        }
        if (delay >= envDuration)
        {
            return true;
        }
        return false;
    }

    private void GoSkip()
    {
        if (summon_l != null)
        {
            summon_l.setParameterValue("quit", 1f);
        }
        if (summon_r != null)
        {
            summon_r.setParameterValue("quit", 1f);
        }
        for (int i = 0; i < summonEffectList.Count; i++)
        {
            Singleton<SFXPlay>.Instance.StopSfx(summonEffectList[i]);
        }
        // Drops pending Invoke calls on the state machine before fast-forwarding.
        luckDrawStateMachine.CancelInvoke();
        effectQueue.Clear();
        luckDrawStateMachine.WeatherFadeOut();
        // The camera and water animators run at ten times speed so they finish quickly after a
        // skip.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.ChoukaAnimator.speed = 10f;
        luckDrawStateMachine.waterAnimator.speed = 10f;
        luckDrawStateMachine.SkipBlendMaterialIn();
    }

    public void Skip()
    {
        skip = true;
    }
}
