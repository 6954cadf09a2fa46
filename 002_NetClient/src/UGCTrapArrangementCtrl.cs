/*
 * Drives a paged bar of eight trap cards, plus a class button and a three-way toggle list for all,
 * trap and turret. OnInitGUI must run first to find the buttons, toggles and card slots. InitCtrl
 * then wires listeners, hooks every trap's TrapStateChangeEvent and subscribes to
 * UGCBiz.mCurSelectedTrapType, and UnInitGUI removes the listeners and disposes the subscriptions.
 * Picking a toggle sets the type on UGCBiz, and the subscription brings control back to
 * OnCurSelectedTrapTypeChange, which returns to the first page and repaints through ShowFrame.
 * mOpen and mCurToggleIndex hold the toggle-list state that the animation code shares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UGCTrapArrangementCtrl : MonoBehaviour
{
    /// <summary>
    /// Number of card slots per page; it is also the size of mTrapItemCtrlArr and the stride
    /// ShowFrame uses to page.
    /// </summary>
    const int TRAP_NUM = 8;

    protected List<IDisposable> subscribe = new List<IDisposable>();

    private GameObject mGoTrapListRoot;

    private UnityEngine.UI.Button mBtnClass;
    private UnityEngine.UI.Button mBtnLeft;
    private UnityEngine.UI.Button mBtnRight;

    private Toggle[] mToggles = new Toggle[3];

    private GameObject mGoAll;
    private GameObject mGoTrap;
    private GameObject mGoTurrent;
    private GameObject mGoToggleList;
    private GameObject mGoToggleLeftArr;
    private GameObject mGoToggleRightArr;

    private bool mOpen = false;

    private UGCBiz mUGCBiz;

    private UGC_BUILDING_TYPE mTrapType = UGC_BUILDING_TYPE.TYPE_NONE;

    private GameObject mGoToggleListRoot;

    /// <summary>
    /// Local Y of the raised toggle list; mOriginalTogglePos is the lowered position.
    /// </summary>
    private float mToggleUp = -92f;
    private float mUpPosY;
    private float mDownPosY;

    private Vector3 mOriginalTogglePos = new Vector3(-9,-386f,0);

    private int mCurToggleIndex = 0;

    private UGCTrapItemCtrl[] mTrapItemCtrlArr = new UGCTrapItemCtrl[TRAP_NUM];
    /// <summary>
    /// Zero-based page number. The arrow buttons change it by one, and ShowFrame hides each arrow
    /// at its end.
    /// </summary>
    private int mCurFrameIndex = 0;

    public void OnInitGUI()
    {
        // The toggle list and class button are found under the parent object, while the card list
        // is under this object.
        mGoToggleList = transform.parent.Find("Go_ToggleList").gameObject;
        mGoToggleListRoot = mGoToggleList.transform.Find("Go_ToggleList").gameObject;
        mGoTrapListRoot = transform.Find("Go_ScrollRect/Go_BuildingItemList").gameObject;

        mBtnClass = UGUITool.GetChildControl<UnityEngine.UI.Button>(transform.parent.gameObject, "Btn_Class");
        mBtnLeft = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Btn_Arrow_L");
        mBtnRight = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Btn_Arrow_R");

        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i] = UGUITool.GetChildControl<UnityEngine.UI.Toggle>(mGoToggleList, "Go_ToggleList/Toggle_" + i);
        }
        mGoAll = mBtnClass.transform.Find("Go_All").gameObject;
        mGoTrap = mBtnClass.transform.Find("Go_Trap").gameObject;
        mGoTurrent = mBtnClass.transform.Find("Go_Turrent").gameObject;
        mGoToggleLeftArr = mBtnClass.transform.Find("Img_Adorn_ALL_L").gameObject;
        mGoToggleRightArr = mBtnClass.transform.Find("Img_Adorn_ALL_R").gameObject;

        // Slots are looked up by one-based names, from Go_UGCCardSettingItem1 to
        // Go_UGCCardSettingItem8, and stored at zero-based indices.
        for (int i = 0; i < TRAP_NUM; i++)
        {
            mTrapItemCtrlArr[i] = UGUITool.GetChildControl<UGCTrapItemCtrl>(mGoTrapListRoot, "Go_UGCCardSettingItem" + (i + 1));
        }
    }

    public void UnInitGUI()
    {
        UGUITool.DisposeSubscribeList(subscribe);
        mBtnClass.onClick.RemoveAllListeners();
        mBtnLeft.onClick.RemoveAllListeners();
        mBtnRight.onClick.RemoveAllListeners();
        mToggles[0].onValueChanged.RemoveAllListeners();
        mToggles[1].onValueChanged.RemoveAllListeners();
        mToggles[2].onValueChanged.RemoveAllListeners();
    }

    public void InitCtrl(UGCBiz biz)
    {
        mBtnClass.onClick.AddListener(BtnClass_OnClick);
        mBtnLeft.onClick.AddListener(BtnLeft_OnClick);
        mBtnRight.onClick.AddListener(BtnRight_OnClick);

        mToggles[0].onValueChanged.AddListener(OnToggleAll);
        mToggles[1].onValueChanged.AddListener(OnToggleTrap);
        mToggles[2].onValueChanged.AddListener(OnToggleTurrent);

        mUGCBiz = biz;
        BoUGCItem boUGCItem = mUGCBiz.GetBoUGCItem();
        List<UGCItemTrap> itemArr = boUGCItem.GetAllTrap(UGCItemSelectType.All);
        // Every trap, active or not, gets the callback, so a state change on any of them repaints
        // the page.
        for (int seat = 0; seat < itemArr.Count; seat++)
        {
            itemArr[seat].TrapStateChangeEvent = OnTrapStateChange;
        }

        mTrapType = UGC_BUILDING_TYPE.TYPE_NONE;
        // If the list was left raised, one call to the animation lowers it and clears mOpen.
        if (mOpen)
        {
            PlayToggleAni();
        }

        subscribe.Add(mUGCBiz.mCurSelectedTrapType.Subscribe(x => { OnCurSelectedTrapTypeChange(x); }));
    }

    private void ClearChild()
    {
        int childCount = mGoTrapListRoot.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            UnityEngine.GameObject.Destroy(mGoTrapListRoot.transform.GetChild(i).gameObject);
        }
    }

    private void BtnClass_OnClick()
    {
        SwithToggle();
    }

    private void BtnLeft_OnClick()
    {
        mCurFrameIndex--;
        ShowFrame();
    }

    private void BtnRight_OnClick()
    {
        mCurFrameIndex++;
        ShowFrame();
    }

    /// <summary>
    /// Each toggle handler acts only when its toggle turns on. It records the index, flips the list
    /// (which closes it if open), sets the type on UGCBiz and clears the selected trap with -1.
    /// </summary>
    private void OnToggleAll(bool val)
    {
        if(val)
        {
            mCurToggleIndex = 0;
            SwithToggle();
            mUGCBiz.SetCurSelectedTrapType(UGC_BUILDING_TYPE.TYPE_NONE);
            mUGCBiz.SetCurSelectedTrap(-1);
        }
    }

    private void OnToggleTrap(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 1;
            SwithToggle();
            mUGCBiz.SetCurSelectedTrapType(UGC_BUILDING_TYPE.TYPE_TRAP);
            mUGCBiz.SetCurSelectedTrap(-1);
        }
    }

    private void OnToggleTurrent(bool val)
    {
        if (val)
        {
            mCurToggleIndex = 2;
            SwithToggle();
            mUGCBiz.SetCurSelectedTrapType(UGC_BUILDING_TYPE.TYPE_TURRENT);
            mUGCBiz.SetCurSelectedTrap(-1);
        }
    }

    private void SwithToggle()
    {
        PlayToggleAni();
    }

    /// <summary>
    /// Shows all three toggles except the current one, then moves the list root over 0.5 s with a
    /// spring ease to whichever position mOpen does not currently hold, and flips mOpen.
    /// mCurToggleIndex must be between 0 and 2.
    /// </summary>
    private void PlayToggleAni()
    {
        for (int i = 0; i < 3; i++)
        {
            mToggles[i].gameObject.SetActive(true);            
        }
        mToggles[mCurToggleIndex].gameObject.SetActive(false);
        if (mOpen)
        {
            iTween.MoveTo(mGoToggleListRoot, iTween.Hash("position", mOriginalTogglePos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.spring));
            mOpen = false;
        }
        else
        {
            iTween.MoveTo(mGoToggleListRoot, iTween.Hash("position", mOriginalTogglePos.SetY(mToggleUp), "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.spring));
            mOpen = true;
        }
    }

    /// <summary>
    /// Resets to page 0 and repaints, then shows only the class icon that matches the type. The
    /// side arrow decorations appear only for TYPE_NONE, and any other type value leaves every icon
    /// hidden.
    /// </summary>
    private void OnCurSelectedTrapTypeChange(UGC_BUILDING_TYPE type)
    {
        mTrapType = type;
        mCurFrameIndex = 0;
        ShowFrame();

        mGoAll.SetActive(false);
        mGoTrap.SetActive(false);
        mGoTurrent.SetActive(false);
        mGoToggleLeftArr.SetActive(false);
        mGoToggleRightArr.SetActive(false);

        switch (type)
        {
            case UGC_BUILDING_TYPE.TYPE_NONE:
                mGoAll.SetActive(true);
                mGoToggleLeftArr.SetActive(true);
                mGoToggleRightArr.SetActive(true);
                break;
            case UGC_BUILDING_TYPE.TYPE_TRAP:
                mGoTrap.SetActive(true);
                break;
            case UGC_BUILDING_TYPE.TYPE_TURRENT:
                mGoTurrent.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Builds the page from active traps. They are filtered by tileType unless the type is
    /// TYPE_NONE, and then kept only if mCanSetNum is above 0.
    /// </summary>
    private void ShowFrame()
    {
        BoUGCItem boUGCItem = mUGCBiz.GetBoUGCItem();
        List<UGCItemTrap> itemArr = boUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);

        List<UGCItemTrap> selectedtrapArr = new List<UGCItemTrap>();

        if(mTrapType == UGC_BUILDING_TYPE.TYPE_NONE)
        {
            selectedtrapArr.AddRange(itemArr);
        }
        else
        {
            for (int i = 0; i < itemArr.Count; i++)
            {
                RefUGCTrap refUGCTrap = itemArr[i].GetRefData();
                if (refUGCTrap.tileType == mTrapType)
                {
                    selectedtrapArr.Add(itemArr[i]);
                }
            }
        }        

        List<UGCItemTrap> showtrapArr = new List<UGCItemTrap>();
        for (int i = 0; i < selectedtrapArr.Count; i++)
        {
            if (selectedtrapArr[i].mCanSetNum.Value > 0)
            {
                showtrapArr.Add(selectedtrapArr[i]);
            }
        }

        int count = showtrapArr.Count;

        // Example with 19 shown traps on page 2: start is 16, end is 24 and real end is 19. Slots
        // 0 to 2 are filled, and itemIndex stops at 19, which equals count, so the right arrow
        // hides. The last loop then hides slots 3 to 7.
        int startItemIndex = mCurFrameIndex * TRAP_NUM;
        int endItemIndex = startItemIndex + TRAP_NUM;
        int realEndItemIndex = Mathf.Min(endItemIndex, count);
        int itemIndex = startItemIndex;
        for (; itemIndex < realEndItemIndex; itemIndex++)
        {
            mTrapItemCtrlArr[itemIndex % TRAP_NUM].gameObject.SetActive(true);
            // The modulo maps the item index to its slot on this page; the card's InitCtrl rebinds
            // the slot to the trap and resubscribes it.
            mTrapItemCtrlArr[itemIndex % TRAP_NUM].InitCtrl(showtrapArr[itemIndex], mUGCBiz);
        }

        if (startItemIndex == 0)
        {
            mBtnLeft.gameObject.SetActive(false);
        }
        else
        {
            mBtnLeft.gameObject.SetActive(true);
        }

        if(itemIndex == count)
        {
            mBtnRight.gameObject.SetActive(false);
        }
        else
        {
            mBtnRight.gameObject.SetActive(true);
        }

        for (; itemIndex < endItemIndex; itemIndex++)
        {
            mTrapItemCtrlArr[itemIndex % TRAP_NUM].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Any trap state change repaints from page 0 with the current type.
    /// </summary>
    private void OnTrapStateChange()
    {
        OnCurSelectedTrapTypeChange(mTrapType);
    }
}
