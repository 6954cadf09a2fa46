/*
 * Base class for monster actors. It attaches the components every mob uses, adds combo-trail and
 * weapon-trail components when its presentation info asks for them, and enables pathfinding
 * outside online play. Movement goes through the pathfinding component when that is on, and
 * rotation eases toward its target each frame. Several overrides are sealed, so subclasses keep
 * this setup.
 */
using UnityEngine;
using LitJson;

public class Mob : Actor
{
    protected sealed override void AddComponects()
    {
        base.AddComponects();

        pathFindingAI = UGUITool.AddMissingComponent<PF.MovingObject>(transform);
        attackedDeal = UGUITool.AddMissingComponent<ActorAttackedDeal>(transform);
        SFXEventHelperCache = UGUITool.AddMissingComponent<SFXEventHelper>(transform);
        animatorFSM = UGUITool.AddMissingComponent<AnimatorFSM>(transform);
        ai = UGUITool.AddMissingComponent<ControledActorAI>(transform);

        actionController = UGUITool.AddMissingComponent<MobActCtrl>(transform);

        // Presentation info is optional. Without it, no hit point, combo trail or trail events are
        // set up.
        if (m_ActorPresentInfo != null)
        {
            if (!string.IsNullOrEmpty(m_ActorPresentInfo.hitPos))
            {
                attackedDeal.hitPos = transform.Find(m_ActorPresentInfo.hitPos);
            }

            if (m_ActorPresentInfo.hasComboTrail)
            {
                ComboTrailCache = UGUITool.AddMissingComponent<ComboTrail>(transform);
                ComboTrailCache.ShaderType = m_ActorPresentInfo.shaderType;
                ComboTrailCache.ghostColor = m_ActorPresentInfo.ghostColor;
                // Only skinned-mesh renderers are handed to the trail; any other renderer leaves
                // Body or Weapon unset.
                if (BodyRender && BodyRender is SkinnedMeshRenderer)
                {
                    ComboTrailCache.Body = BodyRender as SkinnedMeshRenderer;
                }

                if (WeaponRender && WeaponRender is SkinnedMeshRenderer)
                {
                    ComboTrailCache.Weapon = WeaponRender as SkinnedMeshRenderer;
                }
            }

            if (m_ActorPresentInfo.hasTrailEventController)
            {
                TrailEventController trailEventController = UGUITool.AddMissingComponent<TrailEventController>(transform);
                if (m_ActorPresentInfo.TrailList != null)
                {
                    // Entries whose path is not found, or whose transform has no XWeaponTrail, are
                    // skipped without error.
                    for (int i = 0; i < m_ActorPresentInfo.TrailList.Length; i++)
                    {
                        Transform trans = transform.Find(m_ActorPresentInfo.TrailList[i]);

                        if (trans)
                        {
                            Xft.XWeaponTrail trail = trans.GetComponent<Xft.XWeaponTrail>();
                            if (trail)
                            {
                                trailEventController.ProTraillong.Add(trail);
                            }
                        }
                    }
                }
            }
        }
    }

    protected sealed override void OnStart()
    {
        base.OnStart();
        // Offline play uses local pathfinding; in online play UsePathFinding is left as it was.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            UsePathFinding = true;
        }
    }

    public sealed override bool RefreshTargetActor(float _sqrDist)
    {
        // Mobs never take a target through this override; it always returns false.
        return false;
    }
    public override void ProcessMove()
    {
        if (UsePathFinding)
        {
            PathFindingAI.ProcessMove();
        }
        else
        {
            base.ProcessMove();
        }
    }

    protected override void OnUpdateRotate(Quaternion lookRotate, float rotateSpeed)
    {
        // The Lerp factor is deltaTime times rotateSpeed. At speed 10 and 60 fps, each frame
        // covers about a sixth of the remaining angle. Lerp clamps factors above 1, so the actor
        // snaps to the target rotation.
        transform.rotation = Quaternion.Lerp(transform.rotation, lookRotate, Time.deltaTime * rotateSpeed);
    }

    /// <summary>
    /// Sealed so subclasses cannot change the movement check; it keeps the base behaviour.
    /// </summary>
    public sealed override bool IsActorCanMove(Vector3 _dstPos)
    {
        return base.IsActorCanMove(_dstPos);
    }

    private void OnDrawGizmos()
    {
    }
}
