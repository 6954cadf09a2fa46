/*
 * Tracks which boss-invasion invitation the player has selected and turns accept and refuse
 * actions into requests on the shared BossInvadeModel. The invitation list is read live from the
 * model, and the selection defaults to the first invitation's player id, or 0 when there are none.
 * Accepting takes two requests in a row: the join request, then, if it succeeds, a form request
 * built from the boss-invade attacker team. The UI callback fires once, at the end of that chain.
 * Refusing takes a single request.
 */
using System.Collections.Generic;

public class BIInvitationListBiz : CatBizBase
{
    public delegate void BIInvaitationListHandler(int _selectedPlayerId);
    public event BIInvaitationListHandler SelectedPlayerIdChagneEvent;

    private System.Action<bool> acceptInvationCallBack_UI;
    private System.Action<bool> refuseInvitationCallBack_UI;
    private BossInvadeModel model;
    /// <summary>
    /// Player id of the selected invitation; 0 means nothing is selected.
    /// </summary>
    private int selecetedId = 0;

    public BIInvitationListBiz()
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        SetDefaultPlayerId();
    }

    public List<BIInviteJoinNotify> InvitationList
    {
        get
        {
            return model.BossInviteJoinNotifyList;
        }
    }

    public int SelectedId
    {
        get
        {
            return selecetedId;
        }
    }

    /// <summary>
    /// Called from the constructor; it does not raise SelectedPlayerIdChagneEvent, so listeners
    /// hear only about explicit selections.
    /// </summary>
    public void SetDefaultPlayerId()
    {
        if (InvitationList.Count > 0)
        {
            selecetedId = InvitationList[0].PlayerId;
        }
        else
        {
            selecetedId = 0;
        }
    }

    public void SetSelectedPlayerId(int _playerId)
    {
        selecetedId = _playerId;
        if (SelectedPlayerIdChagneEvent != null)
        {
            SelectedPlayerIdChagneEvent(selecetedId);
        }
    }

    public void AcceptInvitation(System.Action<bool> _callBack)
    {
        // No request is sent unless the selection is a positive id.
        if(selecetedId <= 0)
        {
            GameMessage.GetLang("BossInvitationSelectNotify");
            return;
        }

        // Each call overwrites the stored callback, so the response handlers invoke whichever
        // callback was stored most recently.
        acceptInvationCallBack_UI = _callBack;
        // The invitation is looked up by player id, because the accept request needs its token as
        // well as the id.
        BIInviteJoinNotify notify = model.QueryInvitationNotify(selecetedId);
        model.RequestAcceptJoin(notify.PlayerId, notify.Token, false, AcceptInvitationCallBack);
    }

    public void RefuseInvitation(System.Action<bool> _callBack)
    {
        if (selecetedId == 0)
        {
            GameMessage.GetLang("BossInvitationSelectNotify");
            return;
        }

        refuseInvitationCallBack_UI = _callBack;
        model.RequestRefuseJoin(selecetedId, 0, RefuseInvitationCallBack);
    }

    void AcceptInvitationCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // On success the UI is not told yet: the attacker team's heroes are sent first, and
            // SetFormCallBack reports that result instead.
            int formId = DungeonTeamIds.Get(EDungeonType.BossInvade, EDungeonTeamType.Attacker);
            List<int> heroIds = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(formId).HeroList;
            model.RequestSetForm(heroIds, 0, SetFormCallBack);
        }
        else
        {
            if (acceptInvationCallBack_UI != null)
            {
                acceptInvationCallBack_UI(_isOk);
            }
        }
    }

    /// <summary>
    /// The UI receives the form result; _power is not used.
    /// </summary>
    void SetFormCallBack(bool _isOk, int _power)
    {
        if (acceptInvationCallBack_UI != null)
        {
            acceptInvationCallBack_UI(_isOk);
        }
    }

    void RefuseInvitationCallBack(bool _isOk)
    {
        if (refuseInvitationCallBack_UI != null)
        {
            refuseInvitationCallBack_UI(_isOk);
        }
    }
}
