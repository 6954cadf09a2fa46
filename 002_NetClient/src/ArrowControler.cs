/*
 * Drives a guide arrow that sits at the main hero's feet and points either at an enemy or along a
 * path toward the stage's last trigger. Start finds the arrow's particle child and the last
 * trigger, then SearchPath fills the waypoint list from PathFinder. Each Update moves the arrow
 * under the hero, reads the enemies of other groups and switches between Mob and Trigger modes,
 * showing or hiding the particle through Hide. A ground raycast a little ahead then tilts the
 * arrow to follow rising terrain.
 */
using UnityEngine;
using System.Collections.Generic;
using PF;

public class ArrowControler : MonoBehaviour
{
    /// <summary>
    /// In Mob mode this is compared squared against enemy distances, so an enemy closer than 20
    /// units (squared 400) hides the arrow. It is also reused as the reach of the ground raycast.
    /// </summary>
    private const float GUIDE_TO_MOB_DIS = 20f;

    GuideType __guide_type;
    bool __Is_Start;
    DungeonStage __Cur_DungeonStage;

    GameObject __particleObject;
    Actor __FollowActor;
    TriggerData __last_trigger_data;
    List<PF.Vector> __WayPoints = new List<PF.Vector>();
    /// <summary>
    /// Index of the waypoint the arrow currently aims at; SearchPath resets it to 0.
    /// </summary>
    int __result_index;
    List<ActorInfo> enemies;

    void Start()
    {
        __particleObject = transform.Find("Particle System").gameObject;
        __guide_type = GuideType.Trigger;

        if (Singleton<StageMgr>.Instance.Stage is DungeonStage)
        {
            __Cur_DungeonStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (__Cur_DungeonStage == null)
            {
                CatDebugger.LogWarning("Current Stage is Null, Guide Arrow Couldn't Work!");
                gameObject.SetActive(false);
                return;
            }
        }

        // Only the last id in the stage's trigger list is used as the destination. With an empty
        // list the trigger data stays null, and the arrow never follows a path.
        if (DungeonStage.stageData.triggerIds.Count > 0)
        {
            int _id = DungeonStage.stageData.triggerIds[DungeonStage.stageData.triggerIds.Count - 1];
            __last_trigger_data = TriggerData.GetRefData(_id);
        }

        // Marks initialization as done, so OnEnable does not run Start again. The first path is
        // searched right away.
        __Is_Start = true;
        SearchPath();
    }

    private void OnEnable()
    {
        // Lets an object that is enabled before initialization has finished set itself up here.
        if (!__Is_Start)
        {
            Start();
        }
    }

    void SearchPath()
    {
        // Without a destination or a living hero, the old waypoints and index are kept unchanged.
        if (__last_trigger_data == null)
        {
            return;
        }

        __FollowActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (__FollowActor == null || __FollowActor.ActorData.IsDead())
        {
            return;
        }

        // When FindPath fails the list stays empty, so Trigger mode has nothing to aim at until a
        // later search succeeds.
        __WayPoints.Clear();
        if (PathFinder.Instance.FindPath(this.transform.position, __last_trigger_data.Position, 0.5f))
        {
            __WayPoints.AddRange(PathFinder.Instance._result);
        }

        __result_index = 0;
    }

    void Update()
    {
        // Hide(false) runs on every frame of an unfinished stage; later steps may hide the arrow
        // again in the same frame.
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsCompleted.Value)
        {
            Hide(true);
            return;
        }
        else
        {
            Hide(false);
        }

        __FollowActor = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (__FollowActor == null || __FollowActor.ActorData.IsDead())
        {
            Hide(true);
            return;
        }

        // Keeps the hero's x and z and lifts the arrow 0.2 above the hero's height.
        transform.position = new Vector3(__FollowActor.Position.x, __FollowActor.transform.position.y + .2f, __FollowActor.Position.z);

        enemies = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(__FollowActor.ActorData.GroupID, false);

        switch (__guide_type)
        {
            case GuideType.Mob:
                if (enemies.Count > 0)
                {
                    int target = -1;
                    float distance;
                    // Scans from the end of the list and stops at the first enemy in range that is
                    // neither invincible nor a Turret. Any such enemy hides the arrow; for
                    // example, one 15 units away gives 225 < 400.
                    for (int i = enemies.Count - 1; i >= 0; i--)
                    {
                        if (enemies[i].Actor.IsInvincible() || enemies[i].Actor is Turret)
                        {
                            continue;
                        }
                        distance = Vector3.SqrMagnitude(enemies[i].Actor.Position - __FollowActor.Position);
                        if (distance < GUIDE_TO_MOB_DIS * GUIDE_TO_MOB_DIS)
                        {
                            target = i;
                            break;
                        }
                    }
                    if (target != -1)
                    {
                        Hide(true);
                    }
                    else
                    {
                        if (__last_trigger_data != null)
                        {
                            // When no enemy is in range but enemies[0] cannot be attacked, the
                            // arrow returns to the trigger path instead of pointing at that enemy.
                            // The break leaves the switch before the LookAt below.
                            if (enemies[0].Actor.IsInvincible() || enemies[0].Actor is Turret)
                            {
                                SearchPath();
                                __guide_type = GuideType.Trigger;
                                break;
                            }
                        }

                        Hide(false);
                        // The arrow points at the first enemy in the list, which is not
                        // necessarily the closest one.
                        Actor actor = enemies[0].Actor;
                        transform.LookAt(actor.transform);
                    }
                }
                else
                {
                    SearchPath();
                    __guide_type = GuideType.Trigger;
                }
                break;
            case GuideType.Trigger:
                if (__last_trigger_data == null)
                {
                    __guide_type = GuideType.Mob;
                    break;
                }
                // A targetable first enemy takes priority over the path. Returning here skips the
                // path search and the ground raycast for this frame.
                if (enemies.Count > 0 && !enemies[0].Actor.IsInvincible() && !(enemies[0].Actor is Turret))
                {
                    __guide_type = GuideType.Mob;
                    return;
                }
                if (__result_index < __WayPoints.Count)
                {
                    PF.Vector _PFVector = __WayPoints[__result_index];
                    Vector3 target = new Vector3(_PFVector._x, __FollowActor.transform.position.y, __WayPoints[__result_index]._z);

                    transform.LookAt(target);
                    float distance = Vector3.Distance(target, __FollowActor.transform.position);
                    // A waypoint counts as reached when the hero is within its MoveSpeed of it.
                    // For example, with speed 5 a point 4 units away advances the index.
                    if (distance <= __FollowActor.MoveSpeed)
                    {
                        __result_index++;
                        // Past the last waypoint the destination counts as reached, so the arrow
                        // hides and falls back to Mob mode.
                        if (__result_index > __WayPoints.Count - 1)
                        {
                            Hide(true);
                            __guide_type = GuideType.Mob;
                            return;
                        }
                    }
                }
                // Runs on every Trigger frame that did not return, so the path is rebuilt from the
                // arrow's current position and the index starts again at 0.
                SearchPath();
                break;
            default:
                break;
        }

        enemies.Clear();

        if (__particleObject.activeSelf)
        {

            Vector3 forwardVec3 = transform.position + transform.forward * 2f;
            RaycastHit _raycastHit;
            // Casts down from 10 units above a point 2 units ahead of the arrow, hitting the
            // ground layer only, with a reach of 20 units.
            if (Physics.Raycast(forwardVec3 + new Vector3(0, 10f, 0), Vector3.down, out _raycastHit, GUIDE_TO_MOB_DIS, Layer.GroundMask))
            {
                float _raycasthitY;
                // Ground lower than the hero is raised to the hero's height, so the arrow tilts up
                // on slopes but never points below horizontal.
                if (_raycastHit.point.y < __FollowActor.transform.position.y)
                {
                    _raycasthitY = __FollowActor.transform.position.y;
                }
                else
                {
                    _raycasthitY = _raycastHit.point.y;
                }

                Vector3 _calcVec3 = new Vector3(_raycastHit.point.x, _raycasthitY + .2f, _raycastHit.point.z);

                transform.LookAt(_calcVec3);

                // LookAt only rotates the arrow; this line puts it back at the hero's height plus
                // 0.2.
                transform.position = new Vector3(transform.position.x, __FollowActor.transform.position.y + .2f, transform.position.z);
            }
        }
    }

    public void Hide(bool hide)
    {
        // Toggles only when the current state differs from the request. For example, a visible
        // particle (activeSelf true) with hide true is switched off.
        if (__particleObject.activeSelf == hide)
        {
            __particleObject.SetActive(!hide);
        }
    }

    /// <summary>
    /// Mob aims at enemies; Trigger follows the waypoint path to the last trigger.
    /// </summary>
    private enum GuideType
    {
        Mob,
        Trigger
    }
}
