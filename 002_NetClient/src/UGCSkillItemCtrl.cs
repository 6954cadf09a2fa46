/*
 * Controls one skill slot in the UGC editor, and its behaviour depends on its UGCItemCtrlState.
 * InitCtrl binds the skill and UGCBiz and subscribes to the selected-item and edited-item streams.
 * Normal slots can be dragged, rise when selected and toggle selection on click. DragTarget slots
 * wobble while a skill is being edited, swap skills through SwitchSkillId on a click, and in
 * Update record themselves as the drop target under the pointer. Dragging creates a DragDuration
 * copy that ignores raycasts, View slots ignore selection and clicks, and the end of a drag swaps
 * with whatever target was recorded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FMODUnity;
using UniRx;

public class UGCSkillItemCtrl : MonoBehaviour, IPointerClickHandler
{

    private GameObject mGoSelected;

    private Image mImgSkillIcon;
    private Image mImgSkillFrame;
    private Image mImgLevelBg;

    private Text mTxtLevel;

    private GameObject mGoRoundBase;

    private PingPongRotation mPingPongRot;

    private UGCItemCtrlState mCtrlState;

    private int mBindSkillId;

    private UGCBiz mUGCBiz;

    /// <summary>
    /// Records whether the slot is raised, so PopUp and Reset start a spring only when the state
    /// actually changes.
    /// </summary>
    private bool mUp;

    /// <summary>
    /// Local y positions for the resting and raised slot; PopUp and Reset spring between them,
    /// keeping x and z.
    /// </summary>
    private float mOriginalPosY = -103f;

    private float mPopUpPosY = -80f;

    private DragAndDropItem mDragAndDropItemCtrl;

    private RectTransform mRectTrans;

    protected List<IDisposable> subscribe = new List<IDisposable>();
    private BoUGCItem mBoUGCItem;

    private UGCItemGlobalSkill mBindUGCItemGlobalSkill;

    void Awake()
    {
        mGoSelected = transform.Find("Go_Selected").gameObject;
        mGoRoundBase = transform.Find("Img_RoundNumbase").gameObject;

        mImgSkillIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        mImgLevelBg = UGUITool.GetChildControl<Image>(gameObject, "Img_LevelBg");
        mImgSkillFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_CardFrame");
        mTxtLevel = UGUITool.GetChildControl<Text>(gameObject, "Img_Levelbase/Txt_Level");

        mPingPongRot = GetComponent<PingPongRotation>();

        mDragAndDropItemCtrl = GetComponent<DragAndDropItem>();
        mRectTrans = GetComponent<RectTransform>();
        // The drag callbacks are registered once here, and dragging stays off until InitCtrl
        // enables it for Normal slots.
        mDragAndDropItemCtrl.InitCtrl(OnBeginDrag, OnEndDrag);
        mDragAndDropItemCtrl.enabled = false;

        mGoRoundBase.SetActive(false);
    }

    public void InitCtrl(UGCItemCtrlState ctrlState, int skillId, UGCBiz ugcBiz, BoUGCItem boUGCItem)
    {

        mUGCBiz = ugcBiz;
        mCtrlState = ctrlState;
        mBindSkillId = skillId;
        mBoUGCItem = boUGCItem;

        // mBoUGCItem must contain this skill id; the returned item supplies the display data and
        // is what this slot reports as selected, edited or targeted.
        mBindUGCItemGlobalSkill = mBoUGCItem.GetGlobalSkillById(skillId);
        RefUGCGlobalSkill skillData = mBindUGCItemGlobalSkill.GetRefData();

        RefIcon.SetSprite(mImgSkillIcon, skillData.Icon);
        // The frame sprite name is built from the rarity, so skillRare 3 gives
        // "Adorn_Outer_edgeFrame_03".
        RefIcon.SetSprite(mImgSkillFrame, string.Format("Adorn_Outer_edgeFrame_0{0}", skillData.skillRare));
        mTxtLevel.text = "Lv." + mBindUGCItemGlobalSkill.GetItemLevel();
        mTxtLevel.color = Constant.CardFontQualityColor[skillData.skillRare];
        mImgLevelBg.color = Constant.CardQualityColor[skillData.skillRare];


        // Old subscriptions are dropped first, so re-initialising a slot does not handle each
        // change twice.
        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(mUGCBiz.mCurSelectedUGCItem.Subscribe(
            x =>
            {
                OnCurSelectedUGCItemChange(x);
            }
            ));

        subscribe.Add(mUGCBiz.mCurEditUGCItem.Subscribe(
            x =>
            {
                OnCurEditUGCItemChange(x);
            }
            ));


        if (ctrlState == UGCItemCtrlState.Normal)
        {
            mDragAndDropItemCtrl.enabled = true;
        }
        else
        {
            mDragAndDropItemCtrl.enabled = false;
        }

        // View slots hide the selection marker once; their selection handler returns early, so it
        // stays hidden.
        if (ctrlState == UGCItemCtrlState.View)
        {
            mGoSelected.SetActive(false);
        }

    }

    void OnEnable()
    {
        // Wobble always starts off when enabled; only OnCurEditUGCItemChange turns it on.
        mPingPongRot.enabled = false;
    }

    void OnDisable()
	{
        // Subscriptions end here, so a slot that is disabled and enabled again gets no updates
        // until InitCtrl runs again; any running spring is also stopped.
        UGUITool.DisposeSubscribeList(subscribe);
        var position = gameObject.GetComponent<SpringPosition>();
        if (position != null)
        {
            position.enabled = false;
        }
        
    }

    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    /// <summary>
    /// The copy is parented under the enclosing window and ignores raycasts, so pointer hits reach
    /// the target slots below it; marking this skill as edited sets DragTarget slots wobbling.
    /// </summary>
    public void OnBeginDrag()
    {
        UIBaseWindow uiWnd = UGUITool.FindInParents<UIBaseWindow>(gameObject);
        DragAndDropMgr.SetDragItemParent(uiWnd.gameObject);
        GameObject skillItemTemplate = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCSkillItem", false, true);
        GameObject skillItemGO = GameObject.Instantiate(skillItemTemplate);
        UGUITool.SetParentEx(DragAndDropMgr.GetDragItemParent().transform, skillItemGO.transform);
        skillItemGO.GetComponent<UGCSkillItemCtrl>().InitCtrl(UGCItemCtrlState.DragDuration, mBindSkillId, mUGCBiz, mBoUGCItem);
        UGUITool.IgnoreRaycast(skillItemGO);

        DragAndDropMgr.StartDrag(skillItemGO);
        mUGCBiz.SetCurEditId(mBindUGCItemGlobalSkill);
        MsgSender.SendMsg(SendType.UGCCardStartDrag, null);
    }

    public void OnEndDrag()
    {
        // A swap happens only while a drag is active and a DragTarget slot has recorded a skill as
        // target; selection then moves to the dragged skill, and the drag always ends and the end
        // message is always sent.
        UGCItem targetUGCItem = DragAndDropMgr.GetTargetUGCItem();
        if (DragAndDropMgr.CheckInDrag() && targetUGCItem is UGCItemGlobalSkill)
        {
            mUGCBiz.SwitchSkillId(targetUGCItem.GetItemId(), mBindSkillId);
            mUGCBiz.SetCurEditId(null);
            mUGCBiz.SetCurSelectedUGCItem(mBindUGCItemGlobalSkill);
        }

        DragAndDropMgr.EndDrag();
        MsgSender.SendMsg(SendType.UGCCardEndDrag, null);
    }


    private void OnCurSelectedUGCItemChange(UGCItem ugcItem)
    {
        if (mCtrlState == UGCItemCtrlState.View)
        {
            return;
        }

        // The floating drag copy ignores selection, so it never shows the marker or springs.
        if (mCtrlState == UGCItemCtrlState.DragDuration)
        {
            return;
        }

        if (ugcItem is UGCItemGlobalSkill && mBindSkillId == ugcItem.GetItemId())
        {
            mGoSelected.SetActive(true);
        }
        else
        {
            mGoSelected.SetActive(false);
        }

        // Only Normal slots move up or down on selection.
        if (mCtrlState == UGCItemCtrlState.Normal)
        {
            if (ugcItem is UGCItemGlobalSkill && mBindSkillId == ugcItem.GetItemId())
            {
                PopUp();
            }
            else
            {
                Reset();
            }
        }        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (mCtrlState == UGCItemCtrlState.View)
        {
            return;
        }
        
        // Clicking a target while a skill is being edited swaps that skill into this slot and
        // clears both selection and edit; otherwise it just selects this slot.
        if (mCtrlState == UGCItemCtrlState.DragTarget)
        {
            UGCItem curEditUGCItem = mUGCBiz.mCurEditUGCItem.Value;
            if (curEditUGCItem is UGCItemGlobalSkill)
            {
                mUGCBiz.SwitchSkillId(mBindSkillId, curEditUGCItem.GetItemId());
                mUGCBiz.SetCurEditId(null);
                mUGCBiz.SetCurSelectedUGCItem(null);
            }
            else
            {
                mUGCBiz.SetCurSelectedUGCItem(mBindUGCItemGlobalSkill);
                mUGCBiz.SetCurEditId(null);
            }
        }
        else if (mCtrlState == UGCItemCtrlState.Normal)
        {
            // Clicking the already selected skill clears selection and edit; any other click
            // selects this skill and marks it as edited, which starts the wobble on targets.
            UGCItem curSelectedItem = mUGCBiz.GetCurSelectedUGCItem();
            if (curSelectedItem is UGCItemGlobalSkill && curSelectedItem.GetItemId() == mBindSkillId)
            {
                mUGCBiz.SetCurSelectedUGCItem(null);
                mUGCBiz.SetCurEditId(null);
            }
            else
            {
                mUGCBiz.SetCurSelectedUGCItem(mBindUGCItemGlobalSkill);
                mUGCBiz.SetCurEditId(mBindUGCItemGlobalSkill);
            }
        }
        // Plays for every click that is not in a View slot.
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_selectcard");
    }

    private void OnCurEditUGCItemChange(UGCItem ugcItem)
    {        
        // Reads the current value from UGCBiz instead of the handler's argument.
        UGCItem curEditItem = mUGCBiz.GetCurEditUGCItem();
        if (mCtrlState == UGCItemCtrlState.DragTarget && curEditItem is UGCItemGlobalSkill)
        {
            mPingPongRot.enabled = true;
        }
        else
        {
            mPingPongRot.enabled = false;
            // Rotation is reset so a stopped wobble does not leave the slot tilted.
            transform.localRotation = Quaternion.identity;
        }
    }

   
    private void PopUp()
    {
        if (!mUp)
        {            
            Vector3 pos = transform.GetComponent<RectTransform>().localPosition;
            var position = SpringPosition.Begin(gameObject, new Vector3(pos.x, mPopUpPosY, pos.z), 0.1f, false);
            mUp = true;
        }
    }

    private void Reset()
    {
        if (mUp)
        {
            Vector3 pos = transform.GetComponent<RectTransform>().localPosition;
            var position = SpringPosition.Begin(gameObject, new Vector3(pos.x, mOriginalPosY, pos.z), 0.1f, false);
            mUp = false;
        }
    }

    /// <summary>
    /// 拖拽中鼠标位于该物体的区域范围内（rect区域）时 设置卡牌拖拽的目标为当前这个物体
    /// 当现在的鼠标位置不在这个物体的区域范围内 则取消这个物体设定的拖拽目标（非这个物体设置的拖拽目标不受影响）
    /// </summary>
    void Update()
    {
        // Only target slots take part in drop detection, and only while a drag is active.
        if (mCtrlState != UGCItemCtrlState.DragTarget)
        {
            return;
        }

        if (!DragAndDropMgr.CheckInDrag())
        {
            return;
        }

        UGCItem targetUGCItem = DragAndDropMgr.GetTargetUGCItem();
        if (RectTransformUtility.RectangleContainsScreenPoint(mRectTrans, Input.mousePosition, CameraManager.UGUICamera))
        {            
            // Compared by id only, and set only when it differs, so the manager is not updated
            // every frame while the pointer stays over the slot.
            if (targetUGCItem == null || targetUGCItem.GetItemId() != mBindSkillId)
            {
                DragAndDropMgr.SetTargetUGCItem(mBindUGCItemGlobalSkill);
            }
        }
        else
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(mRectTrans, Input.mousePosition, CameraManager.UGUICamera) 
                == false)
            {
                // The target is cleared only when it is this slot's skill, so a target set by
                // another slot is left alone.
                if ((targetUGCItem is UGCItemGlobalSkill)
                    && (targetUGCItem.GetItemId() == mBindSkillId)
                    )
                {
                    DragAndDropMgr.SetTargetUGCItem(null);
                }
            }
        }               
    }

}
