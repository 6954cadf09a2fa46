/*
 * Plays one buff or debuff tip animation on the head-up canvas, then returns itself to the
 * matching HeadUpNoticeMgr pool when the animation-end event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadUpNotice : MonoBehaviour {
    public Text txtContent;
    public Animation animation;
    public UIAnimationControl animationCtrl;
    private bool isBuff = true;

    // 显示 tips;
    public void StartUp(Actor _actor, string _content, bool _isBuff, Vector3 _pos) {
        animationCtrl.AnimationEndEvent += OnAnimEnd;
        isBuff = _isBuff;
        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.headUpCanvas3.transform);
        transform.position = UI3DWidgetManager.WorldToUgui(_pos, null);
        // Keeps the converted x and y but sets z to 0 on the canvas.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        ShowAnNotice(_content, _isBuff);
    }

    public void Recycle() {
        // Unsubscribing before pooling stops a reused instance from collecting one more OnAnimEnd
        // handler on every StartUp.
        animationCtrl.AnimationEndEvent -= OnAnimEnd;
        Singleton<HeadUpNoticeMgr>.Instance.Recyle(this, isBuff);
    }

    void ShowAnNotice(string _content, bool _isBuff) {
        txtContent.text = _content;
        if (_isBuff) {
            animation.Play("BuffNotice");
        } else {
            animation.Play("DotNotice");
        }
    }

    void OnAnimEnd() {
        Recycle();
    }
}
