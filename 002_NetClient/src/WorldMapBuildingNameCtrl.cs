/*
 * A world map building name label. Init binds it to a target transform and sets the name and a
 * click callback. LateUpdate keeps the label facing the same way as the main world camera.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///   <para>大地图建筑物名字标签控制脚本</para>
/// </summary>
public class WorldMapBuildingNameCtrl : FollowGameObject
{
    public Button button;
    public Text txtName;

    public Func<bool> OnClickEvent;

    /// <summary>
    ///   <para>上一次旋转值</para>
    /// </summary>
    private Quaternion prevRotation = Quaternion.identity;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnDestroy()
    {
        OnClickEvent = null;
    }
    /// <summary>
    ///   <para>初始化</para>
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="_target"></param>
    /// <param name="_OnClickEvent"></param>
    public void Init(string _name, Transform _target, Func<bool> _OnClickEvent)
    {
        followObj = _target;
        offset = Vector3.zero;

        txtName.text = _name;
        transform.localScale = Vector3.one;
        transform.position = followObj.position + offset;

        OnClickEvent = _OnClickEvent;

        // Clearing first keeps a single OnClick listener when the label is initialised again.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }


    protected override void LateUpdate()
    {
        // The rotation is copied only when the camera rotation differs from the last one applied.
        if (prevRotation != CameraManager.MainWorldCamera.transform.rotation)
        {
            transform.rotation = CameraManager.MainWorldCamera.transform.rotation;
            prevRotation = transform.rotation;
        }
    }

    private void OnClick()
    {
        // The callback's bool result is ignored.
        if (OnClickEvent != null)
            OnClickEvent();
    }
}
