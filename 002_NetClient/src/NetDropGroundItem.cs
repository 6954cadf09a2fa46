/*
 * Shows an item dropped on the ground as a scene object at the given x/z, raised to ground height,
 * and attaches start and lasting effects from the scene-buff and buff-effect tables. Create builds
 * the item; Destroy stops those effects, plays any end effect where the item stood, and removes
 * the object.
 */
using System;
using UnityEngine;

public class NetDropGroundItem
{
    private UInt32 instId; //实例id
    private UInt16 itemId; //道具id
    private GameObject itemGo; //创建的模型
    private GameObject startEffectGo;//开始时的特效
    private GameObject lastEffectGo;//持续的特效
    private RefBuffEffect refEffect;

    public NetDropGroundItem()
    {

    }

    public static NetDropGroundItem Create(UInt32 instId, UInt16 _itemId, float _posX, float _posZ)
    {
        // When no scene-buff row exists, the item is still returned, with only instId set: it gets
        // no object and no effects.
        RefSceneBuff refdata = RefSceneBuff.GetRefData(_itemId);
        NetDropGroundItem item = new NetDropGroundItem();
        item.instId = instId;
        if (refdata != null)
        {
            item.itemGo = new GameObject();
            item.itemGo.transform.position = new Vector3(_posX, 0, _posZ);
            // The ray starts 50 units above y=0 and reaches 120 down, so it finds ground between
            // y=50 and y=-70. On a miss the object stays at y=0.
            Ray ray = new Ray(item.itemGo.transform.position + new Vector3(0f, 50.0f, 0f), Vector3.down);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, 120.0f, Layer.GroundMask))
            {
                item.itemGo.transform.position = new Vector3(_posX, raycastHit.point.y, _posZ);
            }
            item.itemGo.name = string.Format("SceneBuff", _itemId);
            item.itemGo.SetActive(true);
            item.refEffect = RefBuffEffect.GetRefData(refdata.effectId);
            if (item.refEffect != null)
            {
                if (!string.IsNullOrEmpty(item.refEffect.StartEffect))
                {
                    // Both effects are played on itemGo with zero offset.
                    item.startEffectGo = Singleton<SFXPlay>.Instance.Play(item.itemGo, item.refEffect.StartEffect, Vector3.zero, 1, true, false);
                }
                if (!string.IsNullOrEmpty(item.refEffect.EffectName))
                {
                    item.lastEffectGo = Singleton<SFXPlay>.Instance.Play(item.itemGo, item.refEffect.EffectName, Vector3.zero, 1, true, false);
                }
            }
        }
        return item;
    }

    public void Destroy()
    {
        // Without a buff-effect row there are no effects to stop, so only the object is destroyed.
        if (refEffect != null)
        {
            if (startEffectGo != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(startEffectGo);
            }
            if (lastEffectGo != null)
            {
                Singleton<SFXPlay>.Instance.StopSfx(lastEffectGo);
            }
            if (!string.IsNullOrEmpty(refEffect.EndEffect))
            {
                // The end effect is played at a position rather than on itemGo, which is destroyed
                // on the next line.
                Singleton<SFXPlay>.Instance.PlayInPos(itemGo.transform.position, refEffect.EndEffect, 1);
            }
        }
        UnityEngine.Object.Destroy(itemGo);
    }
}
