/*
 * Holds battle HUD state as reactive properties and turns battle messages into typed events. Init
 * must run before anything else: it builds the properties from the current main hero, dungeon
 * stage and auto-fight state, and it registers the handlers with MsgSender. UnInit unregisters
 * those handlers and disposes the properties, leaving them null. Each handler unpacks an object[]
 * payload by position, then either sets a property or raises an event. The Do methods route player
 * input to the controlled player's skill handlers.
 */
using UnityEngine;

using UniRx;





public class BattleWinMgr : Singleton<BattleWinMgr>
{
    /// <summary>
    /// These events are raised only from the message handlers below, and only when they have
    /// subscribers.
    /// </summary>
    public event BattleTeamHandler HeroRebornEvent;
    public event UIEnterStage EnterStageEvent;
    public event StarRating1 StarRating1Event;
    public event StarRating2 StarRating2Event;
    public event StarRating3 StarRating3Event;
    public event DungeonStageMessageTip DungeonStageMessageTipEvent;

    /// <summary>
    /// Reborn heroes are passed in payload order, and missing positions are null.
    /// </summary>
    public delegate void BattleTeamHandler (Player _mainHero, Player _secondHero, Player _thirdHero);
    public delegate void UIEnterStage (params object[] _objs);
    public delegate void StarRating1 (string _content, bool _isFinish);
    public delegate void StarRating2 (string _content, bool _isFinish);
    public delegate void StarRating3 (string _content, bool _isFinish);
    public delegate void DungeonStageMessageTip (string _content);

    /// <summary>
    /// Battle operations that have a skill of their own; the value is the last two digits of that
    /// skill's id (actor id * 100 + value), e.g. the castle-mode global skill of actor 12 is 1281.
    /// </summary>
    public enum EBattleOperateType
    {
        GlobalSkill = 81,
    }

    /// <summary>
    /// Null before Init and after UnInit; reading Value at those times throws.
    /// </summary>
    public ReactiveProperty<Player> ControlledPlayer { get; private set; }
    public ReactiveProperty<ActorInfo> ProtectActorInfo { get; private set; }
    public ReactiveProperty<bool> IsAutoBattle { get; private set; }

    public ReactiveProperty<string> AreaName { get; private set; }
    public ReactiveProperty<int> StagePhaseCount { get; private set; }
    public ReactiveProperty<int> StagePhaseMaxCount { get; private set; }
    public ReactiveProperty<bool> IsTimingPhaseMode { get; private set; }

    public bool StartTiming;
    bool commonAtk_btn_pressed;
    public bool CommonAtk_btn_pressed
    {
        get
        {
            return commonAtk_btn_pressed;
        }
        set
        {
            commonAtk_btn_pressed=value;
        }
    }

    public void Init()
    {
        // Starts as the main hero, which may itself be null; captain switches and
        // OnSwitchControlledPlayer replace it later.
        ControlledPlayer = new ReactiveProperty<Player>(Singleton<PlayerMgr>.Instance.GetMainHero());
        
        if (ControlledPlayer == null)
        {
            ControlledPlayer = new ReactiveProperty<Player>();
        }
        // Needs a current dungeon stage when Init runs, since protect_npc is read from it
        // directly.
        ProtectActorInfo = new ReactiveProperty<ActorInfo>(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().protect_npc);
        IsAutoBattle = new ReactiveProperty<bool>(Singleton<AutoFightMgr>.Instance.IsAutoFire);
        AreaName = new ReactiveProperty<string>(string.Empty);
        StagePhaseCount = new ReactiveProperty<int>(0);
        StagePhaseMaxCount = new ReactiveProperty<int>(0);
        IsTimingPhaseMode = new ReactiveProperty<bool>(false);
        // Each registration needs a matching UnregisterMsg with the same handler in UnInit, or the
        // message keeps calling into this object.
        MsgSender.RegisterMsg(SendType.MapTriggerPrompt, OnMapTriggerPrompt);
        MsgSender.RegisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
        MsgSender.RegisterMsg(SendType.StartStagePhaseCountdown, OnStagePhaseCountdown);
        MsgSender.RegisterMsg(SendType.StageIntroduce, OnEnterStage);
        MsgSender.RegisterMsg(SendType.HeroReborn, OnActorReborn);
        MsgSender.RegisterMsg(SendType.StarRating1, OnStarRating1);
        MsgSender.RegisterMsg(SendType.StarRating2, OnStarRating2);
        MsgSender.RegisterMsg(SendType.StarRating3, OnStarRating3);
        MsgSender.RegisterMsg(SendType.DungeonStageMessageTip, OnDungeonStageMessageTip);
    }

    public void UnInit()
    {
        MsgSender.UnregisterMsg(SendType.MapTriggerPrompt, OnMapTriggerPrompt);
        MsgSender.UnregisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
        MsgSender.UnregisterMsg(SendType.StartStagePhaseCountdown, OnStagePhaseCountdown);
        MsgSender.UnregisterMsg(SendType.StageIntroduce, OnEnterStage);
        MsgSender.UnregisterMsg(SendType.HeroReborn, OnActorReborn);
        MsgSender.UnregisterMsg(SendType.StarRating1, OnStarRating1);
        MsgSender.UnregisterMsg(SendType.StarRating2, OnStarRating2);
        MsgSender.UnregisterMsg(SendType.StarRating3, OnStarRating3);
        MsgSender.UnregisterMsg(SendType.DungeonStageMessageTip, OnDungeonStageMessageTip);

        // The null checks mean a second UnInit only repeats the unregistration.
        if (ControlledPlayer != null)
        {
            ControlledPlayer.Dispose();
            ControlledPlayer = null;
        }

        if (ProtectActorInfo != null)
        {
            ProtectActorInfo.Dispose();
            ProtectActorInfo = null;
        }

        if (IsAutoBattle != null)
        {
            IsAutoBattle.Dispose();
            IsAutoBattle = null;
        }

        if (AreaName != null)
        {
            AreaName.Dispose();
            AreaName = null;
        }

        if (StagePhaseCount != null)
        {
            StagePhaseCount.Dispose();
            StagePhaseCount = null;
        }

        if (StagePhaseMaxCount != null)
        {
            StagePhaseMaxCount.Dispose();
            StagePhaseMaxCount = null;
        }

        if (IsTimingPhaseMode != null)
        {
            IsTimingPhaseMode.Dispose();
            IsTimingPhaseMode = null;
        }
    }

    public bool DoCommonAttack()
    {
        // Key 0 is the normal-attack handler; the result is false when the player has none.
        ISkillInputHandler skillHandler = ControlledPlayer.Value.GetSkillHandler(0);
        return skillHandler != null && skillHandler.OnNormalAttackInput();
    }

    public bool DoCastSkill(int _index)
    {
        // _index is 1-based here: index 1 reads mobaSkillIds[0]. The original index is still
        // passed to OnSkillInput.
        ISkillHandler skillHandler = ControlledPlayer.Value.GetSkillHandler(ControlledPlayer.Value.ActorData.Refdata.mobaSkillIds[_index - 1]);
        return skillHandler != null && skillHandler.OnSkillInput(_index);
    }

    public bool DoCastSpecialSkill()
    {
        ISpecialSkillHandler skillHandler = ControlledPlayer.Value.GetSkillHandler(ControlledPlayer.Value.ActorData.Refdata.OffsettingSkillId);
        return skillHandler != null && skillHandler.OnSpecialSkillInput();
    }

    public bool DoCastAngerSkill(int _index)
    {
        // Unlike DoCastSkill, _index is 0-based here: index 0 reads RageSkill_1_Ids[0].
        IRageSkillHandler skillHandler = ControlledPlayer.Value.GetSkillHandler(ControlledPlayer.Value.ActorData.Refdata.RageSkill_1_Ids[_index]);
        return skillHandler != null && skillHandler.OnRageSkillInput(_index);
    }

    public bool DoCastTeamSkill()
    {
        Actor _currentMaster = Singleton<PlayerMgr>.Instance.GetMainHero();
        // A missing or dead main hero blocks the team skill.
        if (_currentMaster == null || _currentMaster.ActorData == null || _currentMaster.ActorData.IsDead())
        {
            return false;
        }
        if (!TeamSkillManager.Instance.IsTeamSkillCasting)
        {
            TeamSkillManager.Instance.CastTeamSkill();
        }
        // Returns false on every path, including after a cast has started.
        return false;
    }

    public void DoSwitchAutoBattle()
    {
        Actor _currentMaster = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (_currentMaster != null)
        {
            // Stops the hero's ReturnToFire coroutine before toggling, so it cannot act against
            // the new choice.
            _currentMaster.StopCoroutine("ReturnToFire");
        }

        // The branch follows the current IsAutoBattle value, but this method does not change that
        // property itself. The new choice is stored under "IsOpenAutoFire".
        if (IsAutoBattle.Value == false)
        {
			Singleton<AutoFightMgr>.Instance.Openfire();
			Singleton<AutoFightMgr>.Instance.IsolderAutoFire = true;
			LocalSave.SetBool ("IsOpenAutoFire", true);
        }
        else
        {
			Singleton<AutoFightMgr>.Instance.Closedfire();
			Singleton<AutoFightMgr>.Instance.IsolderAutoFire = false;
			LocalSave.SetBool ("IsOpenAutoFire", false);
        }
    }

    public void OnSwitchControlledPlayer(Actor _actor)
    {
        // A non-Player actor casts to null, and the property then holds null.
        ControlledPlayer.Value = _actor as Player;
    }

    void OnSwitchCaptain(params object[] _objs)
    {
        // The payload's first element is the new captain's ActorInfo.
        ActorInfo newCaptainActor = (ActorInfo)_objs[0];
        ControlledPlayer.Value = newCaptainActor.Actor as Player;
    }

    void OnMapTriggerPrompt(params object[] _objs)
    {
        AreaName.Value = (string)_objs[0];
    }

    void OnStagePhaseCountdown(params object[] _objs)
    {
        // The payload is (count, max). For (5, 10), the max becomes 10, timing mode turns on and
        // the count becomes 5. A count of 0 turns timing mode off.
        int count = (int)_objs[0];
        int maxCount = (int)_objs[1];

        // The max is set before the count, so subscribers to the count already see the matching
        // max.
        StagePhaseMaxCount.Value = maxCount;
        IsTimingPhaseMode.Value = count != 0;
        StagePhaseCount.Value = count;
    }

    void OnEnterStage(params object[] _objs)
    {
        if (EnterStageEvent != null)
        {
            // A StageData or RefChallenge first element is passed on as the single argument. A
            // null or empty payload raises the event with no arguments, and any other first
            // element raises nothing.
            if (_objs != null && _objs.Length > 0 && _objs[0] is StageData)
            {
                EnterStageEvent(_objs[0] as StageData);
            }
            if (_objs != null && _objs.Length > 0 && _objs[0] is RefChallenge)
            {
                EnterStageEvent(_objs[0] as RefChallenge);
            }
            if (_objs == null || _objs.Length == 0)
            {
                EnterStageEvent();
            }
        }
    }

    void OnActorReborn(params object[] _objs)
    {                            
        if (HeroRebornEvent != null)
        {
            // One to three players fill the first positions. Payloads of any other length raise
            // nothing.
            if (_objs.Length == 1)
            {
                HeroRebornEvent((Player)_objs[0], null, null);
            }
            else if (_objs.Length == 2)
            {
                HeroRebornEvent((Player)_objs[0], (Player)_objs[1], null);
            }
            else if (_objs.Length == 3)
            {
                HeroRebornEvent((Player)_objs[0], (Player)_objs[1], (Player)_objs[2]);
            }
        }
    }

    void OnStarRating1(params object[] _objs)
    {
        if (StarRating1Event != null)
        {
            // The payload is (text, finished). The three star-rating handlers differ only in the
            // event they raise.
            StarRating1Event((string)_objs[0], (bool)_objs[1]);
        }
    }

    void OnStarRating2(params object[] _objs)
    {
        if (StarRating2Event != null)
        {
            StarRating2Event((string)_objs[0], (bool)_objs[1]);
        }
    }

    void OnStarRating3(params object[] _objs)
    {
        if (StarRating3Event != null)
        {
            StarRating3Event((string)_objs[0], (bool)_objs[1]);
        }
    }

    void OnDungeonStageMessageTip(params object[] _objs)
    {
        if (DungeonStageMessageTipEvent != null)
        {
            // The payload holds only the tip text.
            DungeonStageMessageTipEvent((string)_objs[0]);
        }
    }
}
