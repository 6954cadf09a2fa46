/*
 * Builds floating tip bubbles over buildings and keeps every one it creates in a static list so
 * they can all be destroyed together. RequireBuildingSuspendedTip picks a UI prefab name from the
 * bubble type and the building's reference data. It then instantiates that prefab, registers the
 * tip in the list and initialises it. DestroyAllBubble tears down the whole list at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuildingSuspendedTipMgr
{
    private static List<BuildingSuspendedTipCtrl> buildingBubbleList = new List<BuildingSuspendedTipCtrl>();

    public static BuildingSuspendedTipCtrl RequireBuildingSuspendedTip(BuildingController _buildingCtrl, int _buildingId, BuildingBubble _type)
    {
        BuildingSuspendedTipCtrl suspendedTip = null;
        GameObject bubbleObj = null;
        string bubbleName = string.Empty;
        var buildingData = RefBuildingInfo.GetRefData(_buildingId);
        // UnLock uses a fixed prefab. The other listed types take a prefab name from the
        // building's reference record, split between its preferred and flexible bubble fields.
        switch (_type)
        {
            case BuildingBubble.UnLock:
                bubbleName = "BuildingUnLockTipCtrl";
                break;
            case BuildingBubble.StationReward:
            case BuildingBubble.LuckDraw:
            case BuildingBubble.Mystery:
            case BuildingBubble.Mail:
            case BuildingBubble.Activity:
            case BuildingBubble.NewUGCResource:
            case BuildingBubble.StarSoulLuckdraw:
                bubbleName = buildingData.PreferredBubble;
                break;
            case BuildingBubble.StationableOrUpgrade:
            case BuildingBubble.ActivityLuckDraw:
            case BuildingBubble.NewUGCRecord:
            case BuildingBubble.ActivitySecond:
                bubbleName = buildingData.FlexibleBubble;
                break;
        }
        bubbleObj = UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(bubbleName, false, true));
        
        bubbleObj.name = StringUtil.StringBuild(_type, "_", _buildingCtrl.buildingType);
        suspendedTip = bubbleObj.GetComponent<BuildingSuspendedTipCtrl>();
        buildingBubbleList.Add(suspendedTip);
        suspendedTip.Init(_type, _buildingId, _buildingCtrl, new Vector3(0, 0, 0));      
        return suspendedTip;
    }

    public static void DestroyAllBubble()
    {
        for (int i = buildingBubbleList.Count - 1; i >= 0; i--)
        {
            // Entries already destroyed elsewhere compare equal to null under Unity's overloaded
            // equality, so they are skipped instead of being destroyed twice.
            if (buildingBubbleList[i] != null)
            {
                GameObject.Destroy(buildingBubbleList[i].gameObject);
            }
        }
        buildingBubbleList.Clear();
    }
}
