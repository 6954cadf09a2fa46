/*
 * Makes a spawned copy of a caster replay the caster's moves, facing, attacks, skills and
 * animation events after a lag of delay times index seconds. Each public entry point starts a
 * coroutine that waits out that lag and then forwards the call to the Actor on the same
 * GameObject. Init must run before the first Update, since Update reads caster, start_time and
 * duration. With delay 0.2 and index 3, every replayed action trails the caster by 0.6 seconds.
 * The copy is destroyed once its lifetime passes or the caster dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BodySplitController : MonoBehaviour
{
    bool started;
    Actor caster;
    Actor self;

    float duration;
    float start_time;
    /// <summary>
    /// These defaults give a 0.2 second lag until Init replaces delay and index.
    /// </summary>
    float delay = 0.2f;
    int index = 1;
    public List<SyncStruct> SyncList = new List<SyncStruct>();
    void OnEnable()
    {
        if(!started)
        {
            Start();
        }
    }

    void Start()
    {
        started = true;
    }

    /// <summary>
    /// Init also resets __first_skill, so the first rage skill after each Init is not replayed by
    /// this copy.
    /// </summary>
    public void Init(Actor _caster, int _index, float _delay, float _duration)
    {
        caster = _caster;
        self = GetComponent<Actor>();
        index = _index;
        start_time = Time.time;
        delay = _delay;
        duration = _duration;
        __first_skill = true;
    }

    void Update()
    {
        // With start_time 10 and duration 5, the copy is removed on the first frame after time 15.
        // On removal it clears caster.isUnderSplit and takes itself out of caster.Splits.
        if(Time.time-start_time>duration || caster.ActorData.IsDead())
        {
            caster.isUnderSplit = false;
            caster.Splits.Remove(self);
            Destroy(gameObject);
        }
    }

    public void PushAct(ActionCmd _cmd)
    {
        StartCoroutine(SplitPushAct(_cmd));
    }

    IEnumerator SplitPushAct(ActionCmd _cmd)
    {
        // With index 1 and delay 0.2, the command reaches the copy 0.2 seconds after the caster
        // receives it.
        yield return new WaitForSeconds(delay * index);
        self.PushAct(_cmd);
    }

    public void OnMoveInput(Vector3 movement, float speedfactor)
    {
        StartCoroutine(SplitMove(movement,speedfactor));
    }
    IEnumerator SplitMove(Vector3 movement, float speedfactor)
    {
        yield return new WaitForSeconds(delay * index);
        // The Tangled check runs after the wait, so it reads the caster's state at replay time,
        // not at input time. While the caster is tangled, the copy only turns to the caster's
        // current forward direction.
        if (!caster.UnderControlMgr.HasUnderControl(UnderControl.Tangled))
        {
            self.ProcessInputMove(movement, speedfactor);
        }
        else
        {
            self.FaceDirection(caster.transform.forward);
        }
        
    }

    public void FaceDirection(Vector3 _dir)
    {
        // The string form of StartCoroutine finds the coroutine by its method name, so this string
        // must match SplitFaceDirection exactly.
        StartCoroutine("SplitFaceDirection",_dir);
    }
    IEnumerator SplitFaceDirection(Vector3 _dir)
    {
        yield return new WaitForSeconds(delay * index);
        self.FaceDirection(_dir);
    }
    public void FaceDirectionImmediately(Vector3 _dir)
    {
        StartCoroutine("SplitFaceDirectionImmediately", _dir);
    }
    IEnumerator SplitFaceDirectionImmediately(Vector3 _dir)
    {
        yield return new WaitForSeconds(delay * index);
        self.FaceDirectionImmediately(_dir);
    }
    public void OnStopMoveInput()
    {
        StartCoroutine("SplitStop");
    }
    IEnumerator SplitStop()
    {
        yield return new WaitForSeconds(delay * index);
        self.StopMove();
    }
    public void DoCommonAttack()
    {
        StartCoroutine("SplitCommonAttack");
    }
    IEnumerator SplitCommonAttack()
    {
        yield return new WaitForSeconds(delay * index);
        // The target is read after the delay. With no target, the copy attacks the point one
        // Direction step ahead of its own position, using skill id 0.
        if (caster.TargetActor != null)
        {
            self.PushAct(ActionCmd.Attack(caster.TargetActor, 0));
        }
        else
        {
            self.PushAct(ActionCmd.Attack(self.Position + self.Direction, 0));
        }
        self.RefreshAct();
    }
    public void CastMobaSkill(int _mobaSkillId)
    {
        StartCoroutine("SplitCastMoboSkill", _mobaSkillId);
    }
    IEnumerator SplitCastMoboSkill(int _mobaSkillId)
    {
        yield return new WaitForSeconds(delay * index);
        // Stop is queued first so the skill attack interrupts whatever the copy is doing.
        self.PushAct(ActionCmd.Stop());
        if (caster.TargetActor != null)
        {
            self.PushAct(ActionCmd.Attack(caster.TargetActor, _mobaSkillId));
        }
        else
        {
            self.PushAct(ActionCmd.Attack(self.Position + self.Direction, _mobaSkillId));
        }
        self.RefreshAct();
    }

    private bool __first_skill = true;
    public void DoRageSkill(int _index)
    {
        //第一次还是核心施放技能，分身攻击延后
        if (__first_skill)
        {
            __first_skill = false;
            return;
        }
        // Later rage skills go through the same delayed routine as CastMobaSkill, with _index
        // passed as the skill id.
        StartCoroutine("SplitCastMoboSkill", _index);
    }
    IEnumerator SplitRageSkill(int _index)
    {
        yield return new WaitForSeconds(delay * index);
        self.PushAct(ActionCmd.Stop());
        if (caster.TargetActor != null)
        {
            self.PushAct(ActionCmd.Attack(caster.TargetActor, _index));
        }
        else
        {
            self.PushAct(ActionCmd.Attack(self.Position + self.Direction, _index));
        }
        self.RefreshAct();
    }
    public void DoCastSpecialSkill()
    {
    }

    /*
     * 处理移动
     */
    public void ProcessMove()
    {
    }
    IEnumerator SplitProcessMove()
    {
        yield return new WaitForSeconds(delay*index);
        self.ProcessMove();
    }
    public void AnimationBegin(int _layer, AnimatorStateInfo _stateInfo)
    {
        StartCoroutine(SplitAnimationBegin(_layer, _stateInfo));
    }
    IEnumerator SplitAnimationBegin(int _layer, AnimatorStateInfo _stateInfo)
    {
        yield return new WaitForSeconds(delay*index);
        // The copy clears its end flag and promotes its queued base-layer action before notifying
        // any animation-begin listeners.
        self.IsTrrigerAnimationEnd = false;
        self.currentAction = self.NextBaseLayerAction;
        if(self.OnAnimationBegin.Count > 0)
        {
            self.OnAnimationBegin.Call(_layer, _stateInfo);
        }
    }
    public void AnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        StartCoroutine(SplitAnimationStateChange(_layer, _oldStateInfo, _newStateInfo));
    }
    IEnumerator SplitAnimationStateChange(int _layer, AnimatorStateInfo _oldStateInfo, AnimatorStateInfo _newStateInfo)
    {
        yield return new WaitForSeconds(delay*index);
        if (self.OnAnimationStateChange.Count > 0)
        {
            self.OnAnimationStateChange.Call(_layer, _oldStateInfo, _newStateInfo);
        }
    }
    public void OnAnimationEnd(int _layer, AnimatorStateInfo _stateInfo)
    {
        StartCoroutine(SplitAnimationEnd(_layer, _stateInfo));
    }
    IEnumerator SplitAnimationEnd(int _layer, AnimatorStateInfo _stateInfo)
    {
        yield return new WaitForSeconds(delay*index);
        // When an Idle-tagged animation ends, the copy snaps to the caster's position and facing.
        // This removes the drift that builds up from replaying inputs late.
        if (_stateInfo.IsTag("Idle"))
        {
            self.Position = caster.Position;
            self.Direction = caster.Direction;
        }
    }
}
