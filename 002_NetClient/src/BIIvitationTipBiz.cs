/*
 * Keeps the latest invite-join notifications from a BossInvadeModel, at most three, and passes
 * accept or refuse choices back to that model. The constructor loads the list and subscribes to
 * the model's invite event, so UnRegNotify must be called to detach it. The list is reloaded after
 * a successful accept or refuse and on each new invite, and a new invite also raises
 * InviteJoinEvent for the UI.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 邀请提示的业务类
/// </summary>
public class BIIvitationTipBiz : CatBizBase{

    /// <summary>
    /// The cap passed to every QueryLastestInviteJoinNotify call, so NotifyCount stays between 0
    /// and 3 if the model honours it.
    /// </summary>
    private const int MAX_TIP_COUNT = 3;
    /// <summary>
    /// 通知数量
    /// </summary>
    public int NotifyCount{
        get{
            return notifyList.Count;
        }
    }

    public event BIGlobalHandler InviteJoinEvent;

    private BossInvadeModel model;

    /// <summary>
    /// Replaced as a whole on each refresh, so indexes taken from an older list can point at a
    /// different invite.
    /// </summary>
    private List<BIInviteJoinNotify> notifyList;

    private System.Action<bool> acceptJoinCallBack_UI;
    private System.Action<bool> refuseJoinCallBack_UI;

    public BIIvitationTipBiz(BossInvadeModel _model){
        model = _model;
        notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);
        RegNotify();
    }

    /// <summary>
    /// 注册通知
    /// </summary>
    public void RegNotify(){
        model.BossInvadeInviteJoinEvent += InviteJoinNotify;
    }

    /// <summary>
    /// 注销通知
    /// </summary>
    public void UnRegNotify(){
        model.BossInvadeInviteJoinEvent -= InviteJoinNotify;
    }

    /// <summary>
    /// 接受邀请
    /// </summary>
    /// <param name="_index">需要接受的邀请的索引</param>
    /// <param name="_callBack">接受通知后的回调</param>
    public void AcceptInvitation(int _index, Action<bool> _callBack){
        // _index must be within 0 to NotifyCount - 1 of the current list, or the list indexer
        // throws.
        int playerId = notifyList[_index].PlayerId;
        string token = notifyList[_index].Token;
        // Only one pending accept callback is kept; a second call before the reply replaces the
        // first.
        acceptJoinCallBack_UI = _callBack;
        model.RequestAcceptJoin(playerId, token, true, AcceptInvitationCallBack);
    }

    /// <summary>
    /// 拒绝邀请
    /// </summary>
    /// <param name="_index">需要拒绝的邀请的索引</param>
    /// <param name="_callBack">拒绝通知后的回调</param>
    public void RefuseInvitation(int _index, Action<bool> _callBack){
        int playerId = notifyList[_index].PlayerId;
        refuseJoinCallBack_UI = _callBack;
        // Refuse sends only the player id, narrowed to ushort, with 0 as the second argument.
        model.RequestRefuseJoin((ushort)playerId, 0, RefuseInvitationCallBack);
    }

    /// <summary>
    /// 接受邀请的回调
    /// </summary>
    /// <param name="_isOk">是否成功</param>
    private void AcceptInvitationCallBack(bool _isOk){
        // On failure the list is kept as it was, but the UI callback still receives false.
        if(_isOk){
            // 通知列表变更
            notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);
        }
        if(acceptJoinCallBack_UI != null){
            acceptJoinCallBack_UI(_isOk);
        }
    }

    /// <summary>
    /// 拒绝邀请的回调
    /// </summary>
    /// <param name="_isOk">是否成功</param>
    private void RefuseInvitationCallBack(bool _isOk){
        if(_isOk){
            // 通知列表变更
            notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);
        }
        if(refuseJoinCallBack_UI != null){
            refuseJoinCallBack_UI(_isOk);
        }
    }

    /// <summary>
    /// 接收邀请
    /// </summary>
    private void InviteJoinNotify(){
        // Reload first, so handlers of InviteJoinEvent already see the new NotifyCount.
        notifyList = model.QueryLastestInviteJoinNotify(MAX_TIP_COUNT);
        if(InviteJoinEvent != null){
            InviteJoinEvent();
        }
    }
}
