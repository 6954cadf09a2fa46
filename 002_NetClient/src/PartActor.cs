/*
 * Builds a part actor's components, adding hit handling with an optional hit point and the mob
 * action controller that delays skills behind warnings. Its sealed OnEnable and LateUpdate are
 * empty, so the base versions never run.
 */
using UnityEngine;

public class PartActor : Actor
{
    protected sealed override void AddComponects()
    {
        base.AddComponects();

		animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
		SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);
		attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        if( m_ActorPresentInfo != null && !string.IsNullOrEmpty( m_ActorPresentInfo.hitPos ) ) {
            attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);
        }

        UGUITool.AddMissingComponent<MobActCtrl>(transform);
    }

    protected sealed override void OnEnable()
    {
      
    }


    protected sealed override void LateUpdate()
    {
    }
}
