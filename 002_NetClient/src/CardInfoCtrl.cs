/*
 * Drives one card slot in the UGC card-setting screen, in the UGCItemCtrlState modes View, Normal,
 * DragSource, DragTarget and DragDuration. RefreshCardInfo binds a card id, draws its level,
 * rarity colours, round count and icon, and subscribes to UGCBiz's selected and edit item streams.
 * Normal slots toggle selection on click and rise when selected. DragSource slots start a drag by
 * spawning a DragDuration copy. DragTarget slots claim the drop slot under the pointer each frame
 * and wiggle while a card is being edited. InitCtrl must come before RefreshCardInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using UniRx;
using FMODUnity;

public class CardInfoCtrl : MonoBehaviour, IPointerClickHandler
{
#region 父物体组件
	private GameObject mGoSelected;
	private Text mTxtLevel;
	private Text mTxtRoundNum;
	private Image mImgIcon;

	private Image mImgCardFrame;
	private Image mImgLevelBg;

	private PingPongRotation mPingPongRot;
	/// <summary>
	/// A value of zero or below means an empty slot; RefreshCardInfo hides the card widgets for it.
	/// </summary>
	private int mBindCardId = 0;
	private UGCBiz mUGCBiz;

	GameObject mGoImgLevelbase;
	GameObject mGoImgRoundNumbase;
	/// <summary>
	/// Records whether the card is raised, so PopUp and Reset each start a spring only when the
	/// state actually changes.
	/// </summary>
	private bool mUp = false;
	private DragAndDropItem mDragAndDropItemCtrl;
	private RectTransform mRectTrans;
	private BoUGCItem mBoUGCItem;

	private UGCItemCard mBindUGCItemCard;

	protected List<IDisposable> subscribe = new List<IDisposable>();

	/// <summary>
	/// These are the local Y values of a resting card and a raised one; PopUp lifts the card 23
	/// units, from -103 to -80.
	/// </summary>
	private float mOriginalPosY = -103f;
	private float mPopUpPosY = -80f;

	private UGCItemCtrlState m_CtrlState;
	public UGCItemCtrlState mCtrlState
	{
		get
		{
			return m_CtrlState;
		}
		set
		{
			m_CtrlState = value;
		}
	}

#endregion

#region MonoBehaviour
	private void Awake ()
	{
		mGoSelected = transform.Find("Go_Selected").gameObject;
		mImgIcon = UGUITool.GetChildControl<Image>(gameObject,"Img_Icon");
		mImgLevelBg = UGUITool.GetChildControl<Image>(gameObject,"Img_LevelBg");
		mImgCardFrame = UGUITool.GetChildControl<Image>(gameObject,"Img_CardFrame");
		mTxtLevel = UGUITool.GetChildControl<Text>(gameObject,"Img_Levelbase/Txt_Level");
		mTxtRoundNum = UGUITool.GetChildControl<Text>(gameObject,"Img_RoundNumbase/Txt_RoundNum");

		mGoImgLevelbase = transform.Find("Img_Levelbase").gameObject;
		mGoImgRoundNumbase = transform.Find("Img_RoundNumbase").gameObject;

		mPingPongRot = GetComponent<PingPongRotation>();

		mGoSelected.SetActive(false);

		mRectTrans = GetComponent<RectTransform>();
		mDragAndDropItemCtrl = GetComponent<DragAndDropItem>();
		// The drag component gets its begin and end callbacks here but stays disabled until
		// RefreshCardInfo puts the slot in DragSource state.
		mDragAndDropItemCtrl.InitCtrl(OnBeginDrag,OnEndDrag);
		mDragAndDropItemCtrl.enabled = false;
	}
#endregion MonoBehaviour

	/// <summary>
	/// The slot index this control stands for. OnBeginDrag gives -1 to the floating copy it
	/// creates.
	/// </summary>
	int cardSlotIndex = -1;
	public void InitCtrl(int _cardSlotIndex,UGCBiz ugcBiz,BoUGCItem boUGCItem)
	{
		cardSlotIndex = _cardSlotIndex;
		mUGCBiz = ugcBiz;
		mBoUGCItem = boUGCItem;
	}

	public void RefreshCardInfo(UGCItemCtrlState ctrlState,int cardId)
	{
		mCtrlState = ctrlState;
		mBindCardId = cardId;
		if(mBindCardId > 0)
		{
			mImgIcon.gameObject.SetActiveEx(true);
			mImgCardFrame.gameObject.SetActiveEx(true);
			mImgLevelBg.gameObject.SetActiveEx(true);
			mGoImgLevelbase.SetActiveEx(true);
			mGoImgRoundNumbase.SetActiveEx(true);

			mBindUGCItemCard = mBoUGCItem.GetCardById(cardId);
			RefMosterCard cardData = mBindUGCItemCard.GetRefData();

			mTxtLevel.text = "Lv." + cardData.cardLv;
			// Rarity indexes the colour tables in Constant and also completes the frame sprite
			// name, so rarity 2 gives Adorn_Outer_edgeFrame_02.
			mTxtLevel.color = Constant.CardFontQualityColor[cardData.cardRare];
			mImgLevelBg.color = Constant.CardQualityColor[cardData.cardRare];
			mTxtRoundNum.text = cardData.cardRound.ToString();

			RefIcon.SetSprite(mImgCardFrame,string.Format("Adorn_Outer_edgeFrame_0{0}",cardData.cardRare));
			RefIcon.SetSprite(mImgIcon,cardData.cardIcon);

			UGUITool.DisposeSubscribeList(subscribe);
			subscribe.Add(mUGCBiz.mCurSelectedUGCItem.Subscribe(x => {OnCurSelectedUGCItemChange(x);}));
			subscribe.Add(mUGCBiz.mCurEditUGCItem.Subscribe(x => {OnCurEditUGCItemChange(x);}));
		}
		else
		{
			mGoSelected.SetActiveEx(false);
			mBindUGCItemCard = null;
			
			mImgIcon.gameObject.SetActiveEx(false);
			mImgCardFrame.gameObject.SetActiveEx(false);
			mImgLevelBg.gameObject.SetActiveEx(false);
			mGoImgLevelbase.SetActiveEx(false);
			mGoImgRoundNumbase.SetActiveEx(false);
		}

		// This overrides the round badge set above: the badge shows only on a DragDuration copy,
		// even for a bound card in any other state.
		mGoImgRoundNumbase.SetActiveEx(ctrlState == UGCItemCtrlState.DragDuration);

		// Only DragSource slots can be dragged.
		mDragAndDropItemCtrl.enabled = ctrlState == UGCItemCtrlState.DragSource;
	}

#region Tool
	private void OnEnable()
	{
		mPingPongRot.enabled = false;
	}
	
	private void OnDisable()
	{
		UGUITool.DisposeSubscribeList(subscribe);

		// Turns off any spring started by PopUp or Reset; mUp keeps its value.
		SpringPosition springPos = gameObject.GetComponent<SpringPosition>();
		if(springPos != null)
		{
			springPos.enabled = false;
		}
	}

	private void OnDestroy()
	{
		UGUITool.DisposeSubscribeList(subscribe);
	}
#endregion

#region Drag
	private void OnBeginDrag()
	{
		// The enclosing UIBaseWindow becomes the drag-item parent. The copy is created under it in
		// DragDuration state with slot -1, so it shows the round count and ignores selection
		// changes.
		UIBaseWindow uiWin = UGUITool.FindInParents<UIBaseWindow>(gameObject);
		DragAndDropMgr.SetDragItemParent(uiWin.gameObject);
	
		GameObject cardItem = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_UGCCardSettingItem",false,true);
		GameObject goDrag = GameObject.Instantiate(cardItem);
		UGUITool.SetParentEx(DragAndDropMgr.GetDragItemParent().transform,goDrag.transform);
		goDrag.SetActive(true);
		CardInfoCtrl cardInfoCtrl = goDrag.GetComponent<CardInfoCtrl>();
		cardInfoCtrl.InitCtrl(-1,mUGCBiz,mBoUGCItem);
		cardInfoCtrl.RefreshCardInfo(UGCItemCtrlState.DragDuration,mBindCardId);

		UGUITool.IgnoreRaycast(goDrag);

		DragAndDropMgr.StartDrag(goDrag);

		// The dragged card becomes the biz's edit item. Through OnCurEditUGCItemChange this starts
		// the wiggle on DragTarget slots.
		mUGCBiz.SetCurEditId(mBindUGCItemCard);

		MsgSender.SendMsg(SendType.UGCCardStartDrag);
	}

	private void OnEndDrag()
	{
		UGCItem targetUGCItem = DragAndDropMgr.GetTargetUGCItem();
		int targetSlot = DragAndDropMgr.GetTargetSlot();
		
		// A drop counts only while DragAndDropMgr still reports a drag and a DragTarget slot has
		// claimed a slot index in Update; otherwise the drag just ends.
		if(DragAndDropMgr.CheckInDrag() && targetSlot >= 0)
		{
			// An empty target yields group id 0. An occupied one yields its card id and must pass
			// the current mode's check: dropping card 12 onto slot 3 that holds card 7 in attack
			// mode asks CheckAtkCardReplacable(7, 12) and, if allowed, calls SwitchCardId(7, 12,
			// 3).
			int cardGroupId = -1;
			if(targetUGCItem == null)
			{
				cardGroupId = 0;
			}
			else
			{
				cardGroupId = targetUGCItem.GetItemId();
			}

			if(cardGroupId > 0)
			{
				bool replacable = false;
				UGCCardSettingMode curMode = mUGCBiz.GetCurMode();
				switch(curMode)
				{
				case UGCCardSettingMode.UGCCardSettingAtk:
					replacable = mUGCBiz.CheckAtkCardReplacable(cardGroupId,mBindCardId);
					break;
				case UGCCardSettingMode.UGCCardSettingDef:
					replacable = mUGCBiz.CheckDefCardReplacable(cardGroupId,mBindCardId);
					break;
				}

				if(replacable)
				{
					mUGCBiz.SwitchCardId(targetUGCItem.GetItemId(),mBindCardId,targetSlot);
					mUGCBiz.SetCurEditId(null);
					mUGCBiz.SetCurSelectedUGCItem(mBindUGCItemCard);
				}
				else
				{
					// Shown when a replacement is refused, including in modes other than attack
					// and defence, where replacable stays false.
					GameMessage.TipsMessage(GameMessage.GetLang("LayoutLimitTips"),200f,1f);
				}
			}
			else
			{
				mUGCBiz.SwitchCardId(0,mBindCardId,targetSlot);
				mUGCBiz.SetCurEditId(null);

				mUGCBiz.SetCurSelectedUGCItem(mBindUGCItemCard);
			}
		}
		
		// EndDrag and the end message run on every path, including drops outside any slot.
		DragAndDropMgr.EndDrag();
	
		MsgSender.SendMsg(SendType.UGCCardEndDrag);


	}
#endregion drag

	private void OnCurSelectedUGCItemChange(UGCItem ugcItem)
	{
		// View and DragDuration slots, and empty slots, never change their highlight or position.
		if(mCtrlState == UGCItemCtrlState.View)
			return;

		if(mCtrlState == UGCItemCtrlState.DragDuration)
			return;

		if(mBindCardId <= 0)
			return;

		if(ugcItem is UGCItemCard && mBindCardId == ugcItem.GetItemId())
		{
			mGoSelected.SetActive(true);
		}
		else
		{
			mGoSelected.SetActive(false);
		}
			
		// Only Normal slots move up or down; other states just toggle the selected frame.
		if(mCtrlState == UGCItemCtrlState.Normal)
		{
			if(ugcItem is UGCItemCard && mBindCardId == ugcItem.GetItemId())
			{
				PopUp();
			}
			else
			{
				Reset();
			}
		}

	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if(mCtrlState == UGCItemCtrlState.View)
			return;

		// On a target slot, a card being edited is written into this slot. Otherwise SwitchCardId
		// gets 0 as the new card id, and both selection and edit are cleared.
		if(mCtrlState == UGCItemCtrlState.DragTarget)
		{
			UGCItem curUGCItem = mUGCBiz.GetCurEditUGCItem();
			if(curUGCItem is UGCItemCard)
			{
				mUGCBiz.SwitchCardId(mBindCardId,curUGCItem.GetItemId(),cardSlotIndex);
				mUGCBiz.SetCurEditId(null);
				mUGCBiz.SetCurSelectedUGCItem(curUGCItem);
			}
			else
			{
				mUGCBiz.SwitchCardId(mBindCardId,0,cardSlotIndex);

				mUGCBiz.SetCurSelectedUGCItem(null);
				mUGCBiz.SetCurEditId(null);
			}

		}
		else if(mCtrlState == UGCItemCtrlState.Normal)
		{
			UGCItem curSelectedUGCItem = mUGCBiz.GetCurSelectedUGCItem();
			// Clicking the card that is already selected deselects it. Any other click selects
			// this card and makes it the edit item; on an empty slot both become null.
			if(curSelectedUGCItem is UGCItemCard && mBindCardId == curSelectedUGCItem.GetItemId())
			{
				mUGCBiz.SetCurSelectedUGCItem(null);
				mUGCBiz.SetCurEditId(null);
			}
			else
			{
				mUGCBiz.SetCurSelectedUGCItem(mBindUGCItemCard);
				mUGCBiz.SetCurEditId(mBindUGCItemCard);
			}
		}

		// The sound plays on every click except in View state.
		FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_selectcard");
	}

	private void OnCurEditUGCItemChange(UGCItem ugcItem)
	{
		// Reads the biz's current edit item rather than the pushed value.
		UGCItem curEditUGCItem = mUGCBiz.GetCurEditUGCItem();
		if(mCtrlState == UGCItemCtrlState.DragTarget && curEditUGCItem is UGCItemCard)
		{
			mPingPongRot.enabled = true;
		}
		else
		{
			mPingPongRot.enabled = false;

			// Rotation is reset so the card comes to rest level instead of at the angle the wiggle
			// had reached.
			transform.localRotation = Quaternion.identity;
		}

	}

	private void PopUp()
	{
		if(!mUp)
		{
			Vector3 pos = this.transform.GetComponent<RectTransform>().localPosition;
			SpringPosition.Begin(gameObject,pos.SetY(mPopUpPosY),0.1f);
			mUp = true;
		}
	}
	
	private void Reset()
	{
		if(mUp)
		{
			Vector3 pos = this.transform.GetComponent<RectTransform>().localPosition;
			SpringPosition.Begin(gameObject,pos.SetY(mOriginalPosY),0.1f);
			mUp = false;
		}
	}

	private void Update()
	{
		// Only DragTarget slots, and only during a drag, compete to be the drop target.
		if(mCtrlState != UGCItemCtrlState.DragTarget)
			return;

		if(!DragAndDropMgr.CheckInDrag())
			return;

		bool inRect = RectTransformUtility.RectangleContainsScreenPoint(mRectTrans,Input.mousePosition,CameraManager.UGUICamera);

		UGCItem targetUGCItem = DragAndDropMgr.GetTargetUGCItem();
		if(inRect)
		{
			// The slot claims the target while the pointer is inside its rect and the current
			// target is unset or holds a different card id.
			if(targetUGCItem == null || targetUGCItem.GetItemId() != mBindCardId)
			{
				DragAndDropMgr.SetTargetUGCItem(mBindUGCItemCard);
				DragAndDropMgr.SetTargetSlot(cardSlotIndex);
			}
		}
		else
		{
			// Leaving the rect releases the target only if this slot holds it, so moving between
			// neighbouring slots does not erase another slot's claim.
			if(!inRect && DragAndDropMgr.GetTargetSlot() == cardSlotIndex)
			{
				DragAndDropMgr.SetTargetUGCItem(null);
				DragAndDropMgr.SetTargetSlot(-1);
			}
		}
	}

}
