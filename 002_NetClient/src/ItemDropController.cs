/*
 * Moves a dropped item from its spawn point to a landing spot along a ballistic arc. It then holds
 * the item there for a configured display time before swapping it for the effect that flies to the
 * hero. Initialize must run first: it fixes the landing height by raycast and works out the
 * horizontal and vertical start speeds from the configured flight time. Update places the object
 * from elapsed time alone rather than by stepping, and it pauses while the game time scale is 0.
 */
using UnityEngine;

public class ItemDropController : MonoBehaviour
{
    #region Private Fileds
    Vector3 __start_position;
    Vector3 __end_position;
    float __fly_time;
    float __height;
    float __h_v_original;
    float __v_v_original;
    Vector3 __direction;
    float __start_time;
    float __show_duration;
    int __item_id;
    int __count;

    Animation __animation;
    EffectCtrl __toRecyle;
    #endregion

    public void Initialize(int _item_id,int _count,Vector3 _start_pos,Vector3 _end_pos)
    {
        __animation = GetComponent<Animation>();
        __toRecyle = GetComponent<EffectCtrl>();
        __item_id = _item_id;
        __count = _count;
        __start_position = _start_pos;
        __end_position = _end_pos;
        __height = __end_position.y;
        //检查落地物品的落地高度如果落在物体上需要校正
        RaycastHit hitInfo;
        // Casts from 30 units above the target down 120 units on the ground layers, so a drop onto
        // raised ground lands on its surface rather than at the target's own height.
        if(Physics.Raycast(_end_pos + new Vector3(0,30,0),Vector3.down,out hitInfo, 120, Layer.GroundMask))
        {
            __height = hitInfo.point.y;
        }

        //落地高度额外高度校正值
        __height += RefGeneral.GetFloatValue("DropItemHeight");


        // Heights are zeroed so that distance and direction are horizontal only.
        _start_pos.y = 0;
        __end_position.y = 0;
        var distance = Vector3.Distance(_start_pos, __end_position);
        __direction = (__end_position - _start_pos).normalized;
        __fly_time = RefGeneral.GetFloatValue("DropItemDropTime");
        __h_v_original = distance / __fly_time;
        // With the gravity term of 10 in Update, a vertical speed of 5 times the flight time
        // brings the arc back to the start height exactly at the flight time. For T = 1 the offset
        // is 5 - 5 = 0, and it peaks at 1.25 when t = 0.5.
        __v_v_original = 5 * __fly_time;
        __start_time = Time.time;
        __show_duration = 0;

    }

    void Update()
    {
        //未开始战斗不运动
        if(CatGame.CurrentTimeScale == 0)
        {
            return;
        }
        // Seconds since Initialize, despite the name.
        var distance = Time.time - __start_time;
        if(distance > __fly_time)
        {
            // After the flight time the item keeps falling along the arc until it is below the
            // landing height, then stays put and counts display time.
            if(CatMathUtil.CompareTo(transform.position.y,__height) < 0)
            {
                if(__animation != null)
                {
                    if (!__animation.isPlaying)
                    {
                        __animation.Play("E_Coin_Test_1");
                    }
                }

               
                __show_duration += Time.deltaTime;
                // Once the item has been shown long enough, the effect is stopped through SFXPlay
                // and DropEffect spawns the pickup effect at the landing point.
                if (__show_duration > RefGeneral.GetFloatValue("DropItemDisplayDuration"))
                {
                    Singleton<SFXPlay>.Instance.StopSfx(__toRecyle);
                    var endPos = new Vector3(transform.position.x, __height, transform.position.z);
                    ItemDropManager.DropEffect(endPos,__item_id,__count);
                }

                return;
            }
           
        }

      
        transform.position = __start_position + __direction * distance * __h_v_original + new Vector3(0, __v_v_original * distance - 5* distance * distance, 0);
    }

    
}
