/*
 * Runs a world-map building for a base island built from a table prefab. Init stores the base and
 * prefab ids, spawns the building model, and creates the name label and level icon bubble once
 * each. The name label is renamed on every call. Clearing the icon bubble also destroys the
 * spawned model, while destroying the component only recycles the bubble. A click opens the attack
 * deploy window for this base.
 */
using UnityEngine;

public class UgcBasePrefabBuild : WorldMapBuild
{
    private GameObject buildGo;

    private UgcPlayerIconBubble iconBubble { get; set; }

    public int prefabId
    {
        get;
        private set;
    }


    //初始化
    protected override void Awake()
    {
    }

    protected override void OnDestroy()
    {
        // Recycling returns the bubble to the shared manager; nulling the field keeps this
        // building from using it afterwards.
        WorldMapBuildingNameCtrlMgr.Reycle(iconBubble);
        iconBubble = null;
        base.OnDestroy();
    }

    protected override void OnClearIconBubble()
    {
        // Used when the building is rebuilt or removed by the server, so the spawned model is
        // destroyed together with the bubble.
        WorldMapBuildingNameCtrlMgr.Reycle(iconBubble);
        iconBubble = null;
        //被重新创建的时候，创建的scene对应prefab也需销毁
        //后一种情况，是被服务器删除了
        GameObject.Destroy(buildGo);
    }

    public WorldMapBuild Init(WorldMapModel.UgcBaseIslandInfo info, GameObject parent)
    {
        baseId = info.baseId;
        prefabId = info.prefabId;
        RefUGCBaseIslandPrefab buildingUgc = RefUGCBaseIslandPrefab.GetRefData(info.prefabId);

        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(buildingUgc.buildingPrefabName);
        buildGo = GameObject.Instantiate(prefab);

        // Unity's bool check is false for a null or destroyed parent, in which case the model
        // stays at the scene root.
        if (parent)
        {
            buildGo.transform.SetParentEx(parent.transform, Vector3.zero, Quaternion.identity, Vector3.one);
        }

        RefUGCBaseIslandPrefab refUGCPrefab = RefUGCBaseIslandPrefab.GetRefData(info.prefabId);

        if (nameCtrl == null)
        {
            GameObject namePoint = parent.transform.Find("NamePoint").gameObject;
            nameCtrl = WorldMapBuildingNameCtrlMgr.RequireBuildingNameCtrl();
            nameCtrl.Init(GameMessage.GetLang(refUGCPrefab.buildingName), namePoint.transform, OnClick);
        }
        // Renamed on every Init, even when an existing label is reused.
        nameCtrl.name = parent.name + "_" + info.islandType.ToString() + "_nameBubble";


        if (iconBubble == null)
        {
            GameObject bubblePoint = parent.transform.Find("BubblePoint").gameObject;
            iconBubble = WorldMapBuildingNameCtrlMgr.RequireUgcPlayerIconBubble();
            iconBubble.Init(bubblePoint.transform);
            iconBubble.name = StringUtil.StringBuild(parent.name, info.islandType.ToString() + "_BasePrefabIconBubble");
        }
        //UGC搭建房显示等级图标
        iconBubble.InitInfo(refUGCPrefab.level, false);


        return this;
    }

    protected override bool OnClick()
    {
        if (base.OnClick())          // 判断按钮点击状态
            return false;

        // The window gets a fresh deploy object for this base's id on each click.
        UGCAttackDeployBiz _biz = new UGCAttackDeployBiz(this.baseId);
        Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", _biz, null);
        return true;

    }
}
