/*
 * Shows another player's base on the world map, built from an island info record. Init loads the
 * configured enemy base prefab under the parent, labels the name control with the player's name,
 * and shows the island level in an icon bubble. Each frame, Update turns the bubble's red point on
 * once the local clock reaches removableTime. A click asks the war model for the opponent's
 * defence and then opens the attack deploy window if that request succeeds.
 */
using UnityEngine;
using System;

public class UgcPlayerBuild : WorldMapBuild
{
    private UgcPlayerIconBubble iconBubble;
    private GameObject buildGo;

    /// <summary>
    /// Compared with DateTime.Now every frame. For example, a value ten seconds ahead keeps the red
    /// point hidden for about ten seconds.
    /// </summary>
    public DateTime removableTime;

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

    private void Update()
    {
        if (iconBubble != null)
        {
            iconBubble.RedPointIsvisible(removableTime <= DateTime.Now);
        }
    }

    /// <summary>
    /// parent must not be null because the anchor lookups use it directly. The name control and
    /// bubble are made only once and are reused on later calls.
    /// </summary>
    public WorldMapBuild Init(WorldMapModel.UgcBaseIslandInfo info, GameObject parent)
    {
        baseId = info.baseId;

        int prefabId = info.prefabId;

        removableTime = info.removableTime;

        string bulidPath = RefGeneral.GetStringValue("UgcEnemyBaseBuildPrefab", string.Empty);
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(bulidPath);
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
            nameCtrl.Init(info.playerName, namePointObj.transform, OnClick);
        }
        nameCtrl.gameObject.name = parent.name + "_" + info.islandType + "_nameBubble";

        if (iconBubble == null)
        {
            GameObject bubblePointObj = parent.transform.Find("BubblePoint").gameObject;
            iconBubble = WorldMapBuildingNameCtrlMgr.RequireUgcPlayerIconBubble();
            iconBubble.Init(bubblePointObj.transform);
            iconBubble.gameObject.name = StringUtil.StringBuild(parent.name, info.islandType + "_BasePrefabIconBubble");
        }
        iconBubble.InitInfo(info.islandLevel);
        return this;
    }

    /// <summary>
    /// Returns true as soon as the request is sent, and the window opens later only if the callback
    /// reports success. When the base OnClick returns true, nothing is sent and false is returned.
    /// </summary>
    protected override bool OnClick()
    {
        if (base.OnClick())
            return false;

        var warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
        warModel.RequestQueryOpponentDefendForm(baseId, _ok =>
        {
            if (_ok)
            {
                UGCAttackDeployBiz biz = new UGCAttackDeployBiz(baseId);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", biz);
            }
        });

        return true;
    }
}
