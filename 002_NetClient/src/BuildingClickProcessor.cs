/*
 * A UI widget that follows a building transform and turns pointer clicks on it into an optional
 * callback plus an interaction report to UIRootTwoD.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingClickProcessor : FollowGameObject, IPointerClickHandler {

    private System.Action clickCallBack;

    public void Init(Transform _target) {
        followObj = _target;

        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform);
    }

    public void SetClickCallBack(System.Action _clickCallBack) {
        clickCallBack = _clickCallBack;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (clickCallBack != null) {
            clickCallBack();
        }

        // Reported on every click, whether or not a callback is set.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(this.gameObject);
    }
}
