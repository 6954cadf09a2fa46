/*
 * Shows a resource island on the world map and tracks whether it is under attack. Init records the
 * island info and then rebuilds the model, name label and icon bubble from it; the model comes
 * from the RefUGCResIslands row passed in. For the player's own islands, the time left until
 * fightEndTime becomes a countdown that Update lowers each frame. While that countdown is
 * positive, the attacked icon shows and clicks only show a tip. Once it runs out, Update hides the
 * attacked icon and, for own islands, sets the no-hero marker from garrisonedHero.
 */
using UnityEngine;
using System;

public class UgcResBuild : WorldMapBuild
{
    private UgcResIconBubble iconBubble;
    /// <summary>
    /// Kept so that Update can read garrisonedHero after the fight countdown ends.
    /// </summary>
    private WorldMapModel.UgcResIslandInfo ugcResIslandInfoinfo;
    private GameObject buildGo;
    public int prefabId { get; private set; }

    /// <summary>
    /// Seconds left in the current fight, counted down in Update. Zero or less means there is no
    /// fight.
    /// </summary>
    private double fightSecondsLeft;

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
    /// Once the countdown ends, the bubble calls repeat every frame but only change the images when
    /// their state differs. For example, 2.5 seconds left at 60 fps reaches zero after about 150
    /// frames.
    /// </summary>
    private void Update()
    {
        if (fightSecondsLeft > 0)
        {
            fightSecondsLeft -= Time.deltaTime;
        }
        if (iconBubble != null && fightSecondsLeft <= 0)
        {
            //自己岛屿且战斗已经结束
            iconBubble.SetAttackIconIsvisible(false);
            if (belongType == WorldMapModel.IslandBelongType.Myself)
            {
                iconBubble.SeGrassionHeroIsvisible(ugcResIslandInfoinfo.garrisonedHero);
            }
        }
    }

    /// <summary>
    /// Unlike the other buildings, every call rebuilds the model and re-initialises both bubbles,
    /// so calling Init again refreshes the island.
    /// </summary>
    public WorldMapBuild Init(WorldMapModel.UgcResIslandInfo info,RefUGCResIslands ugcRes, GameObject parent)
    {
        baseId = info.baseId;
        prefabId = info.prefabId;
        resourceType = info.resourceType;
        belongType = info.belongType;

        baseId = info.baseId;
        ugcResIslandInfoinfo = info;
        CreateIslandPrefab(ugcRes, parent);
        CreateNameBubble(info, parent);
        CreateIconBubble(info, parent);
        return this;
    }

    #region 私有方法
    /// <summary>
    /// 创建岛屿模型
    /// </summary>
    private void CreateIslandPrefab(RefUGCResIslands ugcRes, GameObject parent)
    {
        // Destroys the model from a previous Init, so repeated calls do not stack models under the
        // parent.
        if (buildGo != null)
        {
            GameObject.Destroy(buildGo);
        }

        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_Map(ugcRes.buildingPrefabName);
        buildGo = Instantiate(prefab);

        //挂载
        if (parent)
        {
            buildGo.transform.SetParentEx(parent.transform, Vector3.zero, Quaternion.identity, Vector3.one);
        }
    }

    /// <summary>
    /// The name control is fetched once but re-initialised on each call. Enemy islands prefix the
    /// player's name, so a player name P and a resource name R give "P R".
    /// </summary>
    private void CreateNameBubble(WorldMapModel.UgcResIslandInfo info, GameObject parent)
    {
        if (nameCtrl == null)
        {
            nameCtrl = WorldMapBuildingNameCtrlMgr.RequireBuildingNameCtrl();

        }
        string strName = GetName(info.resourceType);
        if (belongType == WorldMapModel.IslandBelongType.Enemy)
        {
            strName = info.playerName + " " + strName;
        }
        GameObject namePointObj = parent.transform.Find("NamePoint").gameObject;
        nameCtrl.Init(strName, namePointObj.transform, OnClick);
        nameCtrl.gameObject.name = parent.name + "_" + info.islandType + "_nameBubble";
    }

    private void CreateIconBubble(WorldMapModel.UgcResIslandInfo info, GameObject parent)
    {
        if (iconBubble == null)
        {
            iconBubble = WorldMapBuildingNameCtrlMgr.RequireUgcResIconBubble();
        }
        GameObject bubblePointObj = parent.transform.Find("BubblePoint").gameObject;
        iconBubble.Init(bubblePointObj.transform);
        iconBubble.InitInfo(info);
        iconBubble.gameObject.name = StringUtil.StringBuild(parent.name, info.islandType + "_ResIconBubble");

        // Resets the fight state and hides the no-hero marker before the owner check, so a bubble
        // reused from an earlier Init starts clean.
        fightSecondsLeft = 0;
        iconBubble.SetAttackIconIsvisible(false);
        iconBubble.SeGrassionHeroIsvisible(true);

        if (belongType == WorldMapModel.IslandBelongType.Myself)
        {
            // Only own islands count down. For Npc and Enemy islands the countdown stays 0 and the
            // attacked icon stays hidden.
            fightSecondsLeft = TimeUtil.GetDeltaTimeInSeconds(info.fightEndTime, DateTime.Now);
            if (fightSecondsLeft > 0)
            {
                iconBubble.SetAttackIconIsvisible(true);
            }
        }
    }

    #endregion

    /// <summary>
    /// The base check comes first, and then an ongoing fight blocks the click with a tip and
    /// returns false. Own islands open the info window, and Npc or Enemy islands open attack
    /// deploy. Any other owner type opens nothing but still returns true.
    /// </summary>
    protected override bool OnClick()
    {
        if (base.OnClick())
            return false;

        if (fightSecondsLeft > 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("UgcAttackedTip"), 200, 1);
            return false;
        }

        if (belongType == WorldMapModel.IslandBelongType.Myself)
        {
            UGCSelfResIslandViewBiz biz = new UGCSelfResIslandViewBiz(baseId);
            Singleton<UIWindowController>.Instance.OpenWindow("UgcSelfResIslandInfoWin", biz);
        }
        else if (belongType == WorldMapModel.IslandBelongType.Npc || belongType == WorldMapModel.IslandBelongType.Enemy)
        {
            UGCAttackDeployBiz biz = new UGCAttackDeployBiz(baseId);
            Singleton<UIWindowController>.Instance.OpenWindow("UGCAttackDeployWin", biz);
        }
        return true;
    }
}
