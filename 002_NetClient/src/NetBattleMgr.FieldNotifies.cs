/*
 * Applies battle-field notifications from the server to the partial NetBattleMgr singleton. Each
 * handler unpacks a ProtoRecv into a new message object and finds the heroes, ground items, scene
 * buff items or mines it names in the manager's shared dictionaries and lists. It then updates
 * them or raises the matching event. The guild-war handlers keep the player roster
 * (d_allNetGvGPlayerInfos) and the dictionary of other players' dead heroes in step, and the kill
 * handler later searches both to turn instance ids into names. The finish handlers store the
 * result and move the dungeon stage to Finish, while public helpers answer group questions and
 * transform a hero on the field.
 */
using NetClient;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class NetBattleMgr : Singleton<NetBattleMgr>
{
    // 收到掉落物移除的通知。
    private void OnRecv_FSRemoveGroundItemsNotify(ProtoRecv _protoRecv)
    {
        // Every handler builds a fresh message body before unpacking, so no field from an earlier
        // notification can carry over into this one.
        FSRemoveGroundItemsNotify protoBody = new FSRemoveGroundItemsNotify();
        _protoRecv.UnPack(protoBody);

        // Ids not found in d_allDropGroundItems are skipped, so repeated or already-removed ids do
        // nothing. Each found item leaves the dictionary before Destroy, so the dictionary never
        // holds a destroyed item.
        for (int i = 0; i < protoBody._item_inst_ids.Count; i++)
        {
            NetSceneBuffItem netSceneBuffItem = null;
            ushort removedId = protoBody._item_inst_ids[i];
            if (!d_allDropGroundItems.TryGetValue(removedId, out netSceneBuffItem))
            {
                continue;
            }
            d_allDropGroundItems.Remove(removedId);

            netSceneBuffItem.Destroy();
        }
    }

    // 收到盾牌被移除的通知。
    private void OnRecv_FSRemoveShieldNotify(ProtoRecv _protoRecv)
    {
        FSRemoveShieldNotify protoBody = new FSRemoveShieldNotify();
        _protoRecv.UnPack(protoBody);

        NetHero netHero = null;
        // Only heroes alive on the field are searched; a notification for an unknown or dead hero
        // is logged as an error and dropped without side effects.
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSRemoveShieldNotify()，找不到指定英雄");
            return;
        }
        netHero.DoRemoveShield(
            protoBody._shield_id
            );
    }

    // 收到盾牌爆炸的通知。
    private void OnRecv_FSShieldBeginExplosionNotify(ProtoRecv _protoRecv)
    {
        FSShieldBeginExplosionNotify protoBody = new FSShieldBeginExplosionNotify();
        _protoRecv.UnPack(protoBody);

        NetHero netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSShieldBeginExplosionNotify()，找不到指定英雄");
            return;
        }
        // The start of an explosion carries both the shield id and a separate explosion instance
        // id; hit results for it arrive later in FSShieldExplosionNotify.
        netHero.DoShieldExplosion(
            protoBody._shield_id, protoBody._shield_explosion_inst_id
            );
    }

    // 收到盾牌爆炸结算的通知。
    private void OnRecv_FSShieldExplosionNotify(ProtoRecv _protoRecv)
    {
        FSShieldExplosionNotify protoBody = new FSShieldExplosionNotify();
        _protoRecv.UnPack(protoBody);

        // The caster is looked up through GetNetHero. If it is not found, only the rage update is
        // skipped; hit results are still applied and DealShieldExplosionHitRes receives a null
        // caster.
        NetHero castHero = Singleton<NetBattleMgr>.Instance.GetNetHero(protoBody._hero_inst_id);
        if (castHero != null)
        {
            // Rage is overwritten with the server's absolute value, not increased by a delta.
            castHero.ActorInfo.Rage.Value = protoBody._anger;
        }

        for (int i = 0; i < protoBody._hit_results.Count; i++)
        {
            FSHitResult hitRes = protoBody._hit_results[i];

            NetHero targetHero = Singleton<NetBattleMgr>.Instance.GetNetHero(hitRes._target_hero_inst_id);
            if (targetHero == null)
            {
                continue;
            }
            // Targets that are unknown or already dead are skipped, so one bad entry does not stop
            // the remaining hit results in the list from being applied.
            if (targetHero.IsDead)
            {
                continue;
            }

            targetHero.DealShieldExplosionHitRes(castHero, hitRes);
        }
    }

    // 掉落地下城中的特殊作用Buff。
    private void OnRecv_FSAddCombatEffectNotify(ProtoRecv _protoRecv)
    {
        FSAddCombatEffectNotify protoBody = new FSAddCombatEffectNotify();
        _protoRecv.UnPack(protoBody);

        NetHero netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSAddCombatEffectNotify()，找不到指定英雄");
            return;
        }
        // The effect id and its value are passed through unchanged; the hero decides how the
        // effect is applied.
        netHero.DoAddCombatEffect(protoBody._effect_id, protoBody._effect_val);
    }

    // 收到英雄获得新盾牌的通知。
    private void OnRecv_FSAddShieldNotify(ProtoRecv _protoRecv)
    {
        FSAddShieldNotify protoBody = new FSAddShieldNotify();
        _protoRecv.UnPack(protoBody);

        NetHero netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSAddShieldNotify()，找不到指定英雄");
            return;
        }
        netHero.DoAddShield(protoBody._shield_id);
    }

    // 收到英雄重置技能的通知。
    private void OnRecv_FSResetSkillNotify(ProtoRecv _protoRecv)
    {
        FSResetSkillNotify protoBody = new FSResetSkillNotify();
        _protoRecv.UnPack(protoBody);

        NetHero netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSResetSkillNotify()，找不到指定英雄");
            return;
        }
        netHero.DoResetSkill(protoBody._skill_id);
    }

    // 收到自己吃了道具，正在等待客户端逻辑。
    private void OnRecv_FSUseItemNotify(ProtoRecv _protoRecv)
    {
        FSUseItemNotify protoBody = new FSUseItemNotify();
        _protoRecv.UnPack(protoBody);

        NetHero netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSUseItemNotify()，找不到指定英雄");
            return;
        }
        // Dots from the used item are added before its buffs, and both lists come from the same
        // notification.
        netHero.AddDot(protoBody._dots);
        netHero.AddBuff(protoBody._buffs);
    }

    // 收到shop buff移除Notify
    private void OnRecv_FSRemoveItemNotify(ProtoRecv _protoRecv)
    {
        FSRemoveItemNotify protoBody = new FSRemoveItemNotify();
        _protoRecv.UnPack(protoBody);
        NetSceneBuffItem buffItem = null;
        // Only ids present in d_allSceneBuffItems are handled. The GB5v5BuffRemove message is sent
        // before Destroy, so listeners receive the item while it is still intact.
        if (d_allSceneBuffItems.TryGetValue(protoBody._id, out buffItem))
        {
            d_allSceneBuffItems.Remove(protoBody._id);
            MsgSender.SendMsg(SendType.GB5v5BuffRemove, buffItem);
            buffItem.Destroy();
        }    
    }

    // 收到地下城中英雄获得Dot的通知。
    private void OnRecv_FSAddDotsNotify(ProtoRecv _protoRecv)
    {
        FSAddDotsNotify protoBody = new FSAddDotsNotify();
        _protoRecv.UnPack(protoBody);

        NetHero netHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSAddDotsNotify()，找不到指定英雄");
            return;
        }
        netHero.AddDot(protoBody._dots);
    }

    // 收到公会战积分信息的通知。
    private void OnRecv_FSGvGUpdateInfoNotify(ProtoRecv _protoRecv)
    {
        FSGvGUpdateInfoNotify protoBody = new FSGvGUpdateInfoNotify();
        _protoRecv.UnPack(protoBody);

        // Logs every field of the update together with the local group id; this log does not
        // change any state.
        Debug.Log(
            string.Format(
                "<color=yellow> Rscore {0}, Bscore {1}, ScoreM {2}, OwnerCamp {3} SwitchingCamp {4} SwitchingStep {5} SwitchingStepMax {6} Overtime {7} OvertimeMax {8} -- MyGroup {9}</color>",
                protoBody._red_score,
                protoBody._blue_score,
                protoBody._score_max,
                protoBody._owner_camp,
                protoBody._switching_camp,
                protoBody._switching_step,
                protoBody._switching_step_max,
                protoBody._overtime,
                protoBody._overtime_max
                , i_myGroupId)
            );

        // The first update after the flag is cleared is only stored in f_gvgScoreInitInfo and
        // raises no events. Every later update raises the score, owner, switching and overtime
        // events. The flag is set at the end on both paths.
        if (b_gvgUpdateInfoNotify == false)
        {
            f_gvgScoreInitInfo = protoBody;
        }
        else
        {

            int myGroupScore = 0;
            int opponentScore = 0;

            // Group 1 reads the red score as its own, and any other group id reads blue. Example:
            // i_myGroupId 2, red 30 and blue 45 give OnUpdateScore(45, 30, _score_max).
            if (i_myGroupId == 1)
            {
                myGroupScore = protoBody._red_score;
                opponentScore = protoBody._blue_score;
            }
            else
            {
                myGroupScore = protoBody._blue_score;
                opponentScore = protoBody._red_score;
            }



            if (OnUpdateScore != null)
            {
                OnUpdateScore(
                    myGroupScore,
                    opponentScore,
                    protoBody._score_max
                    );
            }

            if (OnUpdateOwner != null)
            {
                OnUpdateOwner(protoBody._owner_camp);
            }

            if (OnSwitchingCamp != null)
            {
                OnSwitchingCamp(
                    protoBody._switching_camp,
                    protoBody._switching_step,
                    protoBody._switching_step_max
                    );
            }

            if (OnOvertime != null)
            {
                OnOvertime(
                    protoBody._overtime,
                    protoBody._overtime_max
                    );
            }
        }
        b_gvgUpdateInfoNotify = true;
    }

    // 收到公会战击杀的通知。
    private void OnRecv_FSGvGKillNotify(ProtoRecv _protoRecv)
    {
        FSGvGKillNotify protoBody = new FSGvGKillNotify();
        _protoRecv.UnPack(protoBody);

        // -1 means not found yet. The killer is searched in order: alive heroes on the field, my
        // dead heroes on the field, my alive heroes off the field, then other players' dead
        // heroes. The first match wins and later places are not checked.
        int invaderId = -1;
        int invaderHeroId = -1;
        NetHero netHero = null;
        NetHeroBaseData netHeroBaseData = null;

        if (d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero))
        {
            invaderId = netHero.PlayerId;
            invaderHeroId = netHero.ActorInfo.Refdata.Id;
        }
        else
        {
            for (int i = 0; i < l_myDeadHerosOnField.Count; i++)
            {
                if (l_myDeadHerosOnField[i].HeroInstId == protoBody._hero_inst_id)
                {
                    invaderId = l_myDeadHerosOnField[i].PlayerId;
                    invaderHeroId = l_myDeadHerosOnField[i].HeroId;
                    break;
                }
            }
            if (invaderId == -1)
            {
                for (int i = 0; i < l_myAliveHerosOffField.Count; i++)
                {
                    if (l_myAliveHerosOffField[i].HeroInstId == protoBody._hero_inst_id)
                    {
                        invaderId = l_myAliveHerosOffField[i].PlayerId;
                        invaderHeroId = l_myAliveHerosOffField[i].HeroId;
                        break;
                    }
                }
            }
            if (invaderId == -1)
            {
                
                if (d_otherDeadHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHeroBaseData))
                {
                    invaderId = netHeroBaseData.PlayerId;
                    invaderHeroId = netHeroBaseData.HeroId;
                }
            }
        }
        // With no match in any of the four places the kill message is dropped.
        if (invaderId == -1)
        {
            return;
        }

        // isOpp is true when the killer's roster group differs from the local group. Without a
        // roster entry the name stays null and the handler returns before looking up the target.
        bool isOpp = false;
        string invaderName = null;
        NetGvGPlayerInfo invaderInfo = null;
        if (d_allNetGvGPlayerInfos.TryGetValue(invaderId, out invaderInfo))
        {
            invaderName = invaderInfo.Name;
            isOpp = invaderInfo.Group != i_myGroupId;
        }

        if (invaderName == null)
        {
            return;
        }

        // The target is searched in the same four places and in the same order, but only its
        // player id is needed because the event carries just the target's name.
        int targetId = -1;
        NetHero targetHero = null;
        if (d_allAliveHerosOnField.TryGetValue(protoBody._target_hero_inst_id, out targetHero))
        {
            targetId = targetHero.PlayerId;
        }
        else
        {
            for (int i = 0; i < l_myDeadHerosOnField.Count; i++)
            {
                if (l_myDeadHerosOnField[i].HeroInstId == protoBody._target_hero_inst_id)
                {
                    targetId = l_myDeadHerosOnField[i].PlayerId;
                    break;
                }
            }
            if (targetId == -1)
            {
                for (int i = 0; i < l_myAliveHerosOffField.Count; i++)
                {
                    if (l_myAliveHerosOffField[i].HeroInstId == protoBody._target_hero_inst_id)
                    {
                        targetId = l_myAliveHerosOffField[i].PlayerId;
                        break;
                    }
                }
            }
            if (targetId == -1)
            {

                if (d_otherDeadHerosOnField.TryGetValue(protoBody._target_hero_inst_id, out netHeroBaseData))
                {
                    targetId = netHeroBaseData.PlayerId;
                }
            }
        }



        if (targetId == -1)
        {
            return;
        }

        string targetName = null;
        NetGvGPlayerInfo targetInfo = null;
        if (d_allNetGvGPlayerInfos.TryGetValue(targetId, out targetInfo))
        {
            targetName = targetInfo.Name;
        }

        if (targetName == null)
        {
            return;
        }

        // The event receives the opponent flag, the killer's hero id and name, the target's name
        // and the server's count of consecutive kills.
        if(OnKillMsg != null)
        {
            OnKillMsg(
               isOpp, 
                invaderHeroId,
                invaderName,
                targetName,
                protoBody._num_continue_kills
                );
        }
    }

    // 公会战
    private void OnRecv_FSGvGUpdateAllPlayerNotify(ProtoRecv _protoRecv)
    {
        FSGvGUpdateAllPlayerNotify protoBody = new FSGvGUpdateAllPlayerNotify();
        _protoRecv.UnPack(protoBody);

        // The flag is set before the list is processed and stays set even when the list is empty.
        b_gvgUpdateAllPlayerNotify = true;

        for (int i = 0; i < protoBody._player_infos.Count; i++)
        {
            FSGvGPlayerInfo pi = protoBody._player_infos[i];
            // Roster entries already stored for a player id are kept as they are, so a repeated
            // full list does not replace the name, camp or level stored first.
            if (!d_allNetGvGPlayerInfos.ContainsKey(pi._player_id))
            {
                d_allNetGvGPlayerInfos.Add(pi._player_id, new NetGvGPlayerInfo(pi._player_id, pi._name, pi._hero_inst_id, pi._camp,pi._relive_seconds_left, pi._level));
            }

            // The local player (b_fsPlayerId) is skipped. Only players with a nonzero relive
            // countdown are treated as dead and get base data, because they have no live hero on
            // the field.
            if (pi._player_id != b_fsPlayerId && pi._relive_seconds_left != 0)
            {
                if (!d_allAliveHerosOnField.ContainsKey(pi._hero_inst_id))
                {
                    // 英雄死亡状态下，初始化英雄HP,SuperArmor的方式，最大值为指定值，当前值为0
                    NetHeroBaseData nhbd = new NetHeroBaseData(pi._player_id, pi._hero_inst_id, pi._hero_id, pi._camp, 1, 0, 0, false, 1, 1, 1, 0);
                    // An entry already stored for this instance id is kept, so a repeated full
                    // player list for the same dead hero is accepted.
                    if (!d_otherDeadHerosOnField.ContainsKey(nhbd.HeroInstId))
                    {
                        d_otherDeadHerosOnField.Add(nhbd.HeroInstId, nhbd);
                    }
                }
                else
                {
                    // 不会走进这儿 
                    CatDebugger.LogError("NetBattleMgr.OnRecv_FSGvGUpdateAllPlayerNotify()， ‘pi._dead == true’并且‘!d_allAliveHerosOnField.ContainsKey(pi._hero_inst_id) == true’");
                }
            }
        }
    }

    // 公会战新加入一个队员
    private void OnRecv_FSGvGAddNewPlayerNotify(ProtoRecv _protoRecv)
    {
        FSGvGAddNewPlayerNotify protoBody = new FSGvGAddNewPlayerNotify();
        _protoRecv.UnPack(protoBody);

        if (!d_allNetGvGPlayerInfos.ContainsKey(protoBody._player_id))
        {
            d_allNetGvGPlayerInfos.Add(protoBody._player_id, new NetGvGPlayerInfo(
                protoBody._player_id,
                protoBody._name,
                protoBody._hero_inst_id,
                protoBody._camp,
                protoBody._relive_seconds_left,
                protoBody._level)
                );
        }

        // A nonzero relive countdown takes the dead path; zero means the player's hero must
        // already be on the field as a live NetHero.
        if (protoBody._relive_seconds_left != 0)
        {
            if (!d_allAliveHerosOnField.ContainsKey(protoBody._hero_inst_id))
            {
                NetHeroBaseData nhbd;
                // Existing base data for the instance is reused, so the object given to
                // OnPlayerOnLineAction is the same one stored in d_otherDeadHerosOnField.
                if (!d_otherDeadHerosOnField.TryGetValue(protoBody._hero_inst_id, out nhbd))
                {
                    nhbd = new NetHeroBaseData(protoBody._player_id, protoBody._hero_inst_id, protoBody._hero_id, protoBody._camp, 1, 0, 0, false, 1, 1, 1, 0);
                    d_otherDeadHerosOnField.Add(nhbd.HeroInstId, nhbd);
                }
                

                if (OnPlayerOnLineAction != null)
                {
                    // On the dead path the actor argument is null and the base data is passed. The
                    // alive path below passes the actor and null base data instead.
                    OnPlayerOnLineAction(
                        protoBody._camp,
                        protoBody._player_id,
                        null,
                        nhbd,
                        protoBody._name,
                        0
                        );
                }
            }
            else
            {
                // 不会走进这儿
                CatDebugger.LogError("NetBattleMgr.OnRecv_FSGvGAddNewPlayerNotify()， ‘protoBody._dead == true’并且‘!d_allAliveHerosOnField.ContainsKey(protoBody._hero_inst_id) == true’");
            }
        }
        else
        {
            NetHero nh = null;
            if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out nh))
            {
                CatDebugger.LogError("NetBattleMgr.OnRecv_FSGvGAddNewPlayerNotify()， ‘protoBody._dead == false’并且‘d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out netHero) == false’");
                return;
            }
            // Binding the player id to the hero lets later lookups by PlayerId find it, such as
            // the kill-name search and player removal.
            nh.BindPlayer(protoBody._player_id);

            if (OnPlayerOnLineAction != null)
            {
                OnPlayerOnLineAction(protoBody._camp, protoBody._player_id, nh.ActorInfo.Actor, null, protoBody._name, 0);
            }
        }
    }

    //删除playerId
    private void OnRecv_FSGvGRemovePlayerNotify(ProtoRecv _protoRecv)
    {
        FSGvGRemovePlayerNotify protoBody = new FSGvGRemovePlayerNotify();
        _protoRecv.UnPack(protoBody);


        NetGvGPlayerInfo pi = null;
        // Unknown player ids are logged and ignored. The group passed to OnPlayerOffLineAction is
        // read from the roster entry taken here, after that entry has been removed from the
        // dictionary.
        if (!d_allNetGvGPlayerInfos.TryGetValue(protoBody._player_id, out pi))
        {
            CatDebugger.LogError("NetBattleMgr.OnRecv_FSGvGRemovePlayerNotify()， ‘d_allNetGvGPlayerInfos.TryGetValue(protoBody._player_id, out pi) == false’");
            return;
        }
        d_allNetGvGPlayerInfos.Remove(protoBody._player_id);

        ///////////////删除角色/////////////
        OnPlayerOffLineAction((int)pi.Group, (int)protoBody._player_id);
        NetHero deadNhbd = null;
        // The last hero with a matching PlayerId is kept. Removal happens after the loop because
        // changing a Dictionary while enumerating its Values throws InvalidOperationException.
        foreach (var hero in d_allAliveHerosOnField.Values)
        {
            if (hero.PlayerId == protoBody._player_id)
            {
                deadNhbd = hero;
            }
        }

        if (deadNhbd != null)
        {
            // The hero is removed from the dictionary first. It is then cleared, its life bar is
            // hidden and its actor info is destroyed.
            d_allAliveHerosOnField.Remove(deadNhbd.InstId);
            deadNhbd.Clear();
            // 因为已经脱离战场，这里stage无法获取所以直接销毁
            ActorInfo info = deadNhbd.ActorInfo;
            info.Actor.HideLifeBar();
            info.Destroy();
        }
        NetHeroBaseData nhbd = null;
        // The same find-then-remove pattern drops the player's dead-hero base data, so a later
        // kill message can no longer resolve it.
        foreach (var hero in d_otherDeadHerosOnField.Values)
        {
            if (hero.PlayerId == protoBody._player_id)
            {
                nhbd = hero;
            }
        }
        if (nhbd != null)
        {
            d_otherDeadHerosOnField.Remove(nhbd.HeroInstId);
        }
    }

    // 收到一次性计时道具刷新通知，视为上一个道具已经失效（可能/不可能），并创建一个新道具。
    private void OnRecv_FSRefreshItemNotify(ProtoRecv _protoRecv)
    {
        FSRefreshItemNotify protoBody = new FSRefreshItemNotify();
        _protoRecv.UnPack(protoBody);

        NetSceneBuffItem buffItem = null;
        // Any item already stored under the same id is removed and destroyed first, so the Add
        // below cannot fail on a duplicate key.
        if (d_allSceneBuffItems.TryGetValue(protoBody._id, out buffItem))
        {
            d_allSceneBuffItems.Remove(protoBody._id);
            buffItem.Destroy();
        }
        NetSceneBuffItem newBuffItem = NetSceneBuffItem.Create(protoBody._id, protoBody._item_id, protoBody._x, protoBody._z);

        // The create message is sent for the new item before it is added to d_allSceneBuffItems.
        MsgSender.SendMsg(SendType.GB5v5BuffCreate, newBuffItem);
        d_allSceneBuffItems.Add(protoBody._id, newBuffItem);


    }

    // 收到公会战换线的通知。
    private void OnRecv_FSGvGSwitchNavNotify(ProtoRecv _protoRecv)
    {
        FSGvGSwitchNavNotify protoBody = new FSGvGSwitchNavNotify();
        _protoRecv.UnPack(protoBody);

        // The current stage supplies the path finder that every alive hero is switched to below.
        MultiDungeonStage mutiStage = CurStage();
        // 获取寻路列表
        PF.PathFinder pathFinder = mutiStage.GuildWar5V5ChgGuideData();

        if (GvG5v5GroupAirWorld01 != null)
        {
            // The effect is stopped on each of the two group objects only when that object exists.
            Singleton<SFXPlay>.Instance.Stop(GvG5v5GroupAirWorld01, "E_Scene_Sociaty_5V5_White_02");
        }
        if (GvG5v5GroupAirWorld02 != null)
        {
            Singleton<SFXPlay>.Instance.Stop(GvG5v5GroupAirWorld02, "E_Scene_Sociaty_5V5_White_02");
        }

        
        // Each alive hero is drag-back synced at its own current x, z and yaw, and its pathfinding
        // AI is then given the new path finder.
        foreach (var val in d_allAliveHerosOnField.Values)
        {
            Vector3 postion = val.ActorInfo.Actor.Position;
            val.OnDragBackNotify(postion.x, postion.z, val.ActorInfo.Actor.transform.rotation.eulerAngles.y);
            val.ActorInfo.Actor.PathFindingAI.SetPathFinder(pathFinder);
        }

        // b_guildWarBegin is set and OnBeginFight is raised only after every hero has been
        // switched.
        b_guildWarBegin = true;
        if(OnBeginFight != null)
        {
            OnBeginFight();
        }
    }

    /// <summary>
    /// Places a mine for a caster alive on the field; a missing caster is logged with Log, not
    /// LogError, and nothing is created. The mine gets a fixed skill id, and its visibility flag is
    /// true when _visible_camp equals the local group. A null result from Create is not added to
    /// l_netMines.
    /// </summary>
    private void OnRecv_FSAddMineNotify(ProtoRecv _protoRecv)
    {
        FSAddMineNotify protoBody = new FSAddMineNotify();
        _protoRecv.UnPack(protoBody);
        //找释放者
        NetHero casterHero = null;
        if (!d_allAliveHerosOnField.TryGetValue(protoBody._hero_inst_id, out casterHero))
        {
            CatDebugger.Log("NetBattleMgr.OnRecv_FSAddMineNotify()，找不到释放者");
            return;
        }
        int skillId = 13811;
        NetMines tmpMine = NetMines.Create(casterHero, skillId, protoBody._skill_inst_id, protoBody._idx, protoBody._mine_id, protoBody._x, protoBody._z, protoBody._visible_camp == i_myGroupId);
         
    
        if (tmpMine != null)
        {
            l_netMines.Add(tmpMine);
        }
    }

    /// <summary>
    /// Mines are matched by skill instance id and index together. Each match deals its hit results
    /// through DealHitRess with the mine's skill id and hit index, then blasts and is destroyed.
    /// </summary>
    private void OnRecv_FSMineBlastNotify(ProtoRecv _protoRecv)
    {
        FSMineBlastNotify protoBody = new FSMineBlastNotify();
        _protoRecv.UnPack(protoBody);

        for (int i = 0; i < l_netMines.Count; i++)
        {
            NetMines netMine = l_netMines[i];
            if (netMine.SkillInstId == protoBody._skill_inst_id && netMine.Idx == protoBody._idx)
            {
                DealHitRess(
                    (uint)netMine.SkillId,
                    protoBody._caster_hero_inst_id,
                    (byte)netMine.HitIdx,
                    protoBody._hit_results
                    );

                netMine.Blast();
                netMine.Destroy();
                // Matches are collected in tmpNetMines and removed after the loop, because
                // removing inside the index loop would shift the list and skip the next mine.
                tmpNetMines.Add(netMine);
            }
        }

        for (int i = 0; i < tmpNetMines.Count; i++)
        {
            l_netMines.Remove(tmpNetMines[i]);
        }
        // Clearing the shared buffer leaves it empty for the next blast notification.
        tmpNetMines.Clear();
    }

    private void OnRecv_FSRemoveMinesNotify(ProtoRecv _protoRecv)
    {
        FSRemoveMinesNotify protoBody = new FSRemoveMinesNotify();
        _protoRecv.UnPack(protoBody);

        // Every pair of skill instance id and index in the message is checked against all stored
        // mines, and each match is destroyed.
        for (int i = 0; i < protoBody._mines.Count; i++)
        {
            FSMine mine = protoBody._mines[i];
            for (int j = 0; j < l_netMines.Count; j++)
            {
                NetMines netMine = l_netMines[j];
                if (netMine.SkillInstId == mine._skill_inst_id && netMine.Idx == mine._idx)
                {
                    netMine.Destroy();
                }
            }
        }
    }

    private void OnRecv_FSWorldBossGameInfoNotify(ProtoRecv _protoRecv)
    {
        FSWorldBossGameInfoNotify protoBody = new FSWorldBossGameInfoNotify();
        _protoRecv.UnPack(protoBody);

        // Both values are stored in full as the server's totals; _curr_hurt is cast to long before
        // the damage event receives it.
        i_worldBossInspireTimes = protoBody._inspire_times;
        i_worldBossTotalDemage = (long)protoBody._curr_hurt;

        if (OnDemageBoss != null)
        {
            OnDemageBoss(i_worldBossTotalDemage);
        }
    }

    private void OnRecv_FSWorldBossFinishFightNotify(ProtoRecv _protoRecv)
    {
        // The result is stored before the stage check, so it is kept even when the stage is not
        // changed. The stage moves to Finish only when it has reached at least Stage_Finish and
        // IsStage_Finish is false.
        f_worldBossRes = new FSWorldBossFinishFightNotify();
        _protoRecv.UnPack(f_worldBossRes);

        if (e_dungeonStage < EDungeonStage.Stage_Finish || IsStage_Finish)
        {
            return;
        }

        // 设置地下城的阶段
        e_dungeonStage = EDungeonStage.Finish;
    }

    private void OnRecv_FSFreePvPFinishFightNotify(ProtoRecv _protoRecv)
    {
        // Same store-then-check rule as the world boss finish. When the check passes, every field
        // object is torn down before the stage moves to Finish.
        f_freePvPRes = new FSFreePvPFinishFightNotify();
        _protoRecv.UnPack(f_freePvPRes);

        if (e_dungeonStage < EDungeonStage.Stage_Finish || IsStage_Finish)
        {
            return;
        }

        // 先清除相机跟随的目标
        OrbitFollowCameraCtrl.Instance.traceTarget = null;

        // Each hero's life bar is hidden, its actor info is destroyed and its guide arrow is
        // recycled. The dictionary is cleared only after the loop, because it cannot be changed
        // while it is being enumerated.
        foreach (var val in d_allAliveHerosOnField.Values)
        {
            val.ActorInfo.Actor.HideLifeBar();
            val.ActorInfo.Destroy();

            GuideArrowMgr.Recycle(val.ActorInfo.Actor.GuideArrow);
        }
        d_allAliveHerosOnField.Clear();

        foreach (var val in d_allDropGroundItems.Values)
        {
            val.Destroy();
        }
        d_allDropGroundItems.Clear();

        // Scene buff items send GB5v5BuffRemove before Destroy, the same order as the single-item
        // removal handler.
        foreach (var val in d_allSceneBuffItems.Values)
        {
            MsgSender.SendMsg(SendType.GB5v5BuffRemove, val);
            val.Destroy();
        }
        d_allSceneBuffItems.Clear();

        for (int i = 0; i < l_netMines.Count; i++)
        {
            l_netMines[i].Destroy();
        }
        l_netMines.Clear();
        // 设置地下城的阶段
        e_dungeonStage = EDungeonStage.Finish;
    }

    private void OnRecv_FSFreePvPAddPlayerNotify(ProtoRecv _protoRecv)
    {
        FSFreePvPAddPlayerNotify protoBody = new FSFreePvPAddPlayerNotify();
        _protoRecv.UnPack(protoBody);


        //  引用传递导致所引用的结构体内部数据被更改

        FSFreePvPPlayerInfo playerInfo = new FSFreePvPPlayerInfo();
        // The player info is built as a new object from the message fields, and its relive
        // countdown is set to 0.
        playerInfo._sg_id = protoBody._sg_id;
        playerInfo._player_id = protoBody._player_id;
        playerInfo._name = protoBody._name;
        playerInfo._num_kills = protoBody._num_kills;
        playerInfo._score = protoBody._score;
        playerInfo._relive_seconds_left = 0;

        // The one player name is wrapped in a list because OnAddHerosNotify takes a list of names.
        List<string> names = new List<string>();
        names.Add(playerInfo._name);


        OnAddHerosNotify(protoBody._heroes, names, protoBody._stop_states);

        NetHero localHero = null;
        // The first hero in the message is looked up only after OnAddHerosNotify has run. If the
        // message has no heroes, or the hero is not on the field, OnAddPlayer gets a null actor.
        if (protoBody._heroes.Count>0)
        {
            d_allAliveHerosOnField.TryGetValue(protoBody._heroes[0]._hero_inst_id, out localHero);
        }
        if (OnAddPlayer != null)
        {
            OnAddPlayer(playerInfo, localHero != null ? localHero.ActorInfo.Actor : null);
        }
    }

    private void OnRecv_FSFreePvPGameInfoNotify(ProtoRecv _protoRecv)
    {
        // The snapshot replaces any earlier one; nothing else is updated or raised here.
        f_FreePvPGameInfo = new FSFreePvPGameInfoNotify();
        _protoRecv.UnPack(f_FreePvPGameInfo);
    }

    private void OnRecv_FSFreePvPAddHeroesNotify(ProtoRecv _protoRecv)
    {
        FSFreePvPAddHeroesNotify protoBody = new FSFreePvPAddHeroesNotify();
        _protoRecv.UnPack(protoBody);

        // Heroes, names and stop states are passed unchanged to the same routine the add-player
        // handler uses.
        OnAddHerosNotify(protoBody._heroes, protoBody._hero_names, protoBody._stop_states);
    }

    private void OnRecv_FSFreePvPRemovePlayerNotify(ProtoRecv _protoRecv)
    {
        FSFreePvPRemovePlayerNotify protoBody = new FSFreePvPRemovePlayerNotify();
        _protoRecv.UnPack(protoBody);

        if(OnRemovePlayer != null)
            OnRemovePlayer(protoBody._player_id);
    }

    public bool IsMyGroupHero(ushort _instId)
    {
        NetHero outNetHero = null;

        // Returns false when the dictionary is null, the id is absent, the stored hero is null or
        // its group differs from i_myGroupId.
        return
            d_allAliveHerosOnField != null &&
            d_allAliveHerosOnField.TryGetValue(_instId, out outNetHero) &&
            outNetHero != null &&
            outNetHero.GroupId == i_myGroupId;
    }

    // 是不是自己的队员（不含自己）
    public bool IsMyTeammateHero(ushort _instId)
    {
        // Any hero in my own alive list returns false at once, so only other heroes reach the
        // group check. Example: instance 7 in l_myAliveHerosOnField gives false even though its
        // group is mine.
        for (int i = 0; i < l_myAliveHerosOnField.Count; i++)
        {
            NetHero nh = l_myAliveHerosOnField[i];
            if (nh != null)
            {
                if (nh.InstId == _instId)
                {
                    return false;
                }
            }
        }
        return IsMyGroupHero(_instId);
    }

    // 是不是入侵boss队友
    public bool IsBossInvadeMyTeammateHero(ushort _instId)
    {
        // Outside BossInvade dungeons every id returns false, whatever its group.
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.BossInvade)
        {
            return false;
        }
        return IsMyTeammateHero(_instId);
    }

    /// <summary>
    /// FSHero增加了drag_back_sn字段，为了兼容FSHero3字段，增加这个方法转换
    /// </summary>
    /// <param name="_fsHero"></param>
    /// <returns></returns>
    private NetClient.FSHero3 FSHeroChgFSHero3(NetClient.FSHero _fsHero)
    {
        // Copies each field shared by the two message types; _drag_back_sn is not taken from the
        // source and is always set to 0.
        NetClient.FSHero3 fsHero3 = new FSHero3();
        fsHero3._hero_inst_id = _fsHero._hero_inst_id;
        fsHero3._hero_id = _fsHero._hero_id;
        fsHero3._level = _fsHero._level;
        fsHero3._super_armor = _fsHero._super_armor;
        fsHero3._super_armor_max = _fsHero._super_armor_max;
        fsHero3._hp = _fsHero._hp;
        fsHero3._hp_max = _fsHero._hp_max;
        fsHero3._is_leader = _fsHero._is_leader;
        fsHero3._camp = _fsHero._camp;
        fsHero3._special_state = _fsHero._special_state;
        fsHero3._drag_back_sn = 0;
        return fsHero3;
    }

    /// <summary>
    /// 使某英雄变身
    /// 注意不要与外部变身流程混淆
    /// </summary>
    /// <returns></returns>
    public void Deformate(ushort _heroInstId, int _skillId)
    {
        // A missing or null hero is logged and nothing is transformed.
        NetHero tgtHero = null;
        if(!d_allAliveHerosOnField.TryGetValue(_heroInstId, out tgtHero))
        {
            CatDebugger.LogError("NetBattleMgr.Deformate()");
            return ;
        }
        if(tgtHero == null)
        {
            CatDebugger.LogError("NetBattleMgr.Deformate()");
            return ;
        }
        // The old actor is captured before the transformation, so its path finder, camera
        // comparison and UI removal can still refer to it afterwards.
        Actor oldActor = tgtHero.ActorInfo.Actor;
        // 变身
        Actor newActor = tgtHero.Deformate(_skillId);
        // The new actor takes over the old actor's path finder, so it navigates with the same
        // data.
        newActor.PathFindingAI.SetPathFinder(oldActor.PathFindingAI.PathFinder);

        DungeonStage stage = CurStage();
        // This check runs after the transformation and path finder copy, so with no stage those
        // changes stay while the leader, camera, event and UI steps are skipped.
        if (stage == null)
        {
            CatDebugger.LogError("NetBattleMgr.Deformate()， ‘stage == null’");
            return ;
        }
        // 如果被变身的英雄是主角，需要切换主角本体，切换镜头跟随的目标
        if (tgtHero.IsMainPlayer && tgtHero.IsLeader)
        {
            // Only a hero that is both the main player and the leader replaces the leader record
            // and the input's main player.
            Singleton<PlayerMgr>.Instance.PlayerInfo.LeaderHero = new TeamMateInfo(newActor.ActorData);
            stage.InputCtr.MainPlayer = newActor;
        }
        // 是主角，切换镜头（暂不支持使敌方变身的时候，本地玩家正好再看另外一个非变身的敌人的时候，再做判断的流程）

        //先暂时保留，避免敌人变身，主角控制的镜头会错误变化
        if (stage.InputCtr.GetCameraTarget() == oldActor.transform)
        {
            stage.InputCtr.SetCameraTarget(newActor.transform);
            if(r_cfg.useTpsCamera)
            {
                // TPS settings come from r_cfg plus two RefGeneral values that fall back to 0 when
                // missing. The non-TPS branch passes fixed values instead.
                stage.UseTpsCamera(
                   true,
                   RefGeneral.GetFloatValue("TpsRotateUpDownAngle", 0),
                   RefGeneral.GetFloatValue("TpsDistance", 0),
                   r_cfg.tpsSceneCenterPosX,
                   r_cfg.tpsSceneCenterPosZ,
                   r_cfg.tpsSceneR,
                   r_cfg.tpsFactorLocalY,
                   r_cfg.tpsFactorLocalZ);
            }
            else
            {
                stage.UseTpsCamera(false, 0, 0, 0, 0, 20, 0.3f, 0.4f);
            }
        }

        // The event receives the hero's group, main-player and leader flags, and the new actor.
        if (OnHeroOnFieldDeformateAction != null)
        {
            OnHeroOnFieldDeformateAction(tgtHero.GroupId, tgtHero.IsMainPlayer, newActor, tgtHero.IsLeader);
        }

        // 公会战显示文字UI更改 变身完销毁重创建
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.GuildWar5V5)
        {
            // Split and summoned heroes get no UI messages. Any other hero has its old actor's UI
            // removed and recreated for the new actor. The last flag is true only when both the
            // local group and the hero's group are 1.
            if (tgtHero.IsSplit || tgtHero.IsSummon)
            { }
            else
            {
                MsgSender.SendMsg(SendType.GB5v5ActorRemove, oldActor.ActorData);
                MsgSender.SendMsg(SendType.GB5v5ActorCreate, newActor.ActorData, tgtHero.IsMainPlayer, i_myGroupId == 1 && tgtHero.GroupId == 1);
            }
        }
    }
}
