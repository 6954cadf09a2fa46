/*
 * Drives a boss-challenge invitation list: it reads invitations from the BossChallengeModel,
 * tracks which inviting player is selected, and turns accept or refuse into model calls. Accepting
 * is a two-step chain: check the invitation locally, query challenge info, then join with the
 * selected id, and the caller's callback gets the final result. Refusing only asks the model to
 * remove the invitation. The model's removal event is relayed as removeInvationEvent, and
 * OnDispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossChallengeInvitationListBiz : CatBizBase {

    public event Action<int> SelectedPlayerIdChagneEvent;

    public event Action<int> removeInvationEvent;

    private System.Action<bool> acceptInvationCallBack; 

    /// <summary>
    /// 数据源
    /// </summary>
    private BossChallengeModel model{
        get{
            // Looked up again on every access, so subscribe and unsubscribe in the constructor and
            // OnDispose reach whatever PersistentMgr holds each time.
            return Singleton<PersistentMgr>.Instance.GetInterface<BossChallengeModel>();
        }
    }

    /// <summary>
    /// 邀请列表
    /// </summary>
    public List<int> InvitationList{
        get{
            // Each read asks the model again, so SetDefaultPlayerId makes two model calls.
            return model.GetAllInvitations();
        }
    }

    /// <summary>
    /// 被选中的邀请玩家的Id
    /// </summary>
    public int SelectedId{
        get{
            return selecetedId;
        }
    }
    /// <summary>
    /// 0 means nothing is selected; accept and refuse treat any value of 0 or below as no
    /// selection.
    /// </summary>
    private int selecetedId;

    /// <summary>
    /// 构造函数
    /// </summary>
    public BossChallengeInvitationListBiz(){
        // Picks the first invitation, or 0 on an empty list, before listening for removals.
        SetDefaultPlayerId();
        model.removeInvitationEvent += OnRemoveInvitation;
    }

    /// <summary>
    /// 释放
    /// </summary>
    protected override void OnDispose(){
        model.removeInvitationEvent -= OnRemoveInvitation;
        base.OnDispose();
    }

    /// <summary>
    /// 是否存在指定的邀请
    /// </summary>
    public bool TryGetInvitation(int _id, out BossChallengeInvitation _invitation){
        return model.TryGetInvitation(_id, out _invitation);
    }

    /// <summary>
    /// 设定默认的PlayerId，用以默认选中列表顶部项
    /// </summary>
    public void SetDefaultPlayerId(){
        if(InvitationList.Count > 0){
            selecetedId = InvitationList[0];
        }else{
            selecetedId = 0;
        }
    }

    /// <summary>
    /// 设定被选中的玩家一方的PlayerId
    /// </summary>
    /// <param name="_playerId">玩家的Id</param>
    public void SetSelectedPlayerId(int _playerId){
        selecetedId = _playerId;
        if(SelectedPlayerIdChagneEvent != null){
            SelectedPlayerIdChagneEvent(selecetedId);
        }
    }

    /// <summary>
    /// 接受邀请
    /// </summary>
    public void AcceptInvitation(Action<bool> _callBack){
        // With no selection, a tip is shown and the callback is never called.
        if(selecetedId <= 0){
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvitationSelectNotify"), 200f, 1f);
            return;
        }
        acceptInvationCallBack = _callBack;
        // 判断此邀请是否存在，如果存在，直接进入战前准备界面
        BossChallengeInvitation invitation = new BossChallengeInvitation();
        // If the selected invitation is gone, nothing is requested and the callback is not called.
        if(model.TryGetInvitation(selecetedId, out invitation)){
            model.RequestQueryBossChallengeInfo(QueryBossChangeInfoCallBack);
        }
    }

    /// <summary>
    /// 拒绝邀请
    /// </summary>
    public void RefuseInvitation(){
        if(selecetedId <= 0){
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvitationSelectNotify"), 200f, 1f);
            return;
        }
        model.RemoveInvitation(selecetedId);
    }

    private void AcceptInvitationCallBack(bool _isOk){
        if(acceptInvationCallBack != null){
            acceptInvationCallBack(_isOk);
        }
    }

    /// <summary>
    /// On success the selected id goes to RequestJoinRoom, whose result reaches the caller through
    /// AcceptInvitationCallBack; on failure the caller gets false at once.
    /// </summary>
    private void QueryBossChangeInfoCallBack(bool _ok){
        if(_ok){
            model.RequestJoinRoom(selecetedId, AcceptInvitationCallBack);
        }else if(acceptInvationCallBack != null){
            acceptInvationCallBack(false);
        }
    }

    private void OnRemoveInvitation(int _playerId){
        if(removeInvationEvent != null){
            removeInvationEvent(_playerId);
        }
    }
}
