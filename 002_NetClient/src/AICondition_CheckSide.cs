/*
 * Tests whether any collider on the player layer lies along a line to one side of the actor. It
 * aims Act_AlertRange units at 90 degrees from the actor's facing when IsRight is set, or 270
 * otherwise. It then walks that line in steps of one actor diameter, probing a sphere of the
 * actor's radius plus Radius at each step. It passes on the first overlap.
 */
using UnityEngine;

[System.Serializable]
public class AICondition_CheckSide : AIConditionNode
{
    [SerializeField]
    public float Act_AlertRange = 10f;

    [SerializeField]
    public float Radius = 0;
    private float sqrAlertRange;
    [SerializeField]
    public bool IsRight = true;
    public AICondition_CheckSide(float _alertRange, float _Radius, bool _IsRight) :
        base("AICondition_CheckSide")
    {
        Act_AlertRange = _alertRange;
        Radius = _Radius;
        IsRight = _IsRight;
    }

    public AICondition_CheckSide() :
        this(10f, 0, true)
    {

    }


    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo info = ActorObj.ActorData;

        Quaternion hyy = Quaternion.identity;
        float _number = 0f;
        if (IsRight == false)
        {
            _number = 270;
        }
        else
        {
            _number = 90;
        }
        hyy = Quaternion.AngleAxis(_number, Vector3.up);
        Vector3 AroundPos = hyy * ActorObj.transform.forward;
        Vector3 far = info.Position + AroundPos * Act_AlertRange;




        var distance = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(ActorObj.Position.x, ActorObj.Position.z), new UnityEngine.Vector2(far.x, far.z));
        // Step example: a distance of 10 and a radius of 0.5 give 10 / 1 = 10, plus 1 = 11 probes
        // at 0, 1, up to 10 units, so the far end is covered.
        int count = (int)(distance / (ActorObj.GetRadius() * 2)) + 1;
        var direction = (far - ActorObj.Position).normalized;
        for (int i = 0; i < count; i++)
        {
            // The first probe is centred on the actor itself, so a player already touching it
            // makes the check pass.
            Vector3 position = info.Position + i * direction * ActorObj.GetRadius() * 2;
            Collider[] colliders = Physics.OverlapSphere(position, ActorObj.GetRadius() + Radius, Layer.PlayerLayerMask);
            if (colliders.Length > 0)
            {
                return true;
            }

        }
        return false;
    }





    bool EmenyCanHit(ActorInfo _info)
    {
        return _info != null && _info.Actor != null && _info.Actor.IsInvincible() == false && _info.IsDead() == false;
    }
}
