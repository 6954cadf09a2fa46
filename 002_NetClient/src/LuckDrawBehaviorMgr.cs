/*
 * Plays the lucky-draw reward reveal as a chain of flying effects, one for a single draw or ten in
 * sequence for a ten-shot draw. BeginAwardShow opens the result window, captures start points from
 * LuckDrawStateMachine and starts item 1. Each effect's completion callback raises the per-item
 * event and starts the next item unless the show has ended or awardShowPause is set. While paused,
 * the chain waits for the StopShowLuckDrawHero message, which Init subscribes to, to resume it.
 * Ten-shot end positions must be supplied through SetLuckDrawEffectEndPos before a ten-shot show
 * begins.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuckDrawBehaviorMgr : Singleton<LuckDrawBehaviorMgr>
{
    private LuckDrawType _luckDrawType;
    private bool _isOneShot;
    private bool _isEnd;

    private Vector3 OnceLuckDrawEffecStartPos;
    private Vector3[] TensLuckDrawEffectStartPos;
    private Vector3 OnceLuckDrawEffectEndPos;
    private Vector3[] TensLuckDrawEffectEndPos;

    public LuckDrawBiz lucdDrawBiz;
    public bool awardShowPause = false;
    public List<LuckDrawResultInfo> AwardItemList = new List<LuckDrawResultInfo>();

    /// <summary>
    /// 1-based index of the item to show after the current one; StartSignleItemShow sets it to its
    /// own index plus one.
    /// </summary>
    private int nextItemIndex;
    /// <summary>
    /// Guards Init so the message handler is registered only once until UnInit runs.
    /// </summary>
    private bool isInited = false;

    public delegate void AwardShowHandler(int _index, bool _oneShot);
    private event AwardShowHandler singleAwardLightingEffectEnd;
    private event AwardShowHandler awardShowEnd;
    
    public event AwardShowHandler SingleAwardLightingEffectEndEvent
    {
        add
        {
            singleAwardLightingEffectEnd += value;
        }
        remove
        {
            singleAwardLightingEffectEnd -= value;
        }
    } 

    public event AwardShowHandler AwardShowEndEvent
    {
        add
        {
            awardShowEnd += value;
        }
        remove
        {
            awardShowEnd -= value;
        }
    } 

    public bool CardShowEnd = false;

    public LuckDrawType LDType
    {
        get { return _luckDrawType; }
        set { _luckDrawType = value; }
    }

    public bool IsOneShot
    {
        get { return _isOneShot; }
        set { _isOneShot = value; }
    }

    public bool IsEnd
    {
        get { return _isEnd; }
        set { _isEnd = value; }
    }

    public void Init()
    {
        if (isInited)
            return;
        isInited = true;

        MsgSender.RegisterMsg(SendType.StopShowLuckDrawHero, OnStopHeroShow);
    }

    public void UnInit()
    {
        isInited = false;
        MsgSender.UnregisterMsg(SendType.StopShowLuckDrawHero, OnStopHeroShow);
    }

    public void SetLuckDrawEffectStartPos(Vector3 _oncePos, Vector3[] _tensPos)
    {
        OnceLuckDrawEffecStartPos = _oncePos;
        // The ten-shot array is stored only the first time; later calls update just the
        // single-draw position.
        if (TensLuckDrawEffectStartPos == null)
        {
            TensLuckDrawEffectStartPos = new Vector3[10];
            TensLuckDrawEffectStartPos = _tensPos;
        }
    }

    public void SetLuckDrawEffectEndPos(Vector3 _oncePos, Vector3[] _tensPos)
    {
        OnceLuckDrawEffectEndPos = _oncePos;
        if (TensLuckDrawEffectEndPos == null)
        {   
            TensLuckDrawEffectEndPos = new Vector3[10];
            TensLuckDrawEffectEndPos = _tensPos;
        }
    }

    public void BeginAwardShow(LuckDrawType _type, bool _oneShot)
    {
        LDType = _type;
        IsOneShot = _oneShot;
        IsEnd = false;
        CardShowEnd = false;

        // Gold draws pass true to the result biz; diamond and Activity pass false, and any other
        // type keeps the default true.
        bool brayDraw = true;
        switch (_type)
        {
            case LuckDrawType.gold:
                brayDraw = true;
                break;
            case LuckDrawType.diamond:
                brayDraw = false;
                break;
            case LuckDrawType.Activity:
                brayDraw = false;
                break;
        }
        
        LuckDrawResultBiz luckDrawResultBiz = new LuckDrawResultBiz(lucdDrawBiz,
            brayDraw, !_oneShot, AwardItemList);
        Singleton<UIWindowController>.Instance.OpenWindowSync("LuckDrawResultWin", luckDrawResultBiz);

        List<Vector3> posList = new List<Vector3>();
        Transform[] tensTransArr = LuckDrawStateMachine.Instance.effectStartPointTenShot;
        for (int i=0; i<tensTransArr.Length; i++)
        {
            posList.Add(tensTransArr[i].position);
        }

        SetLuckDrawEffectStartPos(LuckDrawStateMachine.Instance.effectStartPointOneShot.position, posList.ToArray());

        StartSignleItemShow(1);
    }

    private void StartSignleItemShow(int _index)
    {
        nextItemIndex = _index + 1;

        LuckDrawEffectFlyCtrl effectFly = LuckDrawEffectFlyCtrlMgr.RequireLuckDrawEffectFly();

        if (!IsOneShot)
        {
            // _index is 1-based, so item 1 reads slot 0 of the ten-shot arrays.
            Vector3 endPos = TensLuckDrawEffectEndPos[_index - 1];
            effectFly.transform.position = TensLuckDrawEffectStartPos[_index - 1];

            effectFly.StartUp(LDType, endPos, OnSignleItemShowEnd);
        }
        else
        {
            Vector3 endPos = OnceLuckDrawEffectEndPos;
            effectFly.transform.position = OnceLuckDrawEffecStartPos;

            effectFly.StartUp(LDType, endPos, OnSignleItemShowEnd);
        }
    }

    private void OnSignleItemShowEnd()
    {
        if (singleAwardLightingEffectEnd != null)
        {
            // nextItemIndex - 1 is the item whose effect just finished.
            singleAwardLightingEffectEnd(nextItemIndex - 1, IsOneShot);
        }

        if (IsOneShot)
        {
            IsEnd = true;
        }
        else if (nextItemIndex > 10)
        {
            IsEnd = true;
        }

        if (!IsEnd)
        {
            // A listener may set awardShowPause during the event above; the chain then stops here
            // and PlayHeroShowComplete resumes it.
            if (!awardShowPause)
            {
                StartSignleItemShow(nextItemIndex);
            }
        }
        else
        {
            if (!awardShowPause)
            {
                if (awardShowEnd != null)
                    awardShowEnd(nextItemIndex, IsOneShot);
            }
        }

    }

    /// <summary>
    /// Clears the pause and either continues with the pending item or, if the show had already
    /// ended, raises the end event that was held back.
    /// </summary>
    private void PlayHeroShowComplete()
    {
        awardShowPause = false;
        if (!IsEnd)
        {
            StartSignleItemShow(nextItemIndex);
        }
        else
        {
            if (awardShowEnd != null)
                awardShowEnd(nextItemIndex, IsOneShot);
        }        
    }

    private void OnStopHeroShow(params object[] _objects)
    {
        PlayHeroShowComplete();
    }
}
