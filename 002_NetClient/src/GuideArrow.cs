/*
 * Places an arrow at the screen edge pointing toward an actor that is off screen. LateUpdate runs
 * at most about 25 times a second and picks the friend or enemy sprite by comparing the owner's
 * group with the main hero's. It hides the arrow when the main hero, owner or camera is missing,
 * when the owner is beyond 100 units, when the owner is the main hero, or when the owner is on
 * screen. Otherwise it moves the arrow onto a 270-unit circle and rotates it toward the actor.
 * GuideArrowMgr calls Initialize to bind the owner.
 */
using UnityEngine;
using UnityEngine.UI;

//新手引导箭头
public class GuideArrow : MonoBehaviour
{
    public Image __image_arrow_friend;
    public Image __image_arrow_enemy;
    /// <summary>
    /// Holds whichever of the two images was last chosen. It is null until LateUpdate first gets
    /// past the missing-object check.
    /// </summary>
    public Image __current_image;
    public Actor __owner;

    /// <summary>
    /// Updated only at the end of a full pass. Early returns leave it unchanged, so those checks
    /// run again on the very next frame.
    /// </summary>
    private float last_fresh = 0;
    bool __makeSureMainHero;

    void Start()
    {
        __makeSureMainHero = false;
    }

    public void Initialize(Actor _actor)
    {
        __owner = _actor;
    }

    void LateUpdate()
    {
        // 1f / 25 is 0.04 seconds between full updates.
        if (Time.time - last_fresh < 1f / 25)
        {
            return;
        }

        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero == null || __owner == null || CameraManager.MainCamera == null)
        {
            if (__current_image != null && __current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(false);
            }

            return;
        }

        if (__current_image != null && !__current_image.gameObject.activeSelf)
        {
            __current_image.gameObject.SetActive(true);
        }

        //主角根据敌我关系显示正确的Sprite
        if (__owner.ActorData.GroupID == mainHero.ActorData.GroupID)
        {
            //__owner是友方
            __image_arrow_friend.transform.localScale = Vector3.one;
            // The unused sprite is hidden by zero scale. Only the current image's active flag is
            // switched on and off.
            __image_arrow_enemy.transform.localScale = Vector3.zero;
            __current_image = __image_arrow_friend;
        }
        else
        {
            //__owner是敌方
            __image_arrow_friend.transform.localScale = Vector3.zero;
            __image_arrow_enemy.transform.localScale = Vector3.one;
            __current_image = __image_arrow_enemy;
        }
        __makeSureMainHero = true;


        //检查与主角的距离，如果超过100m就不显示箭头了
        float distanceSqr = Vector3.SqrMagnitude(mainHero.Position - __owner.Position);
        // Compares squared distance with 10000 (100 squared), which avoids a square root.
        if (distanceSqr > 10000)
        {
            if (__current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(false);
            }

            return;
        }

        //检查自己是不是主角，是的就不显示箭头了
        if (__owner.InstId == mainHero.InstId)
        {
            if (__current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(false);
            }

            return;
        }

        if (!__current_image.gameObject.activeSelf)
        {
            __current_image.gameObject.SetActive(true);
        }



        Vector3 screenPos = CameraManager.MainCamera.WorldToScreenPoint(__owner.Position);
        // Screen coordinates are in pixels. The arrow is placed only when the actor lies outside
        // the screen rectangle.
        if (screenPos.x < 0 || screenPos.y < 0 || screenPos.x > Screen.width || screenPos.y > Screen.height)
        {
            // Viewport coordinates have the screen centre at (0.5, 0.5). Dropping z keeps the
            // direction two-dimensional.
            Vector3 pos = UI3DWidgetManager.WorldToViewPort(__owner.Position, null);
            pos = new Vector3(pos.x, pos.y, 0);
            Vector3 normalized = (pos - new Vector3(0.5f, 0.5f, 0)).normalized;
            if (!__current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(true);
            }

            // For a non-zero y this gives the direction's angle from the +x axis. For example,
            // up-right (0.707, 0.707) gives atan(1) = 45 and then 90 - 45 = 45. Down-left (-0.707,
            // -0.707) gives 270 - 45 = 225.
            float angle = Mathf.Atan(normalized.x / normalized.y) * 180 / Mathf.PI;
            if (normalized.y > 0)
            {
                angle = 90 - angle;
            }
            else
            {
                angle = 270 - angle;
            }

            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            // Places the arrow 270 units from its parent's origin along the direction. For
            // example, (0.707, 0.707) becomes about (190.9, 190.9).
            normalized *= 270;
            transform.localPosition = new Vector3(normalized.x, normalized.y, 0);
        }
        else
        {
            if (__current_image.gameObject.activeSelf)
            {
                __current_image.gameObject.SetActive(false);
            }
        }
        last_fresh = Time.time;
    }
}
