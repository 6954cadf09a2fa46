/*
 * Applies the server's battle messages to client-side hero state. Most handlers unpack a message
 * body, look up heroes by instance id in d_allAliveHerosOnField, and either skip or log ids they
 * cannot find. Skill, shadow, bullet and trap hits all end in DealHitRess, which hands each hit
 * result to its target and reports world-boss damage. Switching the on-field hero and the leader
 * runs as a request built from local lists, then a response handler that moves heroes between the
 * alive-on-field, dead-on-field and off-field collections. Other players' switches arrive as
 * notifications that update the same collections, and further handlers cover rage, buffs, damage
 * over time, drops, HpRecruit records, hero removal and the end of the fight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class NetBattleMgr : Singleton<NetBattleMgr>
{
  //=======================================协议回调
  void OnRecv_FSSkillRotateStopNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSSkillRotateStopNotify protoBody = new NetClient.FSSkillRotateStopNotify();
    _protoRecv.UnPack<NetClient.FSSkillRotateStopNotify>(protoBody);

    NetHero netHero = null;
    // An unknown hero instance id ends the handler without logging; otherwise the hero is told its
    // skill rotation has stopped.
    if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
      return;
    netHero.FSSkillRotateStopNotify();
  }

  void OnRecv_FSSkillHitNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSSkillHitNotify protoBody = new NetClient.FSSkillHitNotify();
    _protoRecv.UnPack<NetClient.FSSkillHitNotify>(protoBody);

    NetHero netHero = null;
    // Rage is refreshed from the server value before the hits are applied; a missing or null hero
    // only skips this step, and the hits are still processed.
    if (d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero) && netHero != null)
    {
      netHero.ActorInfo.Rage.Value = protoBody._anger;
    }

    // Element 0 of _client_data is passed as the skill id and element 1 as the hit-data index, so
    // it must hold at least two entries. Example: client data {1203, 2} with three hit results
    // calls DealHitRess(1203, caster, 2, results), which applies each result to its own target.
    DealHitRess((uint)protoBody._client_data[0], protoBody._hero_inst_id, (byte)protoBody._client_data[1], protoBody._hit_results);
  }

  void OnRecv_FSUpdateAngerNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSUpdateAngerNotify protoBody = new NetClient.FSUpdateAngerNotify();
    _protoRecv.UnPack<NetClient.FSUpdateAngerNotify>(protoBody);

    NetHero netHero = null;
    if (d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero) && netHero != null)
    {
      // Rage is set to the server's final value rather than changed by a delta, so the latest
      // notification received decides the value.
      netHero.ActorInfo.Rage.Value = protoBody._final_anger;
    }
  }

  void OnRecv_FSBulletSummonNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSBulletSummonNotify protoBody = new NetClient.FSBulletSummonNotify();
    _protoRecv.UnPack<NetClient.FSBulletSummonNotify>(protoBody);
  }

  void OnRecv_FSBeginRotateNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSBeginRotateNotify protoBody = new NetClient.FSBeginRotateNotify();
    _protoRecv.UnPack<NetClient.FSBeginRotateNotify>(protoBody);

    NetHero netHero = null;
    // Both the rotation angle and the rage speed go to the hero; an unknown or null hero is
    // ignored.
    if (d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero) && netHero != null)
      netHero.BeginRotateNotify(protoBody._rot_y, protoBody._anger_speed);
  }

  void OnRecv_FSShadowSkillHitNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSShadowSkillHitNotify protoBody = new NetClient.FSShadowSkillHitNotify();
    _protoRecv.UnPack<NetClient.FSShadowSkillHitNotify>(protoBody);

    // Shadow hit results have their own type, so each one is copied field by field into an
    // FSHitResult, letting shadow hits share DealHitRess with ordinary hits; fields not copied
    // keep their defaults.
    List<NetClient.FSShadowHitResult> shadowHitRess = protoBody._hit_results;
    for (int nShadowHitIdx = 0; nShadowHitIdx < shadowHitRess.Count; nShadowHitIdx++)
    {
      NetClient.FSShadowHitResult shadowRes = shadowHitRess[nShadowHitIdx];
      NetClient.FSHitResult fsHitRes = new NetClient.FSHitResult();
      fsHitRes._target_hero_inst_id = shadowRes._target_hero_inst_id;
      fsHitRes._hit_x = shadowRes._hit_x;
      fsHitRes._hit_z = shadowRes._hit_z;
      fsHitRes._hurt = shadowRes._hurt;
      fsHitRes._super_armor = shadowRes._super_armor;
      fsHitRes._body_state_type = shadowRes._body_state_type;
      fsHitRes._body_state_left = shadowRes._body_state_left;
      fsHitRes._hit_stop_id = shadowRes._hit_stop_id;
      fsHitRes._dead_flag = shadowRes._dead_flag;
      // l_fsHitResults is a shared scratch list: it is filled here, consumed by DealHitRess and
      // cleared right after, so it must be empty when this handler starts.
      l_fsHitResults.Add(fsHitRes);
    }

    // Unlike skill, bullet and trap hits, the skill id and hit id arrive as typed fields, and no
    // rage update is made.
    DealHitRess(protoBody._skill_id, protoBody._hero_inst_id, protoBody._hit_id, l_fsHitResults);
    l_fsHitResults.Clear();
  }

  //子弹击中
  void OnRecv_FSBulletHitNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSBulletHitNotify protoBody = new NetClient.FSBulletHitNotify();
    _protoRecv.UnPack<NetClient.FSBulletHitNotify>(protoBody);

    NetHero netHero = null;
    if (d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero) && netHero != null)
    {
      netHero.ActorInfo.Rage.Value = protoBody._anger;
    }
    // Same flow as the skill hit: rage first, then the hits, with skill id and hit index taken
    // from the first two client data entries.
    DealHitRess((uint)protoBody._client_data[0], protoBody._hero_inst_id, (byte)protoBody._client_data[1], protoBody._hit_results);
  }

  //机关陷阱击中
  void OnRecv_FSTrapHitNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSTrapHitNotify protoBody = new NetClient.FSTrapHitNotify();
    _protoRecv.UnPack<NetClient.FSTrapHitNotify>(protoBody);

    NetHero netHero = null;
    if (d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero) && netHero != null)
    {
      // Trap hits use the same layout; the hero named by _hero_inst_id gets the rage update and is
      // also passed to DealHitRess as the caster.
      netHero.ActorInfo.Rage.Value = protoBody._anger;
    }
    DealHitRess((uint)protoBody._client_data[0], protoBody._hero_inst_id, (byte)protoBody._client_data[1], protoBody._hit_results);
  }

  //最终处理击中
  public void DealHitRess(uint _skillId, ushort _casterInstId, byte _hitDataIdx, List<NetClient.FSHitResult> fsHitResults)
  {
    // Results are applied in list order, one target per result. A target no longer in
    // d_allAliveHerosOnField is logged and skipped without stopping the loop: with results for
    // heroes 5, 9 and 12 where 9 was removed, only 5 and 12 receive DealHitRes.
    for (int nHitIdx = 0; nHitIdx < fsHitResults.Count; nHitIdx++)
    {
      var fsHitRes = fsHitResults[nHitIdx];
      NetHero targetHero = null;
      if (!d_allAliveHerosOnField.TryGetValue(fsHitRes._target_hero_inst_id, out targetHero))
      {
        CatDebugger.LogError("NetBattleMgr.DealHitRess()，找不到英雄");
        continue;
      }

      // In a world-boss dungeon, damage to the tracked boss instance is reported through
      // OnDemageBoss before the target handles the hit; _hurt is widened to long for that call.
      if (DungeonMgr.Instance.EDungeonType == EDungeonType.WorldBoss && i_worldBossBossInstId == fsHitRes._target_hero_inst_id)
      {
        OnDemageBoss((long)fsHitRes._hurt);
      }

      //处理当前击中对象
      targetHero.DealHitRes(fsHitRes, _casterInstId, _skillId, _hitDataIdx);
    }
  }

  //离开副本
  void OnRecv_FSFinishFightNotify(NetClient.ProtoRecv _protoRecv1)
  {
    // The stage is checked before unpacking: a notification arriving before FightLive, or while
    // IsStage_Finish holds, is dropped without reading its body.
    if (e_dungeonStage < NetBattleMgr.EDungeonStage.FightLive || IsStage_Finish)
      return;

    NetClient.FSFinishFightNotify protoBody = new NetClient.FSFinishFightNotify();
    _protoRecv1.UnPack<NetClient.FSFinishFightNotify>(protoBody);

    // The stage moves to Finish before the stop commands are issued.
    e_dungeonStage = NetBattleMgr.EDungeonStage.Finish;

    //停止NPC移动
    foreach (var val in d_allAliveHerosOnField.Values)
    {
      // Each living hero with an actor gets a stop command at its current x and z, halting it in
      // place; null heroes, heroes without ActorInfo or Actor, and dead heroes are skipped.
      NetHero npc = val;
      if (npc == null)
        continue;
      if (npc.ActorInfo == null)
        continue;
      if (npc.ActorInfo.Actor == null)
        continue;
      if (npc.IsDead)
        continue;

      Vector3 stopPos = npc.ActorInfo.Actor.Position;
      npc.SetStopCmd(stopPos.x, stopPos.z);
    }
  }

  void OnRecv_FSGvGFinishFightNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSGvGFinishFightNotify protoBody5V5Finsh = new NetClient.FSGvGFinishFightNotify();
    _protoRecv.UnPack<NetClient.FSGvGFinishFightNotify>(protoBody5V5Finsh);

    // The GvG result is stored before the stage guard, so it is kept even when the guard then
    // returns without changing the stage.
    f_guildWar5v5Res = protoBody5V5Finsh;

    if (e_dungeonStage < NetBattleMgr.EDungeonStage.FightLive || IsStage_Finish)
      return;

    e_dungeonStage = NetBattleMgr.EDungeonStage.Finish;
  }

  void OnRecv_FSRemoveHerosNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSRemoveHerosNotify protoBody = new NetClient.FSRemoveHerosNotify();
    _protoRecv.UnPack<NetClient.FSRemoveHerosNotify>(protoBody);

    // Ids not in d_allAliveHerosOnField are skipped, so an id listed twice is handled once: its
    // second occurrence no longer finds the hero.
    List<ushort> removeHeroInstIds = protoBody._hero_inst_ids;
    for (int idIdx = 0; idIdx < removeHeroInstIds.Count; idIdx++)
    {
      //移除需要移除的英雄
      NetHero netHero = null;
      if (!d_allAliveHerosOnField.TryGetValue(removeHeroInstIds[idIdx], out netHero))
        continue;

      // The hero leaves the dictionary before its actor is destroyed.
      d_allAliveHerosOnField.Remove(removeHeroInstIds[idIdx]);

      ActorInfo actorInfo = netHero.ActorInfo;

      // In a GuildWar5V5 dungeon, heroes that are neither split nor summoned are announced through
      // GB5v5ActorRemove while their ActorInfo still exists, ahead of Destroy.
      if (DungeonMgr.Instance.EDungeonType == EDungeonType.GuildWar5V5
        && !netHero.IsSplit
        && !netHero.IsSummon)
      {
        MsgSender.SendMsg(SendType.GB5v5ActorRemove, netHero.ActorInfo);
      }

      actorInfo.Actor.HideLifeBar();
      actorInfo.Destroy();
    }
  }

  //离开副本
  void OnRecv_LeaveDungeonMsg(params object[] _objs)
  {
    //SOS1 离开副本后隐藏虚拟摇杆（在虚拟摇杆显示开关先关闭的情况下）
    var virtualJoystickNGUI = CameraManager.UGUICamera.transform.Find("CatJoyStick");
    // Find returns null when no "CatJoyStick" child exists; both a missing child and a missing
    // component are handled.
    var virtualJoystick = virtualJoystickNGUI != null ? virtualJoystickNGUI.GetComponent<CNJoystick>() : null;
    if (virtualJoystick != null)
    {
      virtualJoystick.Disable();
    }
    // Battle state is cleared first, then all windows are closed, the music stopped and the main
    // stage entered, in that order.
    Clear();
    Singleton<UIWindowController>.Instance.CloseAllWindow();
    SingletonMonoBehaviour<SoundManager>.Instance.StopMusic();
    SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false, null);
  }

  void OnRecv_FSHpRecruitNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSHpRecruitNotify protoBody = new NetClient.FSHpRecruitNotify();
    _protoRecv.UnPack<NetClient.FSHpRecruitNotify>(protoBody);

    List<NetClient.FSHpRecruitRecord> records = protoBody._records;
    for (int recordIdx = 0; recordIdx < records.Count; recordIdx++)
    {
      NetClient.FSHpRecruitRecord record = records[recordIdx];
      NetHero netHero = null;
      // Records for heroes not on the field are skipped; each remaining record passes its _hp_add
      // to that hero's OnFSHpRecruit.
      if (!d_allAliveHerosOnField.TryGetValue(record._hero_inst_id, out netHero))
        continue;
      netHero.OnFSHpRecruit(record._hp_add);
    }
  }
  //=======================================切换上场角色
  void DoSwitchHero(ushort _instId, Action<Actor, NetHeroBaseData, NetHeroBaseData> _switchOkCb)
  {
    // The requested hero is looked up first among my living heroes off the field, then among my
    // dead heroes still counted on the field; the first match sends one FSSwitchHero request with
    // its HeroId and the dungeon time, and an id found in neither list sends nothing.
    for (int nHeroIdx = 0; nHeroIdx < l_myAliveHerosOffField.Count; nHeroIdx++)
    {
      NetHeroBaseData netHero = l_myAliveHerosOffField[nHeroIdx];
      if (netHero == null)
        continue;
      if (netHero.HeroInstId != _instId)
        continue;

      ProtoSender.Send_FSSwitchHero(_instId, netHero.HeroId, DungeonDurationMs, _switchOkCb, OnResp_FSSwitchHero);
      return;
    }

    for (int nHeroIdx = 0; nHeroIdx < l_myDeadHerosOnField.Count; nHeroIdx++)
    {
      NetHeroBaseData netHero = l_myDeadHerosOnField[nHeroIdx];
      if (netHero == null)
        continue;
      if (netHero.HeroInstId != _instId)
        continue;

      ProtoSender.Send_FSSwitchHero(_instId, netHero.HeroId, DungeonDurationMs, _switchOkCb, OnResp_FSSwitchHero);
      return;
    }
  }

  void OnResp_FSSwitchHero(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv, Action<Actor, NetHeroBaseData, NetHeroBaseData> _switchOkCb)
  {
    // The response code picks the path: FSSwitchHeroOk replaces my on-field actor,
    // FSGvGSwitchHeroOk only moves base data between lists, OpNg just logs, and any other code is
    // ignored.
    switch (_protoRecv.InCode)
    {
      //成功切换
      case NetClient.InCodes.FSSwitchHeroOk:
        {
          NetClient.FSSwitchHeroOk data = new NetClient.FSSwitchHeroOk();
          _protoRecv.UnPack<NetClient.FSSwitchHeroOk>(data);

          //没有本地马甲
          if (l_myAliveHerosOffField.Count <= 0)
          {
            // An empty off-field list is logged and the response is abandoned before anything
            // changes.
            CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()，‘l_myNetHeroOffField.Count <= 0’");
            return;
          }

          //移除返回上场的英雄
          NetHeroBaseData retHero = null;

          // The outgoing hero is my living on-field hero if there is one, else my first dead
          // on-field hero; with neither, the response is abandoned. Only index 0 is taken, and
          // more than one living on-field hero is logged but does not stop the switch.
          if (l_myAliveHerosOnField.Count > 0)
          {
            NetHero removeHero = null;

            if (l_myAliveHerosOnField.Count > 1)
              CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()，‘l_myNetHero.Count > 1’");

            //逻辑层移除英雄
            removeHero = l_myAliveHerosOnField[0];
            //从所有上场英雄移除
            if (!d_allAliveHerosOnField.Remove(removeHero.InstId))
            {
              // The hero is taken out of four collections in turn: all alive heroes, its group
              // list, my alive on-field list and my on-field instance ids. Each step must succeed
              // before the next runs; a failed removal logs and returns.
              CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()， 从‘d_allNetHero’移除上场英雄错误");
              return;
            }
            //从上场英雄阵营移除
            List<NetHero> groupHeros;
            if (d_allGroupAliveHerosOnField.TryGetValue(removeHero.GroupId, out groupHeros) == false || groupHeros == null)
            {
              CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()， ‘d_allGroupNetHero’中不存在上场英雄阵营");
              return;
            }
            if (!groupHeros.Remove(removeHero))
            {
              CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()， 从‘d_allGroupNetHero’中移除上场英雄错误");
              return;
            }
            //从我的活着上场英雄移除
            if (!l_myAliveHerosOnField.Remove(removeHero))
            {
              CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()， 从‘l_myNetHero’中移除上场英雄错误");
              return;
            }
            //从我的阵容移除
            if (!l_allMyHeroOnFieldInstIds.Remove(removeHero.InstId))
            {
              CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()， 从‘l_myNetHeroInstId’中移除上场英雄错误");
              return;
            }

            // A base-data snapshot of the outgoing hero is built before its actor is destroyed,
            // because hp, max hp and the reference id are read from ActorInfo; hp is cast to uint,
            // max hp to ushort and level to byte.
            retHero = new NetHeroBaseData(
              removeHero.PlayerId,
              removeHero.InstId,
              (ushort)removeHero.ActorInfo.Refdata.Id,
              removeHero.GroupId,
              (byte)removeHero.Level,
              (uint)removeHero.ActorInfo.Properties.Hp.Value,
              (ushort)removeHero.ActorInfo.Properties.MaxHp.Value,
              removeHero.IsLeader,
              removeHero.Stars,
              removeHero.Rank,
              removeHero.Power,
              removeHero.CoolDown
              );

            // ActorInfo is held in a local so the actor can still be reached after
            // removeHero.Clear(); the life bar is hidden before the actor is destroyed.
            ActorInfo actorInfo = removeHero.ActorInfo;
            removeHero.Clear();
            actorInfo.Actor.HideLifeBar();
            actorInfo.Destroy(); actorInfo = null;
          }
          else if (l_myDeadHerosOnField.Count > 0)
          {
            // A dead on-field hero has no actor to destroy, so its base data is copied into a new
            // snapshot and it leaves the dead list.
            NetHeroBaseData removeHero = l_myDeadHerosOnField[0];
            l_myDeadHerosOnField.Remove(removeHero);

            retHero = new NetHeroBaseData(
              removeHero.PlayerId,
              removeHero.HeroInstId,
              removeHero.HeroId,
              removeHero.GroupId,
              removeHero.Level,
              removeHero.Hp,
              removeHero.HpMax,
              removeHero.IsLeader,
              removeHero.Stars,
              removeHero.Rank,
              removeHero.Power,
              removeHero.CoolDown
              );
          }
          else
          {
            CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()，‘l_myAliveHerosOnField.Count <= 0 && l_myDeadHerosOnField.Count <= 0’");
            return;
          }

          //移除新上场角色的本地马甲
          NetHeroBaseData newHeroOffField = null;
          // The incoming hero's off-field entry is found by the instance id in the reply; if none
          // matches, Remove(null) finds nothing and the list is unchanged.
          for (int heroIdx = 0; heroIdx < l_myAliveHerosOffField.Count; heroIdx++)
          {
            if (l_myAliveHerosOffField[heroIdx].HeroInstId == data._hero_inst_id)
            {
              newHeroOffField = l_myAliveHerosOffField[heroIdx];
              break;
            }
          }
          l_myAliveHerosOffField.Remove(newHeroOffField);

          //新上场英雄
          NetClient.FSStopState stopState = new NetClient.FSStopState();
          stopState._hero_inst_id = data._hero_inst_id;
          stopState._x = data._x;
          stopState._z = data._z;
          stopState._rot = data._rot;
          // The reply's position and rotation are stored as a stop state under the new instance id
          // before the hero is created; Dictionary.Add throws if a stop state for that id is
          // already present.
          d_stopStates.Add(data._hero_inst_id, stopState);
          NetClient.FSHero3 fsHero = new NetClient.FSHero3();
          fsHero._hero_inst_id = data._hero_inst_id;
          fsHero._hero_id = data._hero_id;
          fsHero._level = data._level;
          // The incoming hero starts at full super armor and full hp, as leader, in my group.
          fsHero._super_armor = data._super_armor_max;
          fsHero._super_armor_max = data._super_armor_max;
          fsHero._hp = data._hp_max;
          fsHero._hp_max = data._hp_max;
          fsHero._is_leader = true;
          fsHero._camp = (byte)i_myGroupId;

          // The new hero belongs to the same player as the outgoing one, taken from the snapshot.
          NetHero newHero = CreateNetHero(
            fsHero,
            null,
            true,
            retHero.PlayerId,
            true,//这些英雄都是我的
            LocalTimeMs
            );
          newHero.ActorInfo.Actor.InitLifeBar(true, newHero.PlayerName);
          // The new hero becomes my leader, and the outgoing snapshot joins the off-field list so
          // it can be chosen in a later switch.
          i_myLeaderHeroInstId = newHero.InstId;

          //增加本地马甲
          l_myAliveHerosOffField.Add(retHero);

          //再次执主控切换
          Singleton<PlayerMgr>.Instance.Clear();
          // PlayerMgr is cleared before the leader is assigned; then input control moves to the
          // new actor, and the callback receives the new actor, no base data, and the outgoing
          // snapshot.
          Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = new TeamMateInfo(newHero.ActorInfo);

          CurStage().InputCtr.MainPlayer = newHero.ActorInfo.Actor;
          _switchOkCb(newHero.ActorInfo.Actor, null, retHero);
        }
        break;
      case NetClient.InCodes.FSGvGSwitchHeroOk:
        {
          NetClient.FSGvGSwitchHeroOk data = new NetClient.FSGvGSwitchHeroOk();
          _protoRecv.UnPack<NetClient.FSGvGSwitchHeroOk>(data);

          //没有本地马甲
          if (l_allMyHeroOnFieldInstIds.Count <= 0)
          {
            // In GvG the guard checks my on-field instance ids rather than the off-field list.
            CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()，‘InCodes.FSGvGSwitchHeroOk l_myAliveHerosOffField.Count <= 0’");
            return;
          }

          //移除返回上场的英雄
          NetHeroBaseData retHero = null;

          if (l_myAliveHerosOnField.Count > 0)
          {
            // A living on-field hero is only logged here: retHero stays null and the switch goes
            // on with the off-field search below.
            CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()，‘InCodes.FSGvGSwitchHeroOk l_myAliveHerosOnField.Count > 0’");
          }
          else if (l_myDeadHerosOnField.Count > 0)
          {
            // The first dead on-field hero goes back to the off-field list and leaves my on-field
            // ids; the same object, not a copy, becomes retHero.
            NetHeroBaseData removeHero = l_myDeadHerosOnField[0];
            l_myDeadHerosOnField.Remove(removeHero);
            l_allMyHeroOnFieldInstIds.Remove(removeHero.HeroInstId);

            retHero = removeHero;

            //增加到可下场英雄队列。
            l_myAliveHerosOffField.Add(removeHero);
          }
          else
          {
            CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()，‘InCodes.FSGvGSwitchHeroOk l_myAliveHerosOnField.Count <= 0 && l_myDeadHerosOnField.Count <= 0’");
            return;
          }

          //移除新上场角色的本地马甲
          NetHeroBaseData hero2OnField = null;
          // The incoming hero moves from the off-field list to the dead on-field list and into my
          // on-field ids; no NetHero or actor is created here. Example: dead on field A, off field
          // B and C, reply naming B: afterwards off field holds C and A, dead on field holds B,
          // and the on-field ids hold B instead of A.
          for (int heroIdx = 0; heroIdx < l_myAliveHerosOffField.Count; heroIdx++)
          {
            if (l_myAliveHerosOffField[heroIdx].HeroInstId == data._hero_inst_id)
            {
              hero2OnField = l_myAliveHerosOffField[heroIdx];
              break;
            }
          }
          if (hero2OnField != null)
          {
            /* 移除本地英雄马甲,加入下场英雄队列。*/
            l_myAliveHerosOffField.Remove(hero2OnField);
            l_myDeadHerosOnField.Add(hero2OnField);
            l_allMyHeroOnFieldInstIds.Add(hero2OnField.HeroInstId);
          }
          else
          {
            CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchHero()，‘InCodes.FSGvGSwitchHeroOk hero2OnField != null’");
            return;
          }

          // The callback gets no actor, the incoming base data and the outgoing hero's data, which
          // is null when the living-hero branch above was taken.
          _switchOkCb(null, hero2OnField, retHero);
        }
        break;
      case NetClient.InCodes.OpNg:
        // A refused switch is only logged; all lists stay as they were.
        CatDebugger.Log("切换上场英雄失败");
        break;
    }
  }

  void OnRecv_FSSwitchHeroNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSSwitchHeroNotify protoBody = new NetClient.FSSwitchHeroNotify();
    _protoRecv.UnPack<NetClient.FSSwitchHeroNotify>(protoBody);

    // -1 marks that no owner was found for the outgoing hero; it is then passed on as the new
    // hero's player id.
    int switchRemoveHeroPlayerId = -1;

    NetHero removeHero = null;
    // The outgoing hero is either alive on the field, in which case its actor is removed and
    // destroyed, or recorded in d_otherDeadHerosOnField, in which case only its record is dropped.
    if (d_allAliveHerosOnField.ContainsKey(protoBody._remove_hero_inst_id))
    {
      d_allAliveHerosOnField.TryGetValue(protoBody._remove_hero_inst_id, out removeHero);
      if (removeHero == null)
      {
        CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchHeroNotify()， ‘d_allNetHero’中不存在上场英雄");
        return;
      }

      switchRemoveHeroPlayerId = removeHero.PlayerId;

      //逻辑层移除英雄
      //从所有上场英雄移除
      if (!d_allAliveHerosOnField.Remove(protoBody._remove_hero_inst_id))
      {
        CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchHeroNotify()， 从‘d_allNetHero’移除上场英雄错误");
        return;
      }
      //从上场英雄阵营移除
      List<NetHero> groupHeros;
      if (d_allGroupAliveHerosOnField.TryGetValue(removeHero.GroupId, out groupHeros) == false || groupHeros == null)
      {
        CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchHeroNotify()， ‘d_allGroupNetHero’中不存在上场英雄阵营");
        return;
      }
      if (!groupHeros.Remove(removeHero))
      {
        CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchHeroNotify()， 从‘d_allGroupNetHero’中移除上场英雄错误");
        return;
      }
      // This check runs after the hero has left d_allAliveHerosOnField and its group list; a
      // main-player hero is not destroyed and no new hero is created.
      if (removeHero.IsMainPlayer)
      {
        CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchHeroNotify()， 从‘removeHero.IsMainPlayer == true’");
        return;
      }

      ActorInfo actorInfo = removeHero.ActorInfo;
      removeHero.Clear();
      actorInfo.Actor.HideLifeBar();
      actorInfo.Destroy(); actorInfo = null;
    }
    else
    {
      NetHeroBaseData removeHeroBaseData = null;
      if (d_otherDeadHerosOnField.TryGetValue(protoBody._remove_hero_inst_id, out removeHeroBaseData))
      {
        switchRemoveHeroPlayerId = removeHeroBaseData.PlayerId;
      }
      else
      {
        CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchHeroNotify()， 从‘d_otherDeadHerosOnField.TryGetValue(protoBody._remove_hero_inst_id, out removeHeroBaseData) == false’");
      }

      // The record is removed whether or not it was found; Remove on a missing key does nothing.
      d_otherDeadHerosOnField.Remove(protoBody._remove_hero_inst_id);
    }

    //新上场英雄
    ushort inHeroInstId = protoBody._hero_inst_id;
    NetClient.FSStopState stopState = new NetClient.FSStopState();
    stopState._hero_inst_id = protoBody._hero_inst_id;
    stopState._x = protoBody._x;
    stopState._z = protoBody._z;
    stopState._rot = protoBody._rot;
    // Same stop-state rule as the local switch: the new instance id must not already hold a stop
    // state.
    d_stopStates.Add(inHeroInstId, stopState);
    NetClient.FSHero3 fsHero = new NetClient.FSHero3();
    fsHero._hero_inst_id = protoBody._hero_inst_id;
    fsHero._hero_id = protoBody._hero_id;
    fsHero._level = protoBody._level;
    fsHero._super_armor = protoBody._super_armor_max;
    fsHero._super_armor_max = protoBody._super_armor_max;
    fsHero._hp = protoBody._hp_max;
    fsHero._hp_max = protoBody._hp_max;
    fsHero._is_leader = true;
    fsHero._camp = protoBody._camp;

    // Created as not mine, at full hp and super armor, as leader, in the notified camp;
    // OnSwitchHeroAction then reports the group, the removed instance id and the new actor.
    NetHero newHero = CreateNetHero(
      fsHero,
      null,
      true,
      switchRemoveHeroPlayerId,
      false,
      LocalTimeMs
      );
    newHero.ActorInfo.Actor.InitLifeBar(true, newHero.PlayerName);
    OnSwitchHeroAction(newHero.GroupId, protoBody._remove_hero_inst_id, newHero.ActorInfo.Actor, null);
  }

  void OnRecv_FSGvGSwitchHeroNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSGvGSwitchHeroNotify protoBody = new NetClient.FSGvGSwitchHeroNotify();
    _protoRecv.UnPack<NetClient.FSGvGSwitchHeroNotify>(protoBody);

    NetHeroBaseData switchFromHeroBaseData = null;
    // Applies only when the from hero is a recorded dead hero of another player and is not alive
    // on the field; its record is then replaced by one for the to hero.
    if (d_otherDeadHerosOnField.TryGetValue(protoBody._from_hero_inst_id, out switchFromHeroBaseData) && d_allAliveHerosOnField.ContainsKey(protoBody._from_hero_inst_id) == false)
    {
      d_otherDeadHerosOnField.Remove(protoBody._from_hero_inst_id);

      // The new record keeps the player, group and cooldown of the old one, takes instance id,
      // hero id and level from the message, and sets hp 0, max hp 1, not leader, and stars, rank
      // and power 1.
      NetHeroBaseData switchToHero = new NetHeroBaseData(
        switchFromHeroBaseData.PlayerId,
        protoBody._to_hero_inst_id,
        protoBody._to_hero_id,
        switchFromHeroBaseData.GroupId,
        protoBody._level,
        0,
        1,
        false,
        1,
        1,
        1,
        switchFromHeroBaseData.CoolDown
        );
      d_otherDeadHerosOnField.Add(protoBody._to_hero_inst_id, switchToHero);
      // Listeners get the group, the from id, no actor and the new record.
      OnSwitchHeroAction(switchFromHeroBaseData.GroupId, protoBody._from_hero_inst_id, null, switchToHero);
    }
    else
    {
      CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchHeroNotify()， 从‘d_otherDeadHerosOnField.TryGetValue(protoBody._remove_hero_inst_id, out removeHeroBaseData) == false’");
    }
  }

  //=======================================切换领队
  public void DoSwitchLeaderHero(ushort _instId, Action<Actor, Actor> _switchOkCb)
  {
    // No request is sent while b_takeTurns is set, for an id not among my on-field ids, or for the
    // current leader.
    if (b_takeTurns || l_allMyHeroOnFieldInstIds.Contains(_instId) == false || _instId == i_myLeaderHeroInstId)
      return;

    ProtoSender.Send_FSSwitchLeader(_instId, DungeonDurationMs, _switchOkCb, OnResp_FSSwitchLeader);
  }

  void OnResp_FSSwitchLeader(NetClient.ProtoSend _protoSend, NetClient.ProtoRecv _protoRecv, ushort _instId, Action<Actor, Actor> _switchOkCb)
  {
    switch (_protoRecv.InCode)
    {
      case NetClient.InCodes.OpOk:
        {
          NetHero oldLeaderHero = null, newLeaderHero = null;

          // One pass finds both heroes: an on-field hero flagged IsLeader becomes the old leader
          // (the last one if several are flagged), and the hero matching the requested id becomes
          // the new one.
          for (int heroIdx = 0; heroIdx < l_myAliveHerosOnField.Count; heroIdx++)
          {
            if (l_myAliveHerosOnField[heroIdx].IsLeader)
              oldLeaderHero = l_myAliveHerosOnField[heroIdx];
            if (l_myAliveHerosOnField[heroIdx].InstId == _instId)
              newLeaderHero = l_myAliveHerosOnField[heroIdx];
          }

          // Flags change for whichever of the two was found, but input, camera and callback change
          // only when both were found. Example: A leads and B is requested; A is unflagged, B
          // flagged, B becomes main player and camera target, and the callback receives (B, A).
          if (oldLeaderHero != null)
            oldLeaderHero.IsLeader = false;
          if (newLeaderHero != null)
          {
            newLeaderHero.IsLeader = true;
            i_myLeaderHeroInstId = newLeaderHero.InstId;
          }

          if (oldLeaderHero != null && newLeaderHero != null)
          {
            DungeonStage stage = CurStage();
            if (stage == null)
            {
              CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchLeader()，stage == null");
              return;
            }

            Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = new TeamMateInfo(newLeaderHero.ActorInfo);
            stage.InputCtr.MainPlayer = newLeaderHero.ActorInfo.Actor;
            stage.InputCtr.SetCameraTarget(newLeaderHero.ActorInfo.Actor.transform);

            _switchOkCb(newLeaderHero.ActorInfo.Actor, oldLeaderHero.ActorInfo.Actor);
          }
          else
          {
            CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchLeader()， oldLeaderHero != null && newLeaderHero != null");
          }
        }
        break;
      case NetClient.InCodes.OpNg:
        CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchLeader()， 切换队长失败");
        break;
    }
  }

  void OnRecv_FSSwitchLeaderNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSSwitchLeaderNotify protoBody = new NetClient.FSSwitchLeaderNotify();
    _protoRecv.UnPack<NetClient.FSSwitchLeaderNotify>(protoBody);

    NetHero newLeaderHero = null;
    if (d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out newLeaderHero) == false || newLeaderHero == null)
    {
      CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchLeaderNotify()，找不到英雄");
      return;
    }

    // If the new leader is mine, it takes over input, joystick and camera and the switch event
    // fires; the previous leader's flag is not changed in this branch.
    if (l_myAliveHerosOnField.Contains(newLeaderHero))
    {
      newLeaderHero.IsLeader = true;
      i_myLeaderHeroInstId = newLeaderHero.InstId;

      if (newLeaderHero != null)
      {
        DungeonStage stage = CurStage();
        if (stage == null)
        {
          CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchLeaderNotify()，stage == null");
          return;
        }

        Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = new TeamMateInfo(newLeaderHero.ActorInfo);
        stage.InputCtr.MainPlayer = newLeaderHero.ActorInfo.Actor;
        stage._JoyStick.Enable();

        stage.InputCtr.SetCameraTarget(newLeaderHero.ActorInfo.Actor.transform);

        if (OnMyHeroOnFieldSwitchLeaderAction != null)
          OnMyHeroOnFieldSwitchLeaderAction(newLeaderHero.InstId);
      }
      else
      {
        CatDebugger.LogError("NetBattleMgr.OnResp_FSSwitchLeader()， oldLeaderHero != null && newLeaderHero != null");
      }
    }
    else
    {
      //找到队友
      List<NetHero> teamHeros;
      if (d_allGroupAliveHerosOnField.TryGetValue(newLeaderHero.GroupId, out teamHeros) == false || teamHeros == null)
      {
        CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchLeaderNotify()，找不到新队长所在的阵营");
        return;
      }

      // For another player's team, the first other hero of the same player still flagged as leader
      // is unflagged. Because the new leader is flagged afterwards, it ends flagged even if the
      // loop unflagged it.
      for (int heroIdx = 0; heroIdx < teamHeros.Count; heroIdx++)
      {
        NetHero eachHero = teamHeros[heroIdx];

        if (l_myAliveHerosOnField.Contains(eachHero))
        {
          CatDebugger.LogError("NetBattleMgr.OnRecv_FSSwitchLeaderNotify()，l_myAliveHerosOnField.Contains(netHero) == true");
          continue;
        }
        if (newLeaderHero.PlayerId != eachHero.PlayerId)
          continue;
        if (!eachHero.IsLeader)
          continue;

        eachHero.IsLeader = false;
        break;
      }

      newLeaderHero.IsLeader = true;
    }
  }

  //=======================================Buff,Dot
  void OnRecv_FSAddBuffsNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSAddBuffsNotify protoBody = new NetClient.FSAddBuffsNotify();
    _protoRecv.UnPack<NetClient.FSAddBuffsNotify>(protoBody);
    NetHero netHero = null;
    // The instance id is cast to ushort for the lookup; an unknown hero is logged and no buffs are
    // added.
    if (!d_allAliveHerosOnField.TryGetValue((ushort)protoBody._hero_inst_id, out netHero))
    {
      CatDebugger.LogError("NetBattleMgr.OnRecv_FSAddBuffsNotify()，找不到buff施加对象");
      return;
    }
    netHero.AddBuff(protoBody._buffs);
  }

  void OnRecv_FSDotHurtNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSDotHurtNotify protoBody = new NetClient.FSDotHurtNotify();
    _protoRecv.UnPack<NetClient.FSDotHurtNotify>(protoBody);
    NetHero netHero = null;
    if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
    {
      CatDebugger.LogError("NetBattleMgr.OnRecv_FSDotHurtNotify()，找不到dot施加对象");
      return;
    }

    // A positive _hurt goes to DotHeal, zero or negative to DotHurt; world-boss damage is reported
    // only on the second path, with the value as received.
    if (protoBody._hurt > 0)
    {
      netHero.DotHeal(protoBody._hurt, protoBody._dead);
    }
    else
    {
      if (DungeonMgr.Instance.EDungeonType == EDungeonType.WorldBoss && i_worldBossBossInstId == protoBody._hero_inst_id)
      {
        OnDemageBoss(protoBody._hurt);
      }
      netHero.DotHurt(protoBody._hurt, protoBody._dead);
    }
  }

  void OnRecv_FSBossEnterFinalStageNotify(NetClient.ProtoRecv _protoRecv)
  {
    // No body is read; every alive hero whose actor type is Boss triggers one BossEnterFinalStage
    // message with its localized name, so two bosses send two messages.
    foreach (KeyValuePair<ushort, NetHero> kvp in d_allAliveHerosOnField)
    {
      NetHero Hero = null;
      Hero = kvp.Value;
      if (Hero != null)
      {
        if (Hero.ActorInfo.ActorType == EActorType.Boss)
        {
          MsgSender.SendMsg(SendType.BossEnterFinalStage, GameMessage.GetLang(Hero.ActorInfo.Refdata.Name));
        }
      }
    }
  }

  //新增掉落物道具
  void OnRecv_FSDropGroundItemNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSDropGroundItemNotify protoBody = new NetClient.FSDropGroundItemNotify();
    _protoRecv.UnPack<NetClient.FSDropGroundItemNotify>(protoBody);

    // An instance id already present is logged and ignored, keeping the first item.
    if (d_allDropGroundItems.ContainsKey(protoBody._item_inst_id))
    {
      CatDebugger.LogError("NetBattleMgr.OnRecv_FSDropGroundItemNotify()，重复添加掉落物");
      return;
    }

    NetSceneBuffItem dropItem = NetSceneBuffItem.Create(protoBody._item_inst_id, protoBody._item_id, protoBody._x, protoBody._z);
    d_allDropGroundItems.Add(protoBody._item_inst_id, dropItem);
  }

  //英雄吃掉地面的掉落物
  void OnRecv_FSEatGroundItemsNotify(NetClient.ProtoRecv _protoRecv)
  {
    NetClient.FSEatGroundItemsNotify protoBody = new NetClient.FSEatGroundItemsNotify();
    _protoRecv.UnPack<NetClient.FSEatGroundItemsNotify>(protoBody);

    NetHero hero = null;
    if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out hero))
    {
      CatDebugger.LogError("NetBattleMgr.OnRecv_FSEatGroundItemsNotify()，找不到指定英雄");
      return;
    }

    // retBuffIds is one list reused for every result: cleared, filled with that result's buff ids,
    // then passed to OnEatDropGroundItem along with the hp gain, so each call sees only its own
    // result's ids while it runs.
    List<int> retBuffIds = new List<int>();
    for (int eatResIdx = 0; eatResIdx < protoBody._eat_results.Count; eatResIdx++)
    {
      NetClient.FSEatGroundItemResult eatRes = protoBody._eat_results[eatResIdx];
      retBuffIds.Clear();
      for (int buffIdx = 0; buffIdx < eatRes._add_buffs.Count; buffIdx++)
      {
        retBuffIds.Add(eatRes._add_buffs[buffIdx]._id);
      }
      hero.OnEatDropGroundItem(eatRes._add_hp, retBuffIds);
    }
  }
};
