/*
 * Base headquarters building. It holds a stack of flags, and MoveTo snaps its position and facing
 * at once.
 */
using UnityEngine;
public class NewUGCHq : NewUGCBuilding
{
    public NewUGCHq(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group)
        : base(_baseBuildingInfo, _group)
    {

    }

    /// <summary>
    /// The flags this headquarters holds, the latest taken on top; a fallen flag pops itself.
    /// </summary>
    public System.Collections.Generic.Stack<NewUGCFlag> FlagStack { get; } = new System.Collections.Generic.Stack<NewUGCFlag>();

    public override void Update()
    {
        base.Update();

        if (IsDead())
        {
            return;
        }
    }

    /// <summary>
    /// Plays the crystal explosion and points the follow camera at the headquarters; it does not
    /// call the base handler.
    /// </summary>
    protected override void OnDeadHandler()
    {
        Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, "E_Crystalexplosion_1", 1);
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(actorCache.transform, true);
    }

    public void MoveTo(Vector3 _pos, Vector3 _dir)
    {
        actorCache.Position = _pos;
        actorCache.FaceDirectionImmediately(_dir);
    }
}
