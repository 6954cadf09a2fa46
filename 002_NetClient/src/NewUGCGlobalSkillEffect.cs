/*
 * Moves a global skill effect past the main hero. Start places it distance units behind the hero
 * along a direction rotated angle degrees about Y, at a fixed height. After delayBoatFlyTime it
 * advances speed units per second, and it destroys itself once destroyTime seconds have passed.
 */
using UnityEngine;

public class NewUGCGlobalSkillEffect : MonoBehaviour
{
    public float height;
    public float speed;
    public float distance;
    public float angle;
    public float delayBoatFlyTime;
    public float destroyTime;

    private float startTime = 0.0f;
    private Vector3 direction;

    void Start()
    {
        // For example, angle 90 gives direction (1, 0, 0).
        direction = Quaternion.Euler(0, angle, 0) * Vector3.forward;
        transform.forward = direction;
        Player player = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (player != null)
        {
            transform.position = player.Position - direction*distance;
            transform.position = new Vector3(transform.position.x, height, transform.position.z);
        }
        startTime = Time.time;
    }

    void Update()
    {
        if (Time.time - startTime > delayBoatFlyTime)
        {
            transform.position += speed * direction * Time.deltaTime;
        }

        if (Time.time - startTime > destroyTime)
        {
            Destroy(gameObject);
        }
    }
}
