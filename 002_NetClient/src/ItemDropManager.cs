/*
 * Static helpers for the two stages of a drop. DropItem spawns the arcing item beside a position,
 * and DropEffect later swaps in the effect that homes on the hero. Both load their effect object
 * through LocalAssetMgr and give up silently if it cannot be loaded.
 */
using UnityEngine;
using System;

public class ItemDropManager
{
    /// <summary>
    /// 掉落一个道具
    /// </summary>
    /// <param name="_drop_pos">掉落起始的出现位置</param>
    /// <param name="_item_id">掉落物品的ID</param>
    /// <param name="rangeFix">掉落坐标修正范围</param>
    /// <param name="radius">掉落坐标水平距离半径</param>
    public static void DropItem(Vector3 _drop_pos, int _item_id,int count = 1, float rangeFix = 2.0f, float radius = 0.5f)
    {
        // The general drop prefab is the fallback; when an item type row is found, it supplies its
        // own drop effect name.
        string chunckName = RefGeneral.GetStringValue("DropCoinPrefabName");
        var item = RefUniformItem.GetRefdata(_item_id);
        var type = RefitemType.GetRefData((int)item.ItemType);
        if(type != null)
        {
            chunckName = type.dropEffect;
        }
        var effectCtrl = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(chunckName);
        if (effectCtrl == null)
        {
            return;
        }
        var itemDropCtrl = UGUITool.AddMissingComponent<ItemDropController>(effectCtrl);
        // Each axis is picked in [-(rangeFix + radius), rangeFix + radius], and the checks below
        // push values nearer than radius out to plus or minus radius. With the defaults the range
        // is -2.5 to 2.5, so 0.2 becomes 0.5 and -0.3 becomes -0.5. Exactly 0 is left as it is.
        var randomRangeX = UnityEngine.Random.Range(-rangeFix - radius, rangeFix + radius);
        var randomRangeZ = UnityEngine.Random.Range(-rangeFix - radius, rangeFix + radius);

        if(randomRangeX < radius && randomRangeX > 0)
        {
            randomRangeX = radius;
        }
        else if (randomRangeX > -radius && randomRangeX < 0)
        {
            randomRangeX = -radius;
        }

        if (randomRangeZ < radius && randomRangeZ > 0)
        {
            randomRangeZ = radius;
        }
        else if (randomRangeZ > -radius && randomRangeZ < 0)
        {
            randomRangeZ = -radius;
        }

        var startPos = _drop_pos;
        var endpos = _drop_pos + new Vector3(randomRangeX, 0, randomRangeZ);

        // Initialize runs before the object is activated, so its first Update already has the
        // flight data.
        itemDropCtrl.Initialize(_item_id, count, startPos, endpos);
        effectCtrl.gameObject.SetActive(true);
        effectCtrl.transform.position = startPos;
    }
    
    /// <summary>
    /// 掉落一个特效
    /// </summary>
    /// <param name="_pos">掉落位置</param>
    /// <param name="_item_id">掉落ID</param>
    /// <param name="_count">数量</param>
    public static void DropEffect(Vector3 _pos, int _item_id, int _count)
    {
       
        // Cloud iron gets its own effect, and every other item type uses the general one.
        string chunckName = "E_DropItem_Test_1";
        RefUniformItem item = RefUniformItem.GetRefdata(_item_id);
        if (item.ItemType == ItemType.CloudIron)
        {
            chunckName = "E_CloudIron_1";
        }
        var effectCtrl = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(chunckName);
        if (effectCtrl == null)
        {
            return;
        }
        // Removes at once any ItemDropController left on the loaded object, so only the homing
        // controller moves it.
        var itemDropCtrl = effectCtrl.GetComponent<ItemDropController>();
        if(itemDropCtrl!= null)
        {
            UnityEngineExtends.DestroyImmediate(itemDropCtrl);
        }

        effectCtrl.transform.position = _pos;
        var itemEftDropCtrl = UGUITool.AddMissingComponent<ItemDropEftController>(effectCtrl);
        itemEftDropCtrl.Initialize(_item_id, _count);
        itemEftDropCtrl.gameObject.SetActive(true);
    }



}
