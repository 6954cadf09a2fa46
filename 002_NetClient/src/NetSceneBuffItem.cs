/*
 * Builds a buff object in the scene from its config id: Create resolves the config, drops an empty
 * GameObject onto the ground under the given x and z, plays start and looping effects from the
 * linked effect config, and spawns a camera-facing name label offset from the item. Destroy
 * reverses this by stopping both effects, playing the end effect at the object's position, and
 * destroying the label and the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetSceneBuffItem
{

    private uint instId;
    private ushort itemId;

    private GameObject itemGo;
    private EffectCtrl startEffectGo;
    private EffectCtrl lastEffectGo;
    private RefBuffEffect refEffect;
    private GameObject goText;
    private Text txtName;
    #region 外部属性

    public int InstId
    {
        get
        {
            return (int)instId;
        }
    }

    public int ItemId
    {
        get
        {
            return itemId;
        }
    }

    public Vector3 position
    {
        get
        {
            // Falls back to the origin when the item has no GameObject, which happens when Create
            // found no config for the item id.
            if (itemGo)
                return itemGo.transform.position;
            else
                return Vector3.zero;

        }
    }

    #endregion


    public static NetSceneBuffItem Create(uint instId, ushort _itemId, float _posX, float _posZ)
    {
        RefSceneBuff refBuffItem = RefSceneBuff.GetRefData(_itemId);
        NetSceneBuffItem netSceneBuffItem = new NetSceneBuffItem();
        netSceneBuffItem.instId = instId;
        netSceneBuffItem.itemId = _itemId;
        // Without a config nothing is built, and the returned item carries only its ids.
        if (refBuffItem != null)
        {
            netSceneBuffItem.itemGo = new GameObject();
            //获取投射物最终射下来的点
            netSceneBuffItem.itemGo.transform.position = new Vector3(_posX, 0, _posZ);
            // Casts down from 50 units above the point for up to 120 units against the ground
            // layer, so ground between y 50 and y -70 is found; on a miss the object stays at y 0.
            Ray ray = new Ray(netSceneBuffItem.itemGo.transform.position + new Vector3(0, 50, 0), Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 120, Layer.GroundMask))
            {
                netSceneBuffItem.itemGo.transform.position = new Vector3(_posX, hit.point.y, _posZ);
            }
            netSceneBuffItem.itemGo.name = string.Format("SceneBuff",_itemId);
            netSceneBuffItem.itemGo.SetActive(true);
            netSceneBuffItem.refEffect = RefBuffEffect.GetRefData(refBuffItem.effectId);
            if (netSceneBuffItem.refEffect != null)
            {
                if (!string.IsNullOrEmpty(netSceneBuffItem.refEffect.StartEffect))
                {
                    // Both effects are played on itemGo and their handles are kept so Destroy can
                    // stop them.
                    netSceneBuffItem.startEffectGo = Singleton<SFXPlay>.Instance.Play(netSceneBuffItem.itemGo, netSceneBuffItem.refEffect.StartEffect, Vector3.zero);
                }
                if (!string.IsNullOrEmpty(netSceneBuffItem.refEffect.EffectName))
                {
                    netSceneBuffItem.lastEffectGo = Singleton<SFXPlay>.Instance.Play(netSceneBuffItem.itemGo, netSceneBuffItem.refEffect.EffectName, Vector3.zero);
                }
            }
            netSceneBuffItem.goText = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("sceneBuffNameCtrl", false, true));
            Transform root = UI3DWidgetManager.GetRoot(netSceneBuffItem.goText).transform;
            netSceneBuffItem.goText.transform.SetParent(root);
            netSceneBuffItem.goText.transform.localScale = Vector3.one;
            // The label sits at the ground-snapped position plus the config offset, so ground at
            // (4, 1, 6) with an offset of (0, 2, 0) puts it at (4, 3, 6).
            netSceneBuffItem.goText.transform.position = new Vector3(netSceneBuffItem.itemGo.transform.position.x + refBuffItem.fix.x, netSceneBuffItem.itemGo.transform.position.y + refBuffItem.fix.y,
                netSceneBuffItem.itemGo.transform.position.z + refBuffItem.fix.z);
            UGUITool.AddMissingComponent<FacingMainCamera>(netSceneBuffItem.goText);
            netSceneBuffItem.txtName = UGUITool.GetChildControl<Text>(netSceneBuffItem.goText, "Go_Name/Txt_Name");
            netSceneBuffItem.txtName.text = GameMessage.GetLang(refBuffItem.name);
        }
        return netSceneBuffItem;
    }

    public void Destroy()
    {
        // Effects exist only when an effect config was found, so otherwise the whole effect
        // cleanup is skipped.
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
                Singleton<SFXPlay>.Instance.PlayInPos(itemGo.transform.position, refEffect.EndEffect);
            }
        }
        if (goText)
            Object.Destroy(goText);
        Object.Destroy(itemGo);
    }
}
