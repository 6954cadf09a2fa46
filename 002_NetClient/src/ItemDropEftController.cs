/*
 * Pulls a drop effect toward the main hero's mid-body, speeding up every frame. On arrival it
 * plays a hit effect, destroys itself and reports the item id and count through MsgSender.
 * Initialize reads the start speed and the per-frame speed gain from config.
 */
using UnityEngine;

public class ItemDropEftController : MonoBehaviour
{
    float __speed;
    float __aspeed;

    int __item_id;
    int __count;

    void Start ()
    {
		
	}

    public void Initialize(int _item_id,int _count)
    {
        __item_id = _item_id;
        __count = _count;
        __speed = RefGeneral.GetFloatValue("DropItemEffectSpeed02");
        __aspeed = RefGeneral.GetFloatValue("DropItemEffectAcceleratedSpeed");
    }
	
	// Update is called once per frame
	void Update ()
    {
        //未开始战斗不运动
        if (CatGame.CurrentTimeScale == 0)
        {
            return;
        }

        var hero = Singleton<PlayerMgr>.Instance.GetMainHero();

        if(hero == null)
        {
            return;
        }
        // The target is recomputed every frame, so the effect follows a moving hero, aiming half
        // the hero's height above its position.
        var endpos = hero.Position  + new Vector3(0, hero.GetHeight() * 0.5f, 0);
        transform.position = Vector3.MoveTowards(transform.position, endpos, __speed * Time.deltaTime);
        // Speed grows by a fixed amount per frame, not per second.
        __speed += __aspeed;
        var distance = Vector3.Distance(endpos, transform.position);
        // Anything within 0.5 units counts as arrived. The message still goes out after Destroy,
        // because Unity destroys the object at the end of the frame.
        if (distance < 0.5f)
        {
            Singleton<SFXPlay>.Instance.PlayInPos(transform.position, "E_Coin_Hit_1", 1.0f);
            UnityEngine.Object.Destroy(gameObject);
            MsgSender.SendMsg(SendType.ShowBattleItemDrop, __item_id,__count);
        }
    }
}
