/*
 * When particles from this object's particle system hit another object, moves the ps effect to the
 * hit point, raised 0.1 on y, and activates it.
 */
using UnityEngine;

public class BloodParticleEvent : MonoBehaviour {

    public ParticleSystem ps;
    ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];

    void OnParticleCollision(GameObject other)
    {
        int safeLength = particleSystem.safeCollisionEventSize;
        // The buffer grows to the engine's safe size so GetCollisionEvents can return every event;
        // with several events, ps ends at the last one's point.
        if (collisionEvents.Length < safeLength)
            collisionEvents = new ParticleSystem.CollisionEvent[safeLength];

        var numCollisionEvents = particleSystem.GetCollisionEvents(other, collisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            Vector3 colliedPos = collisionEvents[i].intersection;

            ps.transform.position = new Vector3(colliedPos.x, colliedPos.y + 0.1f, colliedPos.z);
            ps.gameObject.SetActive(true);
        }
    }
}
