/*
 * Connects this battle manager to the network fight session. RegProto binds 66 FightSession notify
 * codes from NetClient.InCodes, each to the OnRecv_ handler of the same name on this instance.
 * UnregProto removes those same 66 pairs in the same order. RegMsg and UnregMsg do the same for
 * one BattleEnd message on the separate MsgSender channel, which is keyed by SendType rather than
 * an InCodes value. Two small queries finish the file: IsNetBattleBegin tests the stored dungeon
 * stage, and CurStage casts the StageMgr's current stage. The Reg and Unreg lists mirror each
 * other entry for entry, so calls should come in matched pairs.
 */
using UnityEngine;

public partial class NetBattleMgr : Singleton<NetBattleMgr>
{
    /// <summary>
    /// Registers every fight-session notification this manager reacts to. Each call passes a method
    /// group, which C# converts to a delegate bound to this singleton instance, and the handler
    /// must match the delegate type RegNotifyHandler expects or the line will not compile. Any code
    /// added here needs its twin in UnregProto, or UnregProto will not remove it.
    /// </summary>
    public void RegProto()
    {
        // Each call pairs one InCodes value with the handler of matching name. Binding code X to
        // the handler for Y would still compile if the signatures agree, so check both names when
        // editing an entry.
        NetClient.FightSession.Instance.RegNotifyHandler(
             NetClient.InCodes.FSLoadingProgressNotify,
             this.OnRecv_FSLoadingProgressNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSEnableSetReadyNotify,
            this.OnRecv_FSEnableSetReadyNotify);

        // Hero arrival has its own code here, separate from FSFreePvPAddHeroesNotify further down,
        // so the two reach different handlers.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSAddHerosNotify,
            this.OnRecv_FSAddHerosNotify);

        // Movement group: plain moves, path moves, speed changes, stops and drag-backs each arrive
        // under their own code and reach separate handlers.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSMoveNotify,
            this.OnRecv_FSMoveNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSMoveAlongNotify,
            this.OnRecv_FSMoveAlongNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSChangeMoveSpeedNotify,
            this.OnRecv_FSChangeMoveSpeedNotify);
            
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSStopNotify,
            this.OnRecv_FSStopNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSDragBackNotify,
            this.OnRecv_FSDragBackNotify);

        // Skill group: casting at a target or at a position, skill-driven moves and rotations, and
        // the hit notifications that follow are all registered as separate codes.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSCastSkillNotify,
            this.OnRecv_FSCastSkillNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSCastSkillToPosNotify,
            this.OnRecv_FSCastSkillToPosNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSkillMoveNotify,
            this.OnRecv_FSSkillMoveNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSkillMoveAlongNotify,
            this.OnRecv_FSSkillMoveAlongNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSkillRotateToNotify,
            this.OnRecv_FSSkillRotateToNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSkillRotateStopNotify,
            this.OnRecv_FSSkillRotateStopNotify);

        // FSSkillHitNotify and FSShadowSkillHitNotify are distinct codes bound to distinct
        // handlers, and both must stay registered for both kinds of hit to reach this manager.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSkillHitNotify,
            this.OnRecv_FSSkillHitNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSShadowSkillHitNotify,
              this.OnRecv_FSShadowSkillHitNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSBulletHitNotify,
            this.OnRecv_FSBulletHitNotify);

        // Bullet summon is registered apart from bullet hit, so the two events are handled
        // independently.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSBulletSummonNotify,
              this.OnRecv_FSBulletSummonNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
           NetClient.InCodes.FSBeginRotateNotify,
         this.OnRecv_FSBeginRotateNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSTrapHitNotify,
            this.OnRecv_FSTrapHitNotify);

        // Four finish codes are registered in this method: FSFinishFightNotify here,
        // FSGvGFinishFightNotify next, and later FSWorldBossFinishFightNotify and
        // FSFreePvPFinishFightNotify. Each has its own handler, so end-of-battle work added to one
        // handler does not run for the others.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSFinishFightNotify,
            this.OnRecv_FSFinishFightNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGFinishFightNotify,
            this.OnRecv_FSGvGFinishFightNotify);


        // Roster changes: removal, recruitment, leader switch and hero switch. FSSwitchHeroNotify
        // and FSGvGSwitchHeroNotify are separate codes with separate handlers, the same split seen
        // for the finish notifications.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSRemoveHerosNotify,
            this.OnRecv_FSRemoveHerosNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSHpRecruitNotify,
            this.OnRecv_FSHpRecruitNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSwitchLeaderNotify,
              this.OnRecv_FSSwitchLeaderNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSwitchHeroNotify,
            this.OnRecv_FSSwitchHeroNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGSwitchHeroNotify,
            this.OnRecv_FSGvGSwitchHeroNotify);

        // Buffs, damage-over-time hurt, summon lifetime end and special-state changes each have
        // one code and one handler.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSAddBuffsNotify,
            this.OnRecv_FSAddBuffsNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSDotHurtNotify,
            this.OnRecv_FSDotHurtNotify);

        // FSSummonHeroLifetimeFinNotify is distinct from FSRemoveHerosNotify above, so a summon
        // reaching the end of its lifetime goes to its own handler instead of the general removal
        // one.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSSummonHeroLifetimeFinNotify,
           this.OnRecv_FSSummonHeroLifetimeFinNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSChangeSpecialStateNotify,
            this.OnRecv_FSChangeSpecialStateNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSDuelistPlayerInfoNotify,
            this.OnRecv_FSDuelistPlayerInfoNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSUpdateTeamEnergyNotify,
            this.OnRecv_FSUpdateTeamEnergyNotify);

        // Online and offline presence use two codes with two handlers, so each status change
        // reaches only the handler that matches the code delivered.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSPlayerOnlineNotify,
            this.OnRecv_FSPlayerOnlineNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSPlayerOfflineNotify,
            this.OnRecv_FSPlayerOfflineNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSUpdateAngerNotify,
            this.OnRecv_FSUpdateAngerNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSBossEnterFinalStageNotify,
            this.OnRecv_FSBossEnterFinalStageNotify);

        // Ground-item lifecycle: drop, eat and remove each have their own code.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSDropGroundItemNotify,
            this.OnRecv_FSDropGroundItemNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSEatGroundItemsNotify,
            this.OnRecv_FSEatGroundItemsNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSRemoveGroundItemsNotify,
            this.OnRecv_FSRemoveGroundItemsNotify);

        // Shield notifications are split between here (remove, begin explosion, explosion) and
        // FSAddShieldNotify a few entries later, with FSAddCombatEffectNotify between them.
        // UnregProto keeps the same split.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSRemoveShieldNotify,
            this.OnRecv_FSRemoveShieldNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSShieldBeginExplosionNotify,
            this.OnRecv_FSShieldBeginExplosionNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSShieldExplosionNotify,
            this.OnRecv_FSShieldExplosionNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSAddCombatEffectNotify,
            this.OnRecv_FSAddCombatEffectNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSAddShieldNotify,
            this.OnRecv_FSAddShieldNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSResetSkillNotify,
            this.OnRecv_FSResetSkillNotify);

        // Item use, item removal and, further down, FSRefreshItemNotify all concern items but are
        // registered as three separate codes.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSUseItemNotify,
            this.OnRecv_FSUseItemNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSRemoveItemNotify,
            this.OnRecv_FSRemoveItemNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSAddDotsNotify,
            this.OnRecv_FSAddDotsNotify);

        // GvG block: game info, kills, full player-list updates, single player add and remove, and
        // nav switching. FSRefreshItemNotify sits among these entries.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGUpdateInfoNotify,
            this.OnRecv_FSGvGUpdateInfoNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGKillNotify,
            this.OnRecv_FSGvGKillNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGUpdateAllPlayerNotify,
            this.OnRecv_FSGvGUpdateAllPlayerNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGAddNewPlayerNotify,
            this.OnRecv_FSGvGAddNewPlayerNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGRemovePlayerNotify,
            this.OnRecv_FSGvGRemovePlayerNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSRefreshItemNotify,
            this.OnRecv_FSRefreshItemNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSGvGSwitchNavNotify,
            this.OnRecv_FSGvGSwitchNavNotify);

        // These three mine registrations are written on single lines but take the same form as the
        // multi-line calls. UnregProto mirrors them in the same three-line layout.
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSAddMineNotify, this.OnRecv_FSAddMineNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSMineBlastNotify, this.OnRecv_FSMineBlastNotify);
        NetClient.FightSession.Instance.RegNotifyHandler(NetClient.InCodes.FSRemoveMinesNotify, this.OnRecv_FSRemoveMinesNotify);

        // World-boss codes: game info and a finish notification of its own.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSWorldBossGameInfoNotify,
            this.OnRecv_FSWorldBossGameInfoNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSWorldBossFinishFightNotify,
            this.OnRecv_FSWorldBossFinishFightNotify);

        // FreePvP block: finish, player add, game info, hero add and player removal, each bound
        // separately.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSFreePvPFinishFightNotify,
            this.OnRecv_FSFreePvPFinishFightNotify);


        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSFreePvPAddPlayerNotify,
            this.OnRecv_FSFreePvPAddPlayerNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSFreePvPGameInfoNotify,
            this.OnRecv_FSFreePvPGameInfoNotify);

        // FSFreePvPAddHeroesNotify is a different code from FSAddHerosNotify, so each reaches its
        // own handler.
        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSFreePvPAddHeroesNotify,
            this.OnRecv_FSFreePvPAddHeroesNotify);

        NetClient.FightSession.Instance.RegNotifyHandler(
            NetClient.InCodes.FSFreePvPRemovePlayerNotify,
            this.OnRecv_FSFreePvPRemovePlayerNotify);
    }

    /// <summary>
    /// Removes each notify handler that RegProto added, passing the same InCodes value and the same
    /// instance method. In C#, two delegates built from the same method on the same object compare
    /// equal, so the delegate created here equals the one created during registration even though
    /// it is a new object.
    /// </summary>
    public void UnregProto()
    {
        // Entries follow RegProto's order exactly, so a side-by-side comparison is the quickest
        // way to confirm both lists still hold the same 66 codes.
        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSLoadingProgressNotify,
            this.OnRecv_FSLoadingProgressNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSEnableSetReadyNotify,
            this.OnRecv_FSEnableSetReadyNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSAddHerosNotify,
            this.OnRecv_FSAddHerosNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSMoveNotify,
            this.OnRecv_FSMoveNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSMoveAlongNotify,
            this.OnRecv_FSMoveAlongNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSChangeMoveSpeedNotify,
            this.OnRecv_FSChangeMoveSpeedNotify);
            
        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSStopNotify,
            this.OnRecv_FSStopNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSDragBackNotify,
            this.OnRecv_FSDragBackNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSCastSkillNotify,
            this.OnRecv_FSCastSkillNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSCastSkillToPosNotify,
            this.OnRecv_FSCastSkillToPosNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSkillMoveNotify,
            this.OnRecv_FSSkillMoveNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSkillMoveAlongNotify,
            this.OnRecv_FSSkillMoveAlongNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSkillRotateToNotify,
            this.OnRecv_FSSkillRotateToNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSkillRotateStopNotify,
            this.OnRecv_FSSkillRotateStopNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSkillHitNotify,
            this.OnRecv_FSSkillHitNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSShadowSkillHitNotify,
            this.OnRecv_FSShadowSkillHitNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSBulletHitNotify,
            this.OnRecv_FSBulletHitNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSBulletSummonNotify,
            this.OnRecv_FSBulletSummonNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
           NetClient.InCodes.FSBeginRotateNotify,
           this.OnRecv_FSBeginRotateNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSTrapHitNotify,
            this.OnRecv_FSTrapHitNotify);

        // Each of the four finish codes is removed separately, just as each was registered
        // separately.
        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSFinishFightNotify,
            this.OnRecv_FSFinishFightNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGFinishFightNotify,
            this.OnRecv_FSGvGFinishFightNotify);


        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSRemoveHerosNotify,
            this.OnRecv_FSRemoveHerosNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSHpRecruitNotify,
            this.OnRecv_FSHpRecruitNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSwitchLeaderNotify,
            this.OnRecv_FSSwitchLeaderNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSwitchHeroNotify,
            this.OnRecv_FSSwitchHeroNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGSwitchHeroNotify,
            this.OnRecv_FSGvGSwitchHeroNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSAddBuffsNotify,
            this.OnRecv_FSAddBuffsNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSDotHurtNotify,
            this.OnRecv_FSDotHurtNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSSummonHeroLifetimeFinNotify,
           this.OnRecv_FSSummonHeroLifetimeFinNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSChangeSpecialStateNotify,
            this.OnRecv_FSChangeSpecialStateNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSDuelistPlayerInfoNotify,
            this.OnRecv_FSDuelistPlayerInfoNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSUpdateTeamEnergyNotify,
            this.OnRecv_FSUpdateTeamEnergyNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSPlayerOnlineNotify,
            this.OnRecv_FSPlayerOnlineNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSPlayerOfflineNotify,
            this.OnRecv_FSPlayerOfflineNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSUpdateAngerNotify,
            this.OnRecv_FSUpdateAngerNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSBossEnterFinalStageNotify,
            this.OnRecv_FSBossEnterFinalStageNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSDropGroundItemNotify,
            this.OnRecv_FSDropGroundItemNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSEatGroundItemsNotify,
            this.OnRecv_FSEatGroundItemsNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSRemoveGroundItemsNotify,
            this.OnRecv_FSRemoveGroundItemsNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSRemoveShieldNotify,
            this.OnRecv_FSRemoveShieldNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSShieldBeginExplosionNotify,
            this.OnRecv_FSShieldBeginExplosionNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSShieldExplosionNotify,
            this.OnRecv_FSShieldExplosionNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSAddCombatEffectNotify,
            this.OnRecv_FSAddCombatEffectNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSAddShieldNotify,
            this.OnRecv_FSAddShieldNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSResetSkillNotify,
            this.OnRecv_FSResetSkillNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSUseItemNotify,
            this.OnRecv_FSUseItemNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSRemoveItemNotify,
            this.OnRecv_FSRemoveItemNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSAddDotsNotify,
            this.OnRecv_FSAddDotsNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGUpdateInfoNotify,
            this.OnRecv_FSGvGUpdateInfoNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGKillNotify,
            this.OnRecv_FSGvGKillNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGUpdateAllPlayerNotify,
            this.OnRecv_FSGvGUpdateAllPlayerNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGAddNewPlayerNotify,
            this.OnRecv_FSGvGAddNewPlayerNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGRemovePlayerNotify,
            this.OnRecv_FSGvGRemovePlayerNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSRefreshItemNotify,
            this.OnRecv_FSRefreshItemNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSGvGSwitchNavNotify,
            this.OnRecv_FSGvGSwitchNavNotify);

        // Single-line mine entries, matching the layout used in RegProto.
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSAddMineNotify, this.OnRecv_FSAddMineNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSMineBlastNotify, this.OnRecv_FSMineBlastNotify);
        NetClient.FightSession.Instance.UnregNotifyHandler(NetClient.InCodes.FSRemoveMinesNotify, this.OnRecv_FSRemoveMinesNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSWorldBossGameInfoNotify,
            this.OnRecv_FSWorldBossGameInfoNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSWorldBossFinishFightNotify,
            this.OnRecv_FSWorldBossFinishFightNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSFreePvPFinishFightNotify,
            this.OnRecv_FSFreePvPFinishFightNotify);


        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSFreePvPAddPlayerNotify,
            this.OnRecv_FSFreePvPAddPlayerNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSFreePvPGameInfoNotify,
            this.OnRecv_FSFreePvPGameInfoNotify);

        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSFreePvPAddHeroesNotify,
            this.OnRecv_FSFreePvPAddHeroesNotify);

        // The last pair mirrors the last registration, so a code appended to RegProto should be
        // appended here as well.
        NetClient.FightSession.Instance.UnregNotifyHandler(
            NetClient.InCodes.FSFreePvPRemovePlayerNotify,
            this.OnRecv_FSFreePvPRemovePlayerNotify);
    }

    /// <summary>
    /// Subscribes OnRecv_LeaveDungeonMsg to the BattleEnd message through MsgSender, a channel
    /// separate from the FightSession notifications set up in RegProto. RegProto and RegMsg do not
    /// call each other, so each must be called, and undone, on its own.
    /// </summary>
    public void RegMsg()
    {
        // Only this one SendType is registered here, so BattleEnd is the only MsgSender message
        // this method routes to the manager.
        MsgSender.RegisterMsg(SendType.BattleEnd, OnRecv_LeaveDungeonMsg);
    }

    /// <summary>
    /// Reverses RegMsg for the BattleEnd message.
    /// </summary>
    public void UnregMsg()
    {
        // Uses the same method group as RegMsg and relies on the same delegate equality described
        // for UnregProto.
        MsgSender.UnregisterMsg(SendType.BattleEnd, OnRecv_LeaveDungeonMsg);
    }

    /// <summary>
    /// Reports whether the battle is at the GameBegin stage.
    /// </summary>
    public bool IsNetBattleBegin()
    {
        // Returns true only while e_dungeonStage equals EDungeonStage.GameBegin. Every other stage
        // value returns false, so this tests for exactly that stage, not for any stage reached
        // after it.
        return e_dungeonStage == EDungeonStage.GameBegin;
    }

    /// <summary>
    /// Returns the StageMgr's current stage viewed as a MultiDungeonStage.
    /// </summary>
    public MultiDungeonStage CurStage()
    {
        // The as cast yields null when the current stage is some other type or when Stage is
        // itself null, and throws no exception on a mismatch, so callers have to check the result
        // before using it.
        return Singleton<StageMgr>.Instance.Stage as MultiDungeonStage;
    }
}
