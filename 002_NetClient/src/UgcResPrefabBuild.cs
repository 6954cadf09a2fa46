/*
 * Shows a resource island on the world map, with its model taken from RefUGCResIslandPrefab by the
 * island's prefab id. Init loads and attaches that model, labels the name control with only the
 * resource name, and fills a resource icon bubble from the info. Clicks on Npc or Enemy islands
 * open the attack deploy window; other owners get no window.
 */
using UnityEngine;

public class UgcResPrefabBuild : WorldMapBuild
{
    private UgcResIconBubble iconBubble;

    private GameObject buildGo;

    public int prefabId { get; private set; }

    public UgcResIslandTypes resourceType { get; private set; }

    private WorldMapModel.IslandBelongType belongType;

    protected override void Awake()
    {
    }

    protected override void OnDestroy()
    {
        WorldMapBuildingNameCtrlMgr.Reycle(iconBubble);
        iconBubble = null;
        base.OnDestroy();
    }

    protected override void OnClearIconBubble()
    {
        WorldMapBuildingNameCtrlMgr.Reycle(iconBubble);
        iconBubble = null;
        GameObject.Destroy(buildGo);
    }

    /// <summary>
    /// parent must not be null because the anchor lookups use it directly. The name control and
    /// bubble are created only on the first call, while InitInfo and belongType are refreshed on
    /// every call.
    /// </summary>
    public WorldMapBuild Init(WorldMapModel.UgcResIslandInfo info, GameObject parent)
    {
        baseId = info.baseId;
        prefabId = info.prefabId;
        resourceType = info.resourceType;

        // The prefab row is looked up from info.prefabId, whereas UgcResBuild receives its row
        // from the caller.
        RefUGCResIslandPrefab refData = RefUGCResIslandPrefab.GetRefData(info.prefabId);
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(refData.buildingPrefabName);
        buildGo = Instantiate(prefab);

        //挂载
        if (parent)
        {
            buildGo.transform.SetParentEx(parent.transform, Vector3.zero, Quaternion.identity, Vector3.one);
        }

        if (nameCtrl == null)
        {
            GameObject namePointObj = parent.transform.Find("NamePoint").gameObject;
            nameCtrl = WorldMapBuildingNameCtrlMgr.RequireBuildingNameCtrl();
            nameCtrl.Init(GetName(info.resourceType), namePointObj.transform, OnClick);
        }
        nameCtrl.gameObject.name = parent.name + "_" + info.islandType + "_nameBubble";

        if (iconBubble == null)
        {
            GameObject bubblePointObj = parent.transform.Find("BubblePoint").gameObject;
            iconBubble = WorldMapBuildingNameCtrlMgr.RequireUgcResIconBubble();
            iconBubble.Init(bubblePointObj.transform);
            iconBubble.gameObject.name = StringUtil.StringBuild(parent.name, info.islandType + "_ResPrefabIconBubble");
        }
        iconBubble.InitInfo(info);
        belongType = info.belongType;
        baseId = info.baseId;

            return this;
    }

    /// <summary>
    /// When the base OnClick returns true, this returns false. Otherwise it returns true, even for
    /// own islands where nothing opens.
    /// </summary>
    protected override bool OnClick()
    {
        if (base.OnClick())
            return false;

        if (belongType == WorldMapModel.IslandBelongType.Npc || belongType == WorldMapModel.IslandBelongType.Enemy)
        {
            UGCAttackDeployBiz biz = new UGCAttackDeployBiz(baseId);
            Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", biz);
        }
        return true;
    }
}
