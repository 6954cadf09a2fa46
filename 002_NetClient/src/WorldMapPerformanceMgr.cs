using System;
using UnityEngine;

/// <summary>
/// 世界地图表现
/// What the main stage does to the world map's look, through its camera controller
/// (position, camera animations, zoom) and the UGC castle bubbles shown over the map.
/// </summary>
public class WorldMapPerformanceMgr
{
    public WorldCameraController WorldCameraController { get; set; }

    /// <summary>
    /// With _isAuto the camera glides there and _event runs on arrival; otherwise it jumps.
    /// </summary>
    public void SetWorldMapCameraPosition(Vector3 _position, bool _isAuto = false, Action _event = null)
    {
        WorldCameraController.SetCameraPosition(_position, _isAuto, _event);
    }

    public void PlayCameraAnim(string _animName, Action _event = null)
    {
        WorldCameraController.PlayCameraAnim(_animName, _event);
    }

    public void RemoveCameraAnim()
    {
        WorldCameraController.RemoveCameraAnim();
    }

    public void SetFirstEnter(bool _isFirst)
    {
        WorldCameraController.SetFirstEnter(_isFirst);
    }

    //镜头高度复位
    public void RestWorldMapCameraZ()
    {
        WorldCameraController.ResetZ();
    }

    public void ShowWorldBuildingBubble(bool _show)
    {
        if (!SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            return;
        }
        if (_show)
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowUGCBubble();
        }
        else
        {
            SingletonMonoBehaviour<UIRootTwoD>.Instance.HideUGCBubble();
        }
    }
}
