/*
 * Collects tip strings from GameMessage.GeneralTipEvent while open and shows them one at a time as
 * animated tip controls. Update paces the pending queue with two timers. Each shown tip springs
 * from a start point toward an end point and joins the animation layout shortly afterwards. At
 * most three controls stay alive, with the oldest recycled first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TipsMessageWin : UIBaseWindow
{
    int messageCapacity;

    AnimationLayout layout;
    RectTransform layoutRectT;

    Transform startSign;
    Transform endSign;
    Transform tipPool;

    Queue<TipControl> tipControlQueue = new Queue<TipControl>();
    Queue<string> tipQueue = new Queue<string>();

    const int MAX_TIPS_COUNT = 3;

    float resetTimer;
    float timer = 0.5f;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        layout = UGUITool.GetChildControl<AnimationLayout>(gameObject, "AnimationLayout");
        layoutRectT = layout.transform as RectTransform;

        startSign = transform.Find("StartPoint");
        endSign = transform.Find("EndPoint");
        tipPool = transform.Find("TipsPool");

        // Caps the pending string queue; once it is full, AddOneTip drops the oldest pending
        // string before adding the new one.
        messageCapacity = RefGeneral.GetIntValue("TipsmessageCapacity");
    }


    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        GameMessage.GeneralTipEvent += AddOneTip;

        // timer counts up to 0.6 seconds between tips. Starting it at 0.5 makes the first tip
        // appear about 0.1 seconds after a string is queued.
        timer = 0.5f;
        resetTimer = 0.6f;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        GameMessage.GeneralTipEvent -= AddOneTip;

        while(tipControlQueue.Count > 0)
        {
            TipControl control = tipControlQueue.Dequeue();
            control.Recycle();
        }
        tipQueue.Clear();

        base.OnPreClose();
    }

    void AddOneTip(string _content)
    {
        if(tipQueue.Count >= messageCapacity)
        {
            tipQueue.Dequeue();
        }
        tipQueue.Enqueue(_content);
    }

    protected override void Update()
    {
        base.Update();

        if (resetTimer >= 0)
        {
            resetTimer -= Time.deltaTime;
            // About 0.6 seconds after the last tip, timer is set to 0.4, so a tip arriving after a
            // quiet spell shows roughly 0.2 seconds later instead of waiting the full 0.6.
            if (resetTimer < 0f)
            {
                timer = 0.4f;
            }
        }

        if (tipQueue.Count < 1)
        {
            return;
        }
        
        if(timer <= 0.6f)
        {
            timer += Time.deltaTime;
            if (timer > 0.6f)
            {
                ShowOneTip(tipQueue.Dequeue());
                resetTimer = 0.6f;
                timer = 0f;
            }
        }
    }

    void ShowOneTip(string _content)
    {
        Vector3 endPoint = Vector3.zero;
        // The end point sits above the end marker, offset upward by 0.01 times the layout's cell
        // height.
        endPoint = endSign.position + new Vector3(0, layout.GridSize.y * 0.01f, 0);

        // Keeps at most MAX_TIPS_COUNT live controls by recycling the oldest before requesting a
        // new one.
        if (tipControlQueue.Count >= MAX_TIPS_COUNT)
        {
            TipControl control = tipControlQueue.Dequeue();
            control.Recycle();
        }

        TipControl tip = TipMgr.RequireTipControl();
        tip.Init(_content, OnTipRecycle);

        tipControlQueue.Enqueue(tip);

        tip.transform.SetParent(tipPool);

        RectTransform tipRt = tip.transform as RectTransform;

        tipRt.sizeDelta = layout.GridSize;
        tip.transform.position = startSign.transform.position;

        SpringPosition.Begin(tip.gameObject, endPoint, 0.2f, true, null);
        

        StartCoroutine(Co_Delay(tip.transform));
    }

    IEnumerator Co_Delay(Transform _transfom)
    {
        // The tip joins the end of the layout 0.15 seconds after its 0.2-second spring toward the
        // end point begins.
        yield return new WaitForSeconds(0.15f);
        layout.AddChild(_transfom, layout.transform.childCount, true);
    }

    void OnTipRecycle()
    {
        // Removes the head of the queue whichever tip was recycled, and does nothing when the
        // queue is already empty.
        if(tipControlQueue.Count > 0)
        {
            tipControlQueue.Dequeue();
        }       
    }
}
