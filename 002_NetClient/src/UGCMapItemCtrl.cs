/*
 * Keeps a minimap marker placed at its bound actor's position, measured from the battle manager's
 * attack stronghold and converted into minimap space. InitCtrl binds the actor and a callback and
 * places the marker once; Update moves it every frame, clamping x, and calls the callback when the
 * actor is gone or dead. While enabled, the marker listens for captain changes and rebinds to the
 * new captain if it currently tracks a player.
 */
using System;
using UnityEngine;

public class UGCMapItemCtrl : MonoBehaviour {
    private ActorInfo mBindActorInfo;
    private GameObject mGoAttack;
    private void Update()
    {
        // isDealDead makes the destroy callback fire once per binding; InitCtrl clears it, so a
        // reused marker starts tracking again.
        if (isDealDead)
            return;
        if(mBindActorInfo==null || mBindActorInfo.IsDead())
        {
            if(mDestroyCallBack!=null)
                mDestroyCallBack(this);
            isDealDead = true;
            return;
        }
        Vector3 offset = mBindActorInfo.Position - ugcBattleManager.attackStrongHold;
        Vector3 ret = CatMathUtil.ConvertUGCMapPointToMinMap(offset);
        ret.y = 0;
        // Only x is clamped, for example 400 becomes 340 and -50 becomes -36; InitCtrl places the
        // marker without this clamp.
        const int Max = 340;
        const int Min = -36;

        if (ret.x > Max )
        {
            ret.x = Max;
        }
        else if (ret.x < Min)
        {
            ret.x = Min;
        }
        transform.localPosition = ret;
    }
    NewUGCBattleManager ugcBattleManager = null;
    private Action<UGCMapItemCtrl> mDestroyCallBack;
    public void InitCtrl(ActorInfo actorInfo, Action<UGCMapItemCtrl> _callback)
    {
        mDestroyCallBack = _callback;
        if (ugcBattleManager == null)
        {
            // Cached on the first InitCtrl; the casts require the current stage to be a
            // NewUGCDungeonStage.
            ugcBattleManager = (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage).BattleMgr as NewUGCBattleManager;
        }
        this.mBindActorInfo = actorInfo;
        Vector3 offset = actorInfo.Position - ugcBattleManager.attackStrongHold;
        Vector3 ret = CatMathUtil.ConvertUGCMapPointToMinMap(offset);
        ret.y = 0;
        this.transform.localPosition = ret;
        isDealDead = false;
    }

    private void OnEnable()
    {
        MsgSender.RegisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
    }

    private void OnDisable()
    {
        MsgSender.UnregisterMsg(SendType.AppointCaptain, OnSwitchCaptain);
    }

    private void OnSwitchCaptain(params object[] _objs)
    {
        if (this.mBindActorInfo == null || this.mBindActorInfo.ActorType != EActorType.Player)
        {
            return;
        }
        // The message payload's first element is expected to be the new captain's ActorInfo.
        ActorInfo _newCaptainActorInfo = (ActorInfo)_objs[0];
        mBindActorInfo = _newCaptainActorInfo;
    }
    private bool isDealDead = false;
}
