/*
 * Singleton registry holding one BattleTeamBiz per dungeon team id, created the first time that id
 * is asked for. BattleTeamBiz instances report roster changes back through BroadCastAddHeroMsg and
 * BroadCastRemoveHeroMsg, which raise AddHeroEvent and RemoveHeroEvent. SetDungeonTeam turns a
 * team into the ushort id list sent to the server, rebuilds substitution bonuses on the way, and
 * passes the server's answer to the stored callback. The substitution multipliers at the bottom
 * are read by BattleTeamBiz.InitSubstitutionAttribute.
 */
using System;
using System.Collections.Generic;
using NetClient;

public class BattleTeamMgr : Singleton<BattleTeamMgr>
{
    private List<BattleTeamBiz> battleTeamList = new List<BattleTeamBiz>();
    private List<int> allHeroList = new List<int>();

    public event BattleTeamEditHandler AddHeroEvent;

    public event BattleTeamEditHandler RemoveHeroEvent;

    private bool IsSave;

    private Action<bool> setDungeonTeamCallBack;

    /// <summary>
    /// Rebuilds the same list object on every read, keeping GeneralDefine.HeroList order and only
    /// activated heroes. A reference taken earlier changes when the property is read again.
    /// </summary>
    public List<int> AllHeroList
    {
        get
        {
            allHeroList.Clear();
            int current = 0;
            for (int i = 0; i < GeneralDefine.HeroList.Count; i++)
            {
                current = GeneralDefine.HeroList[i];
                if (HeroModule.BizHero.IsHeroActived(current))
                {
                    allHeroList.Add(current);
                }
            }
            return allHeroList;
        }
    }

    /// <summary>
    /// Linear search by team id. A missing team is created and kept, so the result is never null.
    /// </summary>
    public BattleTeamBiz GetBattleTeamBiz(int _dungeonTeamId) {
        for (int i = 0; i < battleTeamList.Count; i++) {
            if (battleTeamList[i].DungeonTeamId == _dungeonTeamId) {
                return battleTeamList[i];
            }
        }
        var battleTeam = new BattleTeamBiz(this, _dungeonTeamId);
        battleTeamList.Add(battleTeam);
        return battleTeam;
    }

    public List<BattleTeamBiz> GetAllBattleTeamBiz() {
        return battleTeamList;
    }

    public void BroadCastAddHeroMsg(int _dungeonTeamId, int _actorId) {
        if (AddHeroEvent != null) {
            AddHeroEvent(_dungeonTeamId, _actorId);
        }
    }

    public void BroadCastRemoveHeroMsg(int _dungeonTeamId, int _actorId) {
        if (RemoveHeroEvent != null) {
            RemoveHeroEvent(_dungeonTeamId, _actorId);
        }
    }

    /// <summary>
    /// An empty main team returns before anything is sent, so the callback is never called, though
    /// IsSave has already been set.
    /// </summary>
    public void SetDungeonTeam(EDungeonType _type, EDungeonTeamType _teamType, Action<bool> _callBack) {
        var biz = GetBattleTeamBiz(DungeonTeamIds.Get(_type, _teamType));
        IsSave = _teamType == EDungeonTeamType.Defender;
        if (biz.HeroList.Count == 0) {
            return;
        }
        // Only one callback is held, so a second save before the first reply arrives replaces the
        // first callback.
        setDungeonTeamCallBack = _callBack;
        var tmpHeroIds = new List<ushort>();
        // For these modes the server receives three main positions padded with 0, followed by
        // every substitution slot. For example, heroes [5,7] and slots [9,0,0] become
        // [5,7,0,9,0,0]. The substitution bonuses are rebuilt from scratch at the same time.
        if (_type == EDungeonType.Tower || _type == EDungeonType.AsyncBattle || _type == EDungeonType.WorldBoss) {
            tmpHeroIds = new List<ushort> { 0, 0, 0 };
            for (var i = 0; i < biz.HeroList.Count; i++) {
                tmpHeroIds[i] = (ushort) biz.HeroList[i];
            }
            biz.CleanSubstitutionAttribute();
            for (var i = 0; i < biz.SubstitutionList.Count; i++) {
                tmpHeroIds.Add((ushort) biz.SubstitutionList[i]);
                biz.InitSubstitutionAttribute(biz.SubstitutionList[i], i);
                CatDebugger.Log(biz.SubstitutionList[i]);
            }
            
        }else {
            // Other modes send only the main heroes, with no padding and no substitutes.
            for (var i = 0; i < biz.HeroList.Count; i++) {
                tmpHeroIds.Add((ushort) biz.HeroList[i]);
            }
        }
        //队伍数据保存
        ProtoSender.Send_SetDungeonTeam(_type, _teamType, DungeonTeamIds.Get(_type, _teamType), tmpHeroIds, OnResp_SetDungeonTeam);
    }

    public void Init() {}

    public void UnInit() {
        battleTeamList.Clear();
    }

    /// <summary>
    /// Only OpOk and OpNg reach the callback, with true and false; any other code is ignored.
    /// </summary>
    private void OnResp_SetDungeonTeam(ProtoSend _protoSend, ProtoRecv _protoRecv, EDungeonType _type, EDungeonTeamType teamType, int _dungeonTeamId, List<ushort> _tmpHeroIds) {
        switch (_protoRecv.InCode) {
            case InCodes.OpNg:
                if (setDungeonTeamCallBack != null) {
                    setDungeonTeamCallBack(false);
                }
                CatDebugger.Log("队伍保存失败");
                break;
            case InCodes.OpOk:
                if (setDungeonTeamCallBack != null) {
                    setDungeonTeamCallBack(true);
                }
                break;
        }
    }

    #region Substitution

    /// <summary>
    /// Multipliers for substitution slot 0; slot 1 uses the Substitution2 values and slot 2 the
    /// Substitution3 values. A missing key gives 0.0, which turns that bonus into 0.
    /// </summary>
    public float Substitution1HpAdd = RefGeneral.GetFloatValue("Substitution1HpAdd", 0.0f);
    public float Substitution1SuperArmorAdd = RefGeneral.GetFloatValue("Substitution1SuperArmorAdd", 0.0f);

    public float Substitution2PhyDefAdd = RefGeneral.GetFloatValue("Substitution2PhyDefAdd", 0.0f);
    public float Substitution2MagDefAdd = RefGeneral.GetFloatValue("Substitution2MagDefAdd", 0.0f);

    public float Substitution3PhyAdd = RefGeneral.GetFloatValue("Substitution3PhyAdd", 0.0f);
    public float Substitution3MagAdd = RefGeneral.GetFloatValue("Substitution3MagAdd", 0.0f);

    #endregion

    public delegate void BattleTeamEditHandler(int _dungeonTeamId, int actorId);
}
