/*
 * One trap card in the arrangement bar. It shows the trap icon and level, and it follows
 * UGCBiz.mCurSelectedTrap, popping up and showing its marker and info button when selected. An
 * upward drag off the card turns into placing a building. The pointer handlers share isPointerDown
 * and pointerStartPoint, switch UGCCloseUpCameraMgr.IsAcceptInput off while the card owns the
 * gesture, and switch it back on when the gesture ends. The pop-up moves and the down, exit and up
 * handlers do nothing while a guide step is active. InitCtrl must run before any handler reads
 * mTrapItem or mUGCBiz.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;

public class UGCTrapItemCtrl : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,IPointerExitHandler
{
    protected List<IDisposable> subscribe = new List<IDisposable>();

    private GameObject mGoSelected;
    private Image mImgTrap;
    private Text mTxtLevel;

    private UGCBiz mUGCBiz;
    private UGCItemTrap mTrapItem;

    private bool mUp = false;
    /// <summary>
    /// Local Y positions for the lowered and raised card; PopUp and Reset change only Y through
    /// SpringPosition.
    /// </summary>
    private float mOriginalPosY = -116f;
    private float mPopUpPosY = -80f;

    private Vector3 pointerStartPoint = Vector3.zero;
    private Vector3 pointerEndPoint = Vector3.zero;

    private UnityEngine.UI.Button btnInfo;
    private GameObject goButtonInfo;

    private bool isPointerDown;


    void Awake()
    {
        mGoSelected = transform.Find("Go_Selected").gameObject;
        mImgTrap = UGUITool.GetChildControl<UnityEngine.UI.Image>(gameObject, "Img_Icon");
        mTxtLevel = UGUITool.GetChildControl<UnityEngine.UI.Text>(gameObject, "Img_Levelbase/Txt_Level");
        goButtonInfo = transform.Find("Go_Info").gameObject;
        btnInfo = UGUITool.GetChildControl<UnityEngine.UI.Button>(gameObject, "Go_Info/Btn_Info");
        // The info button listener is wired once here rather than in InitCtrl, so rebinding the
        // card does not stack listeners.
        btnInfo.onClick.AddListener(BtnInfo_OnClick);
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // A hidden card stops following the selection and halts any running spring; InitCtrl
        // subscribes again when the slot is reused.
        UGUITool.DisposeSubscribeList(subscribe);

        SpringPosition springPos = gameObject.GetComponent<SpringPosition>();
        if (springPos != null)
        {
            springPos.enabled = false;
        }
    }

    private void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    public void InitCtrl(UGCItemTrap trapItem, UGCBiz biz)
    {
        mUGCBiz = biz;
        mTrapItem = trapItem;
        ShowTrapInfo();

        // Disposing first keeps a single selection subscription however often the card is rebound.
        UGUITool.DisposeSubscribeList(subscribe);
        subscribe.Add(mUGCBiz.mCurSelectedTrap.Subscribe(x => { OnCurSelectedTrapIdChange(x); }));
    }

    public UGCItemTrap GetBindTrapItem()
    {
        return mTrapItem;
    }

    private void ShowTrapInfo()
    {
        RefUGCTrap refUGCTrap = mTrapItem.GetRefData();
        RefIcon.SetSprite(mImgTrap, refUGCTrap.trapIcon);
        mTxtLevel.text = "Lv." + refUGCTrap.trapLvl;
    }

    private void OnCurSelectedTrapIdChange(int id)
    {
        // The selected card rises and shows its marker and info button; every other card drops
        // back and hides them.
        if (id == mTrapItem.GetItemId())
        {
            PopUp();
            mGoSelected.SetActive(true);
            goButtonInfo.SetActive(true);
        }
        else
        {
            Reset();
            mGoSelected.SetActive(false);
            goButtonInfo.SetActive(false);
        }
    }

    private void PopUp()
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }

        // mUp keeps repeated selections from restarting the spring.
        if(!mUp)
        {
            Vector3 orgPos = transform.GetComponent<RectTransform>().localPosition;
            SpringPosition.Begin(gameObject, orgPos.SetY(mPopUpPosY), 0.1f);
            mUp = true;
        }
    }

    private void Reset()
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }

        if (mUp)
        {
            Vector3 orgPos = transform.GetComponent<RectTransform>().localPosition;
            SpringPosition.Begin(gameObject, orgPos.SetY(mOriginalPosY), 0.1f);
            mUp = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }
        pointerStartPoint = Input.mousePosition;
        isPointerDown = true;
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
    }

    /// <summary>
    /// Only an exit that follows a press on this card counts. The drag from press to exit is
    /// measured against screen up, where straight up is 0 degrees and straight sideways is 90. Any
    /// angle above the UGCEditTrapDragResponseAngle setting hands input back to the camera.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }
        if(!isPointerDown)
        {
            return;
        }

        RefUGCTrap refUGCTrap = mTrapItem.GetRefData();

        pointerEndPoint = Input.mousePosition;
        Vector3 vec = pointerEndPoint - pointerStartPoint;
        float angle = Vector3.Angle(vec, Vector3.up);
        if (Mathf.Abs(angle) > RefGeneral.GetFloatValue("UGCEditTrapDragResponseAngle"))
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
            return;
        }

        // Placement starts only if the edit manager accepts tile mode for this trap; otherwise
        // camera input is restored.
        if(!Singleton<UGCCastleEditMgr>.Instance.EnterTrapTileMode(mTrapItem.GetItemId()))
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
            return;
        }

        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
        // Clears the card selection while the trap is being dragged in.
        mUGCBiz.SetCurSelectedTrap(-1);

        UGCBuilding item = Singleton<UGCCastleEditMgr>.Instance.GetUGCEditBuilding(-1, refUGCTrap.tileType, mTrapItem.GetItemId());
        CastleTerrain cterrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();

        // Casts from the pointer onto the ground layer up to 200 units, converts the hit into the
        // terrain's local space, and lifts the building 0.3 above that point.
        Ray ray = CameraManager.UGCCloseUpCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, 200.0f, Layer.GroundMask);
        if (hit.collider != null)
        {
            hit.point = cterrain.transform.InverseTransformPoint(hit.point);
        }
        item.transform.localPosition = hit.point + new Vector3(0, 0.3f, 0);

        // The move component's callback gives camera input back when the move finishes.
        UGCEditTrapMove trapMove = UGUITool.AddMissingComponent<UGCEditTrapMove>(item);
        trapMove.Init(item, refUGCTrap.tileType, mTrapItem.GetItemId(), () =>
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        });
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Singleton<GameGuideManager>.Instance.CurGuideStep != GuideType.None)
        {
            return;
        }
        StartCoroutine(Co_WaitForFrameEnd());
    }

    /// <summary>
    /// After a 0.1 s wait in scaled time, restores camera input unless the editor is now in Tile
    /// state, then ends the press.
    /// </summary>
    private IEnumerator Co_WaitForFrameEnd()
    {
        yield return new WaitForSeconds(0.1f);
        if (Singleton<UGCCastleEditMgr>.Instance.EditState != UGCEditState.Tile)
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        }
        isPointerDown = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicking a card that is not selected enters tile mode and selects the card only if that
        // succeeds; clicking the selected card exits tile mode. The sound plays in both cases.
        UGCItemTrap ugcItemTrap = mUGCBiz.GetCurSelectedTrap();
        if (ugcItemTrap == null || ugcItemTrap.GetItemId() != mTrapItem.GetItemId())
        {
            if (Singleton<UGCCastleEditMgr>.Instance.EnterTrapTileMode(mTrapItem.GetItemId()))
            {
                mUGCBiz.SetCurSelectedTrap(mTrapItem.GetItemId());
            }
        }
        else
        {
            Singleton<UGCCastleEditMgr>.Instance.ExitTrapTileMode();
        }
        FMODUnity.RuntimeManager.PlayOneShot("event:/ui/button/B_ugc_selectcard");
    }

    /// <summary>
    /// Opens UGCTrapInfoWin with a UGCTile built from this trap's id and level.
    /// </summary>
    void BtnInfo_OnClick()
    {
        UGCTrapInfoBiz biz = null;        
        biz = new UGCTrapInfoBiz(new UGCTile(mTrapItem.GetItemId(), mTrapItem.GetItemLevel()));            
        Singleton<UIWindowController>.Instance.OpenWindow("UGCTrapInfoWin",biz);
    }
}
