/*
 * Shows or hides its GameObject when a time-shift message arrives, and stays active the rest of
 * the time. Each of the three message types sets the active state from the matching Past, Present
 * or Future flag.
 */
using UnityEngine;


//　常時アクティブのオブジェクト
public class TimeShiftStaticObject : TimeShiftBaseObject
{

    //　物件にはその時間帯が必ず与えなければならない
    public bool Past;
    public bool Present;
    public bool Future;

    protected override void Awake()
    {
        base.Awake();
        // Handlers are registered in Awake and removed only in OnDestroy, so a deactivated object
        // still receives messages and can be turned back on.
        MsgSender.RegisterMsg(SendType.BackToThePast, OnBackToThePast);
        MsgSender.RegisterMsg(SendType.BackToNow, OnBackToNow);
        MsgSender.RegisterMsg(SendType.GoToTheFuture, OnGoToTheFuture);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MsgSender.UnregisterMsg(SendType.BackToThePast, OnBackToThePast);
        MsgSender.UnregisterMsg(SendType.BackToNow, OnBackToNow);
        MsgSender.UnregisterMsg(SendType.GoToTheFuture, OnGoToTheFuture);
    }

    void OnBackToThePast(params object[] _objs)
    {
        gameObject.SetActive(Past);
    }

    void OnBackToNow(params object[] _objs)
    {
        gameObject.SetActive(Present);
    }

    void OnGoToTheFuture(params object[] _objs)
    {
        gameObject.SetActive(Future);
    }
}
