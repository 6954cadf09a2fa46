/*
 * Places a UI effect over a followed transform each LateUpdate by converting its world position
 * with UI3DWidgetManager.WorldToUgui, raising it by localOffset.y times ScalOff and pinning z to
 * the 2D UI root's z.
 */
using UnityEngine;

public class SkillBeginEffectCtrl : FollowGameObject
{
    float ScalOff;
    public SkillBeginEffectCtrl()
    {

    }
    public void Init(Transform _followObj, Vector3 _offset,Vector3 _localOffset,float _scalOff =0)
    {
        followObj = _followObj;
        offset = _offset;
        localOffset = _localOffset;
        ScalOff = _scalOff;
    }

    protected override void LateUpdate()
    {
        if (followObj != null && CameraManager.MainCamera != null)
        {
            transform.position = UI3DWidgetManager.WorldToUgui(followObj.position, null);
            // With the default ScalOff of 0 the vertical lift is zero whatever localOffset holds.
            transform.position = new Vector3(transform.position.x, transform.position.y + localOffset.y * ScalOff, SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.position.z);
        }
    }
}
