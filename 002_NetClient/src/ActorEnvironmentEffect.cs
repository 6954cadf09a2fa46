/*
 * Plays footstep feedback for one step of an actor. It looks up the ground material under the
 * actor, forcing sandy ground in UGC dungeons, and fetches the footstep table row for that
 * material. It then plays a one-shot sound chosen by the actor's foot type and a walk or run
 * particle effect. On sandy ground it also places a left or right footprint effect at the foot.
 */
using UnityEngine;

/// <summary>
/// 角色环境表现
/// </summary>
public class ActorEnvironmentEffect
{
    static string robotFootStepSound = "event:/footsteps/robot";
    static string crabFootStepSound = "event:/footsteps/crab";
    /// <summary>
    /// 播放移动特效
    /// </summary>
    /// <param name="_actor"></param>
    /// <param name="_footGO"></param>
    /// <param name="_footId"></param>
    /// <param name="_isWalk"></param>
    public static void PlayMoveEffect(Actor _actor ,GameObject _footGO, int _footId, bool _isWalk)
    {
        // Guards the ActorData and Refdata reads below; a null actor or data returns before any
        // sound or effect.
        if (_actor == null || _actor.ActorData == null)
        {
            return;
        }
        // Actors whose foot type is None get neither sound, particle nor footprint.
        if (_actor.ActorData.Refdata.FootType == ActorFootEffectType.None)
        {
            return;
        }
        GroundMaterial _material = _actor.GetCurrentGroundMaterial();
        // UGC dungeons ignore the real ground and use sandy, so footprints are always left there.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            _material = GroundMaterial.Sandy;
        }
        RefFootEffect _footData = RefFootEffect.GetRefData((int)_material);
        // A missing row and a row with Id 0 are treated alike: nothing plays at all.
        if (_footData == null || _footData.Id == 0)
        {
            return;
        }
        //播放特效同步脚步声
        string _effect = _isWalk == true ? _footData.WalkEffect : _footData.RunEffect;

        //播放音效
        if(_actor.ActorData.Refdata.FootType == ActorFootEffectType.Crab)
        {
            // Crab and Robot feet use fixed FMOD events; every other foot type uses the ground
            // row's WalkSoundEvent, even when running.
            FMODBankManager.GetInstances().PlayOneShot(crabFootStepSound, _actor.Position);
        }
        else if(_actor.ActorData.Refdata.FootType == ActorFootEffectType.Robot)
        {
            FMODBankManager.GetInstances().PlayOneShot(robotFootStepSound, _actor.Position);
        }
        else
        {
            FMODBankManager.GetInstances().PlayOneShot(_footData.WalkSoundEvent, _actor.Position);
        }

        // An empty effect name skips only the particle, because the sound has already played.
        if (!string.IsNullOrEmpty(_effect))
        {
            Singleton<SFXPlay>.Instance.Play(_actor.gameObject, _effect);
        }
        //如果是沙地

        if (_material == GroundMaterial.Sandy)
        {
            RefFootPrint _footPrint = RefFootPrint.GetHeroFootPrint(_actor.ActorData.Refdata.ModelId, _material);
            if (_footPrint != null)
            {
                // _footId 0 selects the left footprint; any other value selects the right one.
                if (_footId == 0)
                {
                    EffectCtrl _effectCtrl = Singleton<SFXPlay>.Instance.Play(_footGO, _footPrint.FootPrintEffectLeft
                        , _footPrint.FootPrintEffectLeftScale);
                    // Keeps the foot's horizontal x and z but takes the actor's y, so the print
                    // sits at the actor's level and faces the actor's way.
                    _effectCtrl.transform.position = new Vector3(_footGO.transform.position.x, _actor.transform.position.y, _footGO.transform.position.z);
                    _effectCtrl.transform.rotation = _actor.transform.rotation;
                }
                else
                {
                    EffectCtrl _effectCtrl = Singleton<SFXPlay>.Instance.Play(_footGO, _footPrint.FootPrintEffectRight
                        , _footPrint.FootPrintEffectRightScale);
                    _effectCtrl.transform.position = new Vector3(_footGO.transform.position.x, _actor.transform.position.y, _footGO.transform.position.z);
                    _effectCtrl.transform.rotation = _actor.transform.rotation;
                }
            }
        }
    }
}
