/*
 * Shows a text bubble that follows either an Actor's mount point or any Transform at an offset,
 * then returns itself to the HeadUpDialogueMgr pool after a timed delay. Both Init overloads set
 * the text, follow target and offset, then call Show. Show recycles the bubble at once if the
 * actor is dead or the transform is missing; otherwise it activates the bubble and restarts the
 * recycle countdown. OnDestroy also hands the instance back to the pool.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HeadUpDialogue : FollowGameObject {
    public Text Txt_Dialog;

    private Actor owner;
    private bool isShowing;
    private float duration = 1.0f;
    bool isActor = true;
    protected override void OnAwake() {
        base.OnAwake();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        Recycle();
    }

    public void Init(Actor _actor, Vector3 _offSet, string _content) {
        isActor = true;
        owner = _actor;
        Txt_Dialog.text = _content;
        followObj = _actor.MountPoint;
        offset = _offSet;
        gameObject.name = StringUtil.StringBuild("HeadUpDialogue_", _actor.name);
        Show();
    }

    // 用Objet 构造：
    public void Init(Transform _transform, Vector3 _offSet, string _content, float _duration) {
        isActor = false;
        owner = null;
        Txt_Dialog.text = _content;
        followObj = _transform;
        offset = _offSet;
        duration = _duration;
        Show();
    }

    public void Recycle() {
        HeadUpDialogueMgr.Recycle(this);
    }

    // 显示
    private void Show() {
        if (isActor) {
            if (null != owner && null != owner.ActorData && owner.ActorData.IsDead()) {
                Recycle();
                return;
            }
        } else {
            if (null == followObj) {
                Recycle();
                return;
            }
        }

        gameObject.SetActive(true);
        isShowing = true;
        // Stopping the coroutine by name before starting it means a second Init on a reused
        // instance restarts the countdown instead of running two timers side by side.
        StopCoroutine("CO_WaitForRecycle");
        StartCoroutine("CO_WaitForRecycle");
    }

    // 隐藏
    private void Hide() {
        if (!isShowing) {
            return;
        }
        gameObject.SetActive(false);
        isShowing = false;
    }

    // 延时几秒，隐藏
    IEnumerator CO_WaitForHide() {
        // 防止显示过长 设置最大显示时间
        for (float time = duration; time > 0; time -= Time.deltaTime) {
            yield return null;
        }
        Hide();
    }


    // 延时几秒，回收
    IEnumerator CO_WaitForRecycle() {
        // Counts duration down by each frame's delta time, so a duration of 1.0 at 60 frames per
        // second waits about 60 frames before Recycle.
        for (float time = duration; time > 0; time -= Time.deltaTime) {
            yield return null;
        }
        Recycle();
    }
}
