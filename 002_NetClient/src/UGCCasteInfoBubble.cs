/*
 * Shows a castle's name and level in a bubble that tracks a world object through the UGC camera.
 * It fades the bubble toward the viewport edges and passes clicks to an optional callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UGCCasteInfoBubble : FollowGameObject, IPointerClickHandler {
    public Image imgBg;

    public Image imgIcon;

    public Text txtName;

    public Text txtLv;

    public Image imgLock;

    private GameObject goName;

    private Action clickCallBack;

    private bool allowClick;

    protected override void OnAwake() {
        base.OnAwake();
        this.goName = base.transform.Find("Go_Name").gameObject;
    }

    /// <summary>
    /// Sets the follow target and offset, fills in the texts and moves the bubble under the shared
    /// bubble container. Reparenting keeps world scale, so local scale is reset to one.
    /// </summary>
    public void Init(int _castleLv, string _playerName, Transform _target, Vector3 _offset, bool isLock = false) {
        this.followObj = _target;
        this.offset = _offset;
        this.txtName.text = _playerName;
        this.txtLv.text = _castleLv.ToString();
        base.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.ugcCastleBubbleContainer.transform);
        base.transform.localScale = Vector3.one;
        this.imgLock.gameObject.SetActive(isLock);
    }

    public void SetClickCallBack(Action _callBack) {
        this.clickCallBack = _callBack;
    }

    /// <summary>
    /// Does nothing until SetClickCallBack has supplied a callback.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (this.clickCallBack != null) {
            this.clickCallBack();
        }
    }

    protected override void LateUpdate() {
        if (this.followObj == null) {
            return;
        }
        // Places the bubble at the target point plus the offset, then zeroes local z so it sits
        // flat in the canvas.
        base.transform.position = UI3DWidgetManager.WorldToUgui(this.followObj.position + this.offset,
                                                                CameraManager.UGCCamera);
        base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y,
                                                   0f);
        // Visibility uses the target without the offset, and the name shows while either axis lies
        // in the 0.15 to 0.85 band. Alpha is the product of both axes' falloff from the centre,
        // square-rooted. Example: x 0.5 and y 0.75 give 1 times 0.5, about 0.71. The lock image is
        // not faded.
        Vector3 viewportPoint = CameraManager.UGCCamera.WorldToViewportPoint(this.followObj.position);
        if (viewportPoint.x > 0.15f && viewportPoint.x < 0.85f || viewportPoint.y > 0.15f && viewportPoint.y < 0.85f) {
            this.goName.SetActive(true);
            float alpha = 1f - Mathf.Clamp01(Mathf.Abs(viewportPoint.x - 0.5f) / 0.5f);
            alpha *= 1f - Mathf.Clamp01(Mathf.Abs(viewportPoint.y - 0.5f) / 0.5f);
            alpha = Mathf.Sqrt(alpha);
            this.imgBg.color = this.imgBg.color.SetAlpha(alpha);
            this.imgIcon.color = this.imgIcon.color.SetAlpha(alpha);
            this.txtName.color = this.txtName.color.SetAlpha(alpha);
            this.txtLv.color = this.txtLv.color.SetAlpha(alpha);
        } else {
            this.goName.SetActive(false);
        }
    }
}
