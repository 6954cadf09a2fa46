/*
 * Defines the node types of an actor AI tree: condition nodes that test an Actor and return a
 * bool, and action nodes that run against an ActorInfo. Composite nodes (condition sets, sequences
 * and branches) keep child lists or slots and set each child's Parent when they attach it. A
 * branch evaluates its condition and runs its success or failure child. AIAction_Controller is the
 * branch at the root, and its static loaders build a tree through AiNodeHelper and store it on the
 * actor's ControledActorAI component. While a tree runs, condition and action nodes record
 * themselves on the actor's AI component as the current node. Copy clones nodes, by reflection in
 * the base class and explicitly in composites.
 */
using System;
using System.Collections.Generic;

#region AICondition

/// <summary>
/// 检查目标是否是指定的角色类型
/// </summary>
[Serializable]
public class AICondition_CheckTargetClassType : AIConditionNode
{
    /// <summary>
    /// Semicolon-separated integer class ids, e.g. "1;3" yields classes 1 and 3. The string is
    /// parsed once, on the first check, into ActorTypeList.
    /// </summary>
    [UnityEngine.SerializeField]
    public string actorTypeStr = string.Empty;
    /// <summary>
    /// Used only when IsRange is set: an enemy counts when its distance minus the radius term is at
    /// most this value.
    /// </summary>
    [UnityEngine.SerializeField]
    public float Act_AlertRange;
    /// <summary>
    /// When set, the matching actor is written to ActorObj.TargetActor before returning true.
    /// </summary>
    public bool IsChangeTarget;
    /// <summary>
    /// Chooses the mode: false tests only the current target, and true scans the actors of other
    /// groups.
    /// </summary>
    public bool IsRange;
    /// <summary>
    /// Private, so the base Copy carries neither this flag nor the list over; each copy parses
    /// actorTypeStr again on its own first check.
    /// </summary>
    private bool isInit;
    private List<ActorClass> ActorTypeList = new List<ActorClass>();
    private ActorClass actor = ActorClass.none;

    public AICondition_CheckTargetClassType(string _name, string _actorTypeStr = "", float _act_AlertRange = 0f, bool _isRange = false, bool _isChangeTarget = false) : base(_name)
    {
        Act_AlertRange = _act_AlertRange;
        IsRange = _isRange;
        actorTypeStr = _actorTypeStr;
        IsChangeTarget = _isChangeTarget;
        ActorTypeList.Clear();
        isInit = false;
    }
    public AICondition_CheckTargetClassType(string _actorTypeStr,float _act_AlertRange, bool _isRange, bool _isChangeTarget) : this("AICondition_CheckTargetClassType", _actorTypeStr, _act_AlertRange, _isRange, _isChangeTarget)
    {
    }

    public AICondition_CheckTargetClassType() : this(string.Empty, 0f, false, false)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo _sourceActor = ActorObj.ActorData;
        // Lazy parse: once isInit is true, later changes to actorTypeStr are not picked up.
        if (!isInit)
        {
            if (!string.IsNullOrEmpty(actorTypeStr))
            {
                string[] _str = actorTypeStr.Split(';');
                for (int i = 0; i < _str.Length; i++)
                {
                    int _type = -1;

                    int.TryParse(_str[i], out _type);

                    if (_type != -1)
                    {
                        ActorTypeList.Add((ActorClass)_type);
                    }                  
                }
            }
            isInit = true;
        }
        // Target mode: a null or dead target fails at once; otherwise the target's class must be
        // in the list, so an empty list always fails.
        if (!IsRange)
        {
        
            Actor _curactor = ActorObj.TargetActor;
            if (_curactor == null || _curactor.IsDead)
            {
                return false;
            }
            ActorInfo _curactInfo = _curactor != null ? _curactor.ActorData : null;
            if (ActorTypeList.Count > 0 && ActorTypeList.Contains((ActorClass)_curactInfo.Refdata.Class))
            {
                if (IsChangeTarget)
                {
                    ActorObj.TargetActor = _curactor;
                }
                return true;
            }
        }
        else
        {
            // Range mode walks the other groups' actors in list order and returns true for the
            // first one that is both in range and of a listed class.
            DungeonStage _stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            var otherGroupActorList = _stage.BattleMgr.GetOtherGroupActorList(_sourceActor.GroupID);
            for (int i = 0; i < otherGroupActorList.Count; i++)
            {
                // Distance minus the radius value for the pair; e.g. a distance of 8 and a radius
                // value of 1.5 give 6.5, which passes an alert range of 7 because the comparison
                // is inclusive.
                float _dis = _sourceActor.GetDistance(otherGroupActorList[i].Position);
                _dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, otherGroupActorList[i].Actor);
                if (Act_AlertRange >= _dis)
                {
                    if (ActorTypeList.Contains((ActorClass)otherGroupActorList[i].Refdata.Class))
                    {
                        if (IsChangeTarget)
                        {
                            ActorObj.TargetActor = otherGroupActorList[i].Actor;
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }
}

[Serializable]
public class AICondition_CheckTransformation : AIConditionNode
{
    public AICondition_CheckTransformation() : base("AICondition_CheckTransformation") { }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        return ActorObj.isDeformationActor;
    }
}

[Serializable]
public class AICondition_CheckIsMountState : AIConditionNode
{
    public AICondition_CheckIsMountState() : base("AICondition_CheckIsMountState") { }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        // Only a FloodDragon can pass, and it passes while its RidingDead flag is false.
        if (ActorObj is FloodDragon)
        {
            FloodDragon _flood = ActorObj as FloodDragon;
            return !_flood.RidingDead;
        }
        return false;
    }
}

[Serializable]
public class AICondition_CheckMountHp : AIConditionNode
{
    [UnityEngine.SerializeField]
    public float hpPercent = 1f;
    /// <summary>
    /// Selects the comparison: lessThan tests ratio &lt; hpPercent and any other value tests ratio
    /// &gt; hpPercent, so a ratio equal to hpPercent fails in both modes.
    /// </summary>
    public AIMountHp MountHp;
    public AICondition_CheckMountHp(float _hpPercent, AIMountHp _mountHp) : base("AICondition_CheckMountHp")
    {
        hpPercent = _hpPercent;
        MountHp = _mountHp;
    }
    public AICondition_CheckMountHp() : this(1f, AIMountHp.lessThan)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        if(ActorObj is FloodDragon)
        {
            FloodDragon _flood = ActorObj as FloodDragon;
            if(_flood != null && _flood.RidingActorInfo != null)
            {
                // Ratio of the mount's current HP to its max HP; e.g. 300 / 1000 = 0.3, which
                // passes lessThan with an hpPercent of 0.5.
                float _mountpercentHp = (float)_flood.RidingActorInfo.Properties.Hp.Value / _flood.RidingActorInfo.Properties.MaxHp.Value;
                if(MountHp == AIMountHp.lessThan)
                {
                    return _mountpercentHp < hpPercent;
                }
                else
                {
                    return _mountpercentHp > hpPercent;
                }
            }
        }
        return false;
    }
}
#endregion
#region AIData
/// <summary>
/// Asset holding plain serializable records of tree nodes; each record names its parent, and for
/// branches its condition and children, as strings rather than object references.
/// </summary>
public class AIDataSave : UnityEngine.ScriptableObject
{
    public AIAction_Controller con;
    [Serializable]
    public class Save_BaseActorAINode
    {
        public string parent;
        public string NodeName;
        public string Tag;
    }

    [Serializable]
    public class Save_BranchNode : Save_BaseActorAINode
    {
        public string Condition;
        public string CndSucceedNode;
        public string CndFailedNode;
    }

    [Serializable]
    public class Save_Condition : Save_BaseActorAINode
    {
        public bool Negtive;
    }

    [Serializable]
    public class Save_Alive : Save_Condition
    {
    }
    public class Save_Controller : Save_BranchNode
    {
        public string SrcPath;
    }
    public Save_BaseActorAINode baseactorAINode;
    public List<Save_BaseActorAINode> aa = new List<Save_BaseActorAINode>();
}

/// <summary>
/// Ai节点抽象基类
/// </summary>
public abstract class BaseActorAINode
{
    /// <summary>
    /// Runtime back link, set by the composite that adopts this node; it is not serialized and,
    /// being private, is not copied.
    /// </summary>
    [NonSerialized]
    private BaseActorAINode parent;
    [UnityEngine.SerializeField]
    public string NodeName;
    [UnityEngine.SerializeField]
    public string Tag;

    /// <summary>
    /// Filled from ToString, which for a type that does not override it gives the full type name.
    /// </summary>
    [UnityEngine.HideInInspector]
    [UnityEngine.SerializeField]
    public string __ClassTypeName__;

    public BaseActorAINode(string _name)
    {
        NodeName = _name;
        Tag = string.Empty;
        __ClassTypeName__ = ToString();        
    }

    public BaseActorAINode() : this(string.Empty)
    {
    }

    public BaseActorAINode Parent { get { return parent; } set { parent = value; } }

    //重置AI
    public abstract void Reset();

    /// <summary>
    /// Shallow clone: creates the runtime type through its parameterless constructor, then copies
    /// each non-private field not marked NonSerialized whose value is non-null. Reference fields
    /// end up shared with the original, and null values leave the constructor's defaults in place;
    /// composites override this to clone their children.
    /// </summary>
    public virtual BaseActorAINode Copy()
    {
        Type type = this.GetType();
        BaseActorAINode node = Activator.CreateInstance(type) as BaseActorAINode;
        var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy);
        foreach (var f in fields)
        {
            if (f.IsNotSerialized || f.IsPrivate)
                continue;
            object val = f.GetValue(this);
            if (val != null)
                f.SetValue(node, val);
        }
        return node;
    }
}


/// <summary>
/// AI条件节点抽象类
/// </summary>
public abstract class AIConditionNode : BaseActorAINode
{
    /// <summary>
    /// Inverts the result of DoCheckCondition inside CheckCondition.
    /// </summary>
    [UnityEngine.SerializeField]
    public bool Negtive;

    public AIConditionNode(string _name, bool _negtive = false) : base(_name)
    {
        Negtive = _negtive;
    }

    protected abstract bool DoCheckCondition(Actor ActorObj);

    public override void Reset()
    {
    }

    /// <summary>
    /// Entry point for evaluating any condition. A null actor logs an error and returns false
    /// without applying Negtive. Otherwise the node is recorded as the actor's current condition
    /// node before evaluating, so after a nested check the field holds the last node evaluated.
    /// </summary>
    public bool CheckCondition(Actor ActorObj)
    {
        if (ActorObj == null)
        {
            CatDebugger.LogError(string.Format("AIConditionNode.CheckCondition: {0}, actor is null!", NodeName));
            return false;
        }

        ActorObj.AI.CurConditionNode = this;
        if (Negtive)
            return !DoCheckCondition(ActorObj);
        return DoCheckCondition(ActorObj);
    }
}

/// <summary>
/// AI行为节点抽象基类
/// </summary>
public abstract class AIActionNode : BaseActorAINode
{
    public AIActionNode(string _name) : base(_name)
    {
    }

    public override void Reset()
    {
    }

    /// <summary>
    /// Entry point for running any action. If another node is the actor's current action node, that
    /// previous node's completion hook and then its enter hook run before this node becomes
    /// current. In a nested tree the parent is current when a child starts, so the parent's hooks
    /// fire on each descent.
    /// </summary>
    public bool ExecuteAction(ActorInfo _actorInfo)
    {
        if (_actorInfo == null)
        {
            CatDebugger.LogError(string.Format("AIActionNode.ExecuteAction: {0}, actor is null!", NodeName));
            return false;
        }

        if (_actorInfo.Actor.AI.CurActionNode != null && !ReferenceEquals(_actorInfo.Actor.AI.CurActionNode, this))
        {
            _actorInfo.Actor.AI.CurActionNode.DoExecuteActionCompleted(_actorInfo);
            _actorInfo.Actor.AI.CurActionNode.DoExecuteEnter(_actorInfo);
        }

        _actorInfo.Actor.AI.CurActionNode = this;

        // This node has already become current even when this check blocks it; only the None and
        // Combined body states let DoExecuteAction run, and any other state returns false.
        if (_actorInfo.Actor.ActorState != EActorBodyState.None && _actorInfo.Actor.ActorState != EActorBodyState.Combined)
        {
            return false;
        }

        return DoExecuteAction(_actorInfo);
    }

    protected abstract bool DoExecuteEnter(ActorInfo _actorInfo);
    protected abstract bool DoExecuteAction(ActorInfo _actorInfo);
    protected abstract bool DoExecuteActionCompleted(ActorInfo _actorInfo);
}

#region AICondition Class
/// <summary>
/// 条件节点集合
/// </summary>
public class AICondition_SetNode : AIConditionNode, IHasChildNode
{
    protected AICondition_SetNode(string _name, EAIConditionType _type = EAIConditionType.AND, bool _negtive = false) : base(_name, _negtive)
    {
        ContionType = _type;
        ChildCndList = new List<AIConditionNode>();
    }

    public AICondition_SetNode() : this("AICondition_SetNode", EAIConditionType.AND)
    {
    }

    /// <summary>
    /// AND stops at the first failing child; any other value acts as OR and stops at the first
    /// passing child.
    /// </summary>
    [UnityEngine.SerializeField]
    public EAIConditionType ContionType;
    [UnityEngine.SerializeField]
    protected List<AIConditionNode> ChildCndList;

    public static AICondition_SetNode Create(string _name, EAIConditionType _type, params AIConditionNode[] _cndNodes)
    {
        return Create(_name, _type, false, _cndNodes);
    }

    public static AICondition_SetNode Create(string _name, params AIConditionNode[] _cndNodes)
    {
        return Create(_name, EAIConditionType.AND, false, _cndNodes);
    }

    /// <summary>
    /// Builds a set node from the given children; AddCondition skips null and repeated children.
    /// </summary>
    public static AICondition_SetNode Create(string _name, EAIConditionType _type, bool _negtive, params AIConditionNode[] _cndNodes)
    {
        var _node = new AICondition_SetNode(_name, _type, _negtive);

        foreach (var c in _cndNodes)
            _node.AddCondition(c);

        return _node;
    }

    /// <summary>
    /// Deep copy: each child is cloned through its own Copy and re-added, so every clone gets the
    /// new set as its Parent.
    /// </summary>
    public override BaseActorAINode Copy()
    {
        AICondition_SetNode _set = new AICondition_SetNode(NodeName, ContionType, Negtive);
        for (int i = 0; i < ChildCndList.Count; i++)
            _set.AddCondition(ChildCndList[i].Copy() as AIConditionNode);
        return _set;
    }

    public override void Reset()
    {
        for (int i = 0; i < ChildCndList.Count; i++)
            ChildCndList[i].Reset();
    }

    public bool AddChildNode(BaseActorAINode _node, string _tag)
    {
        return _node as AIConditionNode != null && this.AddCondition(_node as AIConditionNode);
    }

    public bool DelChildNode(BaseActorAINode _node, string _tag)
    {
        return _node as AIConditionNode != null && this.DelCondition(_node as AIConditionNode);
    }

    /// <summary>
    /// Rejects null and any child already in the list (by List.Contains), so each child appears
    /// once; an accepted child gets this node as Parent.
    /// </summary>
    public bool AddCondition(AIConditionNode _node)
    {
        if (_node == null || ChildCndList.Contains(_node))
            return false;

        _node.Parent = this;
        ChildCndList.Add(_node);
        return true;
    }

    /// <summary>
    /// Clears Parent only when the node was actually in the list, and returns whether it was
    /// removed.
    /// </summary>
    public bool DelCondition(AIConditionNode _node)
    {
        if (_node == null)
            return false;

        var removenode = ChildCndList.Remove(_node);
        if (removenode)
        {
            _node.Parent = null;
        }

        return removenode;
    }

    /// <summary>
    /// With no children, AND returns true and OR also returns true through the Count check. For
    /// example, OR over two failing children returns false, and over a passing first child returns
    /// true at once. Negtive is applied afterwards by CheckCondition.
    /// </summary>
    protected override bool DoCheckCondition(Actor ActorObj)
    {
        if (ContionType == EAIConditionType.AND)
        {
            for (int i = 0; i < ChildCndList.Count; i++)
            {
                AIConditionNode node = ChildCndList[i];
                if (!node.CheckCondition(ActorObj))
                    return false;
            }
            return true;
        }
        else
        {
            for (int i = 0; i < ChildCndList.Count; i++)
            {
                AIConditionNode node = ChildCndList[i];
                if (node.CheckCondition(ActorObj))
                    return true;
            }
            return ChildCndList.Count == 0;
        }
    }
}
#endregion

#region AIAction Class
/// <summary>
/// 行为节点顺序执行
/// </summary>
public class AIAction_SequenceNode : AIActionNode, IHasChildNode
{
    /// <summary>
    /// Runs child actions in list order according to SequenceType.
    /// </summary>
    protected AIAction_SequenceNode(string _name, EAIActionSequenceType _type = EAIActionSequenceType.EXECUTE_ALL) : base(_name)
    {
        SequenceType = _type;
        ChildActList = new List<AIActionNode>();
    }

    public AIAction_SequenceNode() : this("AIAction_SequenceNode", EAIActionSequenceType.EXECUTE_ALL)
    {
    }

    [UnityEngine.SerializeField]
    public EAIActionSequenceType SequenceType;
    [UnityEngine.SerializeField]
    public List<AIActionNode> ChildActList;

    public static AIAction_SequenceNode Create(string _name, EAIActionSequenceType _type, params AIActionNode[] _actNodes)
    {
        var _set = new AIAction_SequenceNode(_name, _type);

        foreach (var c in _actNodes)
            _set.AddAction(c);

        return _set;
    }

    public static AIAction_SequenceNode Create(string _name, params AIActionNode[] _actNodes)
    {
        return Create(_name, EAIActionSequenceType.EXECUTE_ALL, _actNodes);
    }

    /// <summary>
    /// Clones the children recursively, in the same way as the condition set.
    /// </summary>
    public override BaseActorAINode Copy()
    {
        AIAction_SequenceNode _seq = new AIAction_SequenceNode(NodeName, SequenceType);
        for (int i = 0; i < ChildActList.Count; i++)
            _seq.AddAction(ChildActList[i].Copy() as AIActionNode);
        return _seq;
    }

    public override void Reset()
    {
        for (int i = 0; i < ChildActList.Count; i++)
            ChildActList[i].Reset();
    }

    public bool AddChildNode(BaseActorAINode _node, string _tag)
    {
        return _node as AIActionNode != null && this.AddAction(_node as AIActionNode);
    }

    public bool DelChildNode(BaseActorAINode _node, string _tag)
    {
        return _node as AIActionNode != null && this.DelAction(_node as AIActionNode);
    }

    public bool AddAction(AIActionNode _node)
    {
        if (_node == null || ChildActList.Contains(_node))
            return false;

        _node.Parent = this;
        ChildActList.Add(_node);
        return true;
    }

    public bool DelAction(AIActionNode _node)
    {
        if (_node == null)
            return false;

        var removenode = ChildActList.Remove(_node);
        if (removenode)
        {
            _node.Parent = null;
        }
        return removenode;
    }

    /// <summary>
    /// The enter and completion hooks do nothing and report success.
    /// </summary>
    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }

    /// <summary>
    /// A sequence succeeds only if every child succeeded, except BREAK_IF_TRUE, which succeeds
    /// when any child succeeds. An empty sequence always succeeds.
    /// </summary>
    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        // Counts successes and compares the count with the number of children at the end;
        // BREAK_IF_TRUE sets the count straight to the total.
        int _successCnt = 0;
        switch (SequenceType)
        {
            case EAIActionSequenceType.BREAK_IF_TRUE:
                for (int i = 0; i < ChildActList.Count; i++)
                {
                    AIActionNode node = ChildActList[i];
                    if (node.ExecuteAction(_actorInfo))
                    {
                        _successCnt = ChildActList.Count;
                        break;
                    }
                }
                break;

            // Stops at the first failure: with three children and the second failing, the count is
            // 1, the third child never runs and the result is false.
            case EAIActionSequenceType.BREAK_IF_FALSE:
                for (int i = 0; i < ChildActList.Count; i++)
                {
                    AIActionNode node = ChildActList[i];
                    if (node.ExecuteAction(_actorInfo))
                        _successCnt++;
                    else
                        break;
                }
                break;

            // Every child runs whatever the earlier children returned; one failure among four
            // children leaves 3 < 4, so the sequence fails.
            case EAIActionSequenceType.EXECUTE_ALL:
                for (int i = 0; i < ChildActList.Count; i++)
                {
                    AIActionNode node = ChildActList[i];
                    if (node.ExecuteAction(_actorInfo))
                        _successCnt++;
                }
                break;
        }

        // A SequenceType outside the three cases leaves the count at 0, so in that case only an
        // empty sequence succeeds.
        return _successCnt >= ChildActList.Count;
    }
}

/// <summary>
/// AI分支节点
/// </summary>
public class AIAction_BranchNode : AIActionNode, IHasChildNode
{
    /// <summary>
    /// Initialises the three slots through the setters, so attached nodes get their Parent and
    /// branch tag.
    /// </summary>
    protected AIAction_BranchNode(string name, AIConditionNode _cndNode = null, AIActionNode _sucNode = null, AIActionNode _failNode = null) : base(name)
    {
        SetCondition(_cndNode);
        SetAction(_sucNode, true);
        SetAction(_failNode, false);
    }

    public AIAction_BranchNode() : this("AIAction_BranchNode", null, null, null)
    {
    }

    /// <summary>
    /// Condition picks between CndSucceedNode and CndFailedNode; each slot holds at most one node.
    /// </summary>
    [UnityEngine.SerializeField]
    public AIConditionNode Condition;
    [UnityEngine.SerializeField]
    public AIActionNode CndSucceedNode;
    [UnityEngine.SerializeField]
    public AIActionNode CndFailedNode;

    public static AIAction_BranchNode Create(string _name, AIConditionNode _cndNode = null, AIActionNode _sucNode = null, AIActionNode _failNode = null)
    {
        var _node = new AIAction_BranchNode(_name, _cndNode, _sucNode, _failNode);
        return _node;
    }

    /// <summary>
    /// Clones the condition and both children through their own Copy and passes them to the
    /// constructor, which re-parents them to the new branch.
    /// </summary>
    public override BaseActorAINode Copy()
    {
        return new AIAction_BranchNode(NodeName,
            Condition == null ? null : Condition.Copy() as AIConditionNode,
            CndSucceedNode == null ? null : CndSucceedNode.Copy() as AIActionNode,
            CndFailedNode == null ? null : CndFailedNode.Copy() as AIActionNode
            );
    }

    public override void Reset()
    {
        if (Condition != null)
            Condition.Reset();

        if (CndSucceedNode != null)
            CndSucceedNode.Reset();

        if (CndFailedNode != null)
            CndFailedNode.Reset();
    }

    /// <summary>
    /// A condition replaces the condition slot. An action goes to the failure slot when the tag
    /// contains "false" or "fail" in any case, e.g. "&lt;false&gt;" or "OnFail", and to the success
    /// slot for any other tag, including an empty one; the previous occupant of the slot is
    /// detached.
    /// </summary>
    public bool AddChildNode(BaseActorAINode _node, string _tag)
    {
        if (_node as AIConditionNode != null)
            return this.SetCondition(_node as AIConditionNode);
        else if (_node as AIActionNode != null)
        {
            if (_tag.ToLower().Contains("false") || _tag.ToLower().Contains("fail"))
                return this.SetAction(_node as AIActionNode, false);
            else
                return this.SetAction(_node as AIActionNode, true);
        }
        return false;
    }

    /// <summary>
    /// Empties the slot that the node type and tag select, without checking that the given node is
    /// the one stored there.
    /// </summary>
    public bool DelChildNode(BaseActorAINode _node, string _tag)
    {
        if (_node as AIConditionNode != null)
            return SetCondition(null);
        else if (_node as AIActionNode != null)
        {
            if (_tag.ToLower().Contains("false") || _tag.ToLower().Contains("fail"))
                return this.SetAction(null, false);
            else
                return this.SetAction(null, true);
        }
        return false;
    }

    /// <summary>
    /// Detaches the old condition, stores the new one (null allowed) and re-parents it; it always
    /// returns true.
    /// </summary>
    public bool SetCondition(AIConditionNode _node)
    {
        if (this.Condition != null)
        {
            this.Condition.Parent = null;
        }
        this.Condition = _node;
        if (this.Condition != null)
        {
            this.Condition.Parent = this;
        }

        return true;
    }

    /// <summary>
    /// A branch with no condition counts as passing.
    /// </summary>
    public virtual bool CheckCondition(ActorInfo ActorData)
    {
        bool _result = true;
        if (Condition != null)
            _result = Condition.CheckCondition(ActorData.Actor);
        return _result;
    }

    /// <summary>
    /// Besides setting Parent, overwrites the stored node's Tag with "&lt;true&gt;" or
    /// "&lt;false&gt;", which the tag test in AddChildNode maps back to the same slot.
    /// </summary>
    public bool SetAction(AIActionNode _node, bool _addToConditionTrue = true)
    {
        if (_addToConditionTrue)
        {
            if (this.CndSucceedNode != null)
                this.CndSucceedNode.Parent = null;
            this.CndSucceedNode = _node;
            if (this.CndSucceedNode != null)
            {
                this.CndSucceedNode.Parent = this;
                this.CndSucceedNode.Tag = "<true>";
            }
        }
        else
        {
            if (this.CndFailedNode != null)
                this.CndFailedNode.Parent = null;
            this.CndFailedNode = _node;
            if (this.CndFailedNode != null)
            {
                this.CndFailedNode.Parent = this;
                this.CndFailedNode.Tag = "<false>";
            }
        }
        return true;
    }

    protected override bool DoExecuteEnter(ActorInfo _actorInfo)
    {
        return true;
    }

    protected override bool DoExecuteActionCompleted(ActorInfo _actorInfo)
    {
        return true;
    }

    /// <summary>
    /// Runs the child chosen by the condition and returns its result. When that slot is empty, the
    /// condition's own result is returned; e.g. a failing condition with no failure child gives
    /// false.
    /// </summary>
    protected override bool DoExecuteAction(ActorInfo _actorInfo)
    {
        var _condition = this.CheckCondition(_actorInfo);
        var _action = (_condition ? CndSucceedNode : CndFailedNode);
        bool _result = true;
        if (_action != null)
        {
            _result = _action.ExecuteAction(_actorInfo);
            return _result;
        }
        return _condition;
    }
}

/// <summary>
/// 行为控制节点
/// </summary>
public class AIAction_Controller : AIAction_BranchNode
{
    public AIAction_Controller(ActorInfo _owner, string _srcPath) : base("AIAction_Controller")
    {
        SrcPath = _srcPath;
    }

    public AIAction_Controller(ActorInfo _owner) : this(_owner, string.Empty)
    {
    }

    public AIAction_Controller() : this(null)
    {
    }

    /// <summary>
    /// Source label, set from the constructor and, for trees loaded by LoadFromCostomRefData, from
    /// the RefAI Mark.
    /// </summary>
    public string SrcPath;

    /// <summary>
    /// Unlike the other composites, passes the existing condition and child instances rather than
    /// copies. Both controllers therefore share them, and SetCondition and SetAction re-point their
    /// Parent and Tag to the new controller; SrcPath is not carried over.
    /// </summary>
    public override BaseActorAINode Copy()
    {
        AIAction_Controller _con = new AIAction_Controller();
        _con.SetCondition(Condition);
        _con.SetAction(CndSucceedNode, true);
        _con.SetAction(CndFailedNode, false);
        return _con;
    }

    /// <summary>
    /// Loads a tree through AiNodeHelper and installs it as the actor's ControledActorAI.AiCtrl.
    /// Any exception, including one thrown by the assignment when the component is missing, is
    /// logged and null is returned, so callers must handle null.
    /// </summary>
    public static AIAction_Controller LoadFromFile(Actor _actor, string _filePath)
    {
        AIAction_Controller _controller = null;
        try
        {      
            _controller = AiNodeHelper.LoadFromFile(_filePath);
            ControledActorAI _ai = _actor.GetComponent<ControledActorAI>();

            _ai.AiCtrl = _controller;
            return _controller;
        }
        catch (System.Exception _exp)
        {
            CatDebugger.LogError("LoadFromFile: could not load from file at '" + _filePath + "'\n" + _exp);
            return null;
        }
    }

    /// <summary>
    /// Loads a controller from a prefab keyed by the RefAI Key. A null RefAI, or a prefab that is
    /// not a controller (the as cast gives null), returns null and leaves the actor unchanged.
    /// </summary>
    public static AIAction_Controller LoadFromCostomRefData(Actor _actor , RefAI _refData)
    {
        if(_refData == null)
        {
            return null;
        }

        string _key = _refData.Key;

        // In UGC dungeons, defending player actors load a separate tree: the key "X" becomes
        // "X_ugc".
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && _actor.ActorType == EActorType.Player && _actor.ActorData.FighterType == EFighterType.Defencer)
        {
            _key += "_ugc";
        }

        var _controller = AiNodeHelper.LoadFromPrefab(_key) as AIAction_Controller;
        if(_controller != null)
        {
           _controller.SrcPath = _refData.Mark;
           ControledActorAI _ai = _actor.GetComponent<ControledActorAI>();
           _ai.AiCtrl = _controller;
        }
        return _controller;
    }
}
#endregion

#endregion
