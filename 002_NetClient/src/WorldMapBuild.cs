/*
 * A base component for world map buildings. Each carries a baseId used for lookups and a pooled
 * name label, which is returned to its pool on destroy or by ReycleAllBubble. Subclasses can clear
 * icon bubbles, localize resource-island names, and read the camera's moving flag on click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WorldMapBuild : MonoBehaviour
{
    private int _baseId;
    public int baseId
    {
        set { _baseId = value; }
        get { return _baseId; }
    }

    WorldMapBuildingNameCtrl _nameCtrl = null;
    public WorldMapBuildingNameCtrl nameCtrl
    {
        set { _nameCtrl = value; }
        get { return _nameCtrl; }
    }
    protected virtual void Awake()
    { }
    protected virtual void OnDestroy()
    {
        WorldMapBuildingNameCtrlMgr.Reycle(nameCtrl);
        nameCtrl = null;
    }
    protected virtual void OnClearIconBubble() { }
    /// <summary>
    /// Returns the label to its pool and clears the reference, then lets subclasses clear their
    /// icon bubbles.
    /// </summary>
    public void ReycleAllBubble()
    {
        WorldMapBuildingNameCtrlMgr.Reycle(nameCtrl);
        nameCtrl = null;
        OnClearIconBubble();
    }

    /// <summary>
    /// Any type other than the four listed returns an empty string.
    /// </summary>
    public string GetName(UgcResIslandTypes type)
    {
        string name = string.Empty;
        switch (type)
        {
            case UgcResIslandTypes.Gold: name = GameMessage.GetLang("UgcGoldResIslandName"); break;
            case UgcResIslandTypes.Diamond: name = GameMessage.GetLang("UgcDiamondResIslandName"); break;
            case UgcResIslandTypes.TrainStone: name = GameMessage.GetLang("UgcTrainStoneResIslandName"); break;
            case UgcResIslandTypes.MagicSpar: name = GameMessage.GetLang("UgcMagicSparResIslandName"); break;
        }
        return name;
    }

    /// <summary>
    /// 添加点击遮罩移动判断
    /// </summary>
    protected virtual bool OnClick()
    {
        return WorldCameraController.isMove;
    }
}
