/*
 * Shows arena sweep rewards with animation. Each update of the biz's swipe data list reuses pooled
 * item objects, or instantiates new ones from the prefab, and hides the extras. The items then
 * scale in one after another, and every completed step scrolls the list root up so that new rows
 * stay visible. When the last step finishes, the complete button appears. Two clicks within one
 * second skip straight to the final layout. The MopupItemAniEnd message is registered in OnPreOpen
 * and unregistered in OnPreClose, so both must stay paired.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ArenaMopupWin : UIBaseWindow,IPointerClickHandler
{
    Button mBtnComplete;
    GameObject mGoBonusListRoot;
    RectTransform mGoListRectTrans;
    /// <summary>
    /// Pool of every item instantiated so far, reused across data updates until OnPreClose clears
    /// it.
    /// </summary>
    List<GameObject> mGoSwipeItemList = new List<GameObject>();
    /// <summary>
    /// The items in use for the current data, in display order.
    /// </summary>
    List<GameObject> mGoBonusList = new List<GameObject>();
    /// <summary>
    /// One-based step counter for OnAnimaComplete; OnPreOpen resets it to 1.
    /// </summary>
    int index = 1;
    /// <summary>
    /// The scroll offset already applied, so each step moves only by the difference.
    /// </summary>
    float lastdeltaY = 0;
    /// <summary>
    /// -1 means no earlier click, and Time.time + 1 is never under 1, so a first click never
    /// triggers the skip.
    /// </summary>
    float mLastClickTime = -1F;
    private bool mAniComplete = false;
    AsyncArenaBiz mAsyncArenaBiz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mBtnComplete = UGUITool.GetChildControl<Button>(this.gameObject, "Go_Mopup/Btn_Complete");
        mGoBonusListRoot = transform.Find("Go_Mopup/Go_List/Go_Bonus").gameObject;
        mGoListRectTrans = UGUITool.GetChildControl<RectTransform>(this.gameObject, "Go_Mopup/Go_List");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        mGoBonusListRoot.transform.localPosition = Vector3.zero;
        index = 1;
        lastdeltaY = 0;
        MsgSender.RegisterMsg(SendType.MopupItemAniEnd, OnAnimaComplete);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        mBtnComplete.onClick.AddListener(OnBtn_Complete);
    }
    protected override void OnPreClose()
    {
        mBtnComplete.onClick.RemoveAllListeners();
        // childCount is cached before the loop. Destroy is deferred to the end of the frame, so
        // GetChild(i) stays valid throughout.
        for (int i = 0, max = mGoBonusListRoot.transform.childCount; i < max; i++)
        {
            Destroy(mGoBonusListRoot.transform.GetChild(i).gameObject);
        }
        mGoSwipeItemList.Clear();
        MsgSender.UnregisterMsg(SendType.MopupItemAniEnd, OnAnimaComplete);
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        mAsyncArenaBiz = windowBiz as AsyncArenaBiz;
        subscribe.Add(mAsyncArenaBiz.mAsyncArenaSwipeDataList.Subscribe(x => OnAsyncArenaSwipeData(x)));
    }
    void OnAsyncArenaSwipeData(List<SwipeData> swipeDataList)
    {
        mGoBonusList.Clear();
        int i = 0;
        for (i = 0; i < swipeDataList.Count; i++)
        {
            GameObject mGoBonusItem = null;
            // Pool item i is reused if it exists; otherwise a new one is created. With a pool of 5
            // and 3 entries, items 0 to 2 are reused and 3 to 4 are hidden by the loop below.
            if (mGoSwipeItemList.Count > i)
            {
                mGoBonusItem = mGoSwipeItemList[i];

            }
            else
            {
                GameObject mGoItemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_AsyncArenaSwipeBonusItem");
                mGoBonusItem = Instantiate(mGoItemPrefab);
                mGoSwipeItemList.Add(mGoBonusItem);
               
            }
            mGoBonusItem.SetActive(true);
            mGoBonusItem.GetComponent<AsyncArenaSwipeBonusItem>().InitWnd(swipeDataList[i]);
            mGoBonusList.Add(mGoBonusItem);

        }
        for (; i < mGoSwipeItemList.Count; i++)
        {
            mGoSwipeItemList[i].SetActive(false);
        }
        // Click and animation state is reset, and the complete button hidden, before each new
        // animation run.
        mLastClickTime = -1;
        mAniComplete = false;
        mBtnComplete.gameObject.SetActive(false);
        OnShowEffect();
    }
    void OnBtn_Complete()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ArenaMopupWin");
    }
    void OnShowEffect()
    {
        for (int i = 0; i < mGoBonusList.Count; i++)
        {
            mGoBonusList[i].transform.localScale = Vector3.zero;
            mGoBonusList[i].transform.SetParent(mGoBonusListRoot.transform);
            mGoBonusList[i].transform.localPosition = Vector3.zero;
            // Item i starts after 0.5 * i seconds and scales for 0.5 seconds, so the third item
            // runs from 1.0 to 1.5 seconds. iTween's oncomplete calls the named method on the
            // tweened item by default.
            iTween.ScaleTo(mGoBonusList[i], iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.linear,
                    "delay", 0.5f * i,
                    "oncomplete", "OnAnimaComplete"));
        }
    }
    void OnAnimaComplete(params object[] _objs)
    {
        float rect = mGoListRectTrans.rect.height;
        // Each row is treated as 180 units tall. For a list 500 high, step 1 gives -140 (no move),
        // step 2 gives 40 (moves by 40), and step 3 gives 220 (moves by 180 more).
        float deltay = (index + 1) * 180 - rect;
        RectTransform trans= mGoBonusListRoot.GetComponent<RectTransform>();
        if (deltay > 0 && index < mGoBonusList.Count)
        {
            trans.localPosition += new Vector3(0, deltay - lastdeltaY, 0);
            lastdeltaY = deltay;
        }
        else if(index == mGoBonusList.Count)
        {
            mAniComplete = true;
            mBtnComplete.gameObject.SetActive(true);
        }
        index++;       
    }

    public  void OnPointerClick(PointerEventData eventData)
    {
        // The interaction is reported on every click, before the skip check.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        if (mAniComplete)
        {
            return;
        }
        float nowTime = Time.time;
        if ((nowTime - mLastClickTime) < 1.0F)
        {
            mAniComplete = true;
            for (int i = 0; i < mGoBonusList.Count; i++)
            {
                mGoBonusList[i].transform.localScale = Vector3.one;
                // Each item is forced to full scale and its tween stopped, so no further staggered
                // steps run.
                iTween.Stop(mGoBonusList[i]);
            }
            // Jumps straight to the overflow of (count + 1) * 180 over the list height, never below zero.
            float deltay = Mathf.Max(0, (mGoBonusList.Count + 1) * 180 - mGoListRectTrans.rect.height);
            RectTransform trans = mGoBonusListRoot.GetComponent<RectTransform>();
            trans.localPosition = new Vector3(0, deltay, 0);
            mBtnComplete.gameObject.SetActive(true);
        }
        else
        {
            mLastClickTime = nowTime;
        }
    }

}
