/*
 * Name label with a button that follows a world target and copies the main world camera's rotation
 * each frame, so it keeps facing the viewer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapFogNameCtrl : FollowGameObject
{
	public Button button;
	public Text txtName;

    Action OnClickEvent=null;
	protected override void OnAwake()
	{
		base.OnAwake ();
	}

    /// <summary>
    /// Removes earlier listeners before adding OnClick, so reusing a label does not stack handlers
    /// from earlier Init calls.
    /// </summary>
    public void Init(string _name,Transform _target,Action _OnClickEvent)
	{
		followObj = _target;
		offset = Vector3.zero;
		txtName.text = _name;
		transform.localScale = Vector3.one;
        OnClickEvent = _OnClickEvent;
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
	}

	protected override void  LateUpdate ()
	{
		base.LateUpdate();
		transform.rotation = CameraManager.MainWorldCamera.transform.rotation;
	}

    void OnClick()
    {
        if(OnClickEvent!=null)
            OnClickEvent();
    }
}
