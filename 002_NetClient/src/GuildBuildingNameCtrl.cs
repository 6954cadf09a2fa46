/*
 * A clickable name label that follows a guild building's transform through the FollowGameObject
 * base. Init sets the target with zero offset, writes the name, snaps the label into place and
 * routes button clicks to the given callback.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GuildBuildingNameCtrl : FollowGameObject
{
    public Button button;
    public Text txtName;
    public Image redPoint;

    public Action OnClickEvent;



    protected override void OnAwake()
    {
        base.OnAwake();
    }


    protected override void OnDestroy()
    {
        // Drops the callback so a destroyed label keeps no reference to its caller.
        OnClickEvent = null;
    }

    public void Init(string _name, Transform _target, Action _OnClickEvent)
    {
        followObj = _target;
        offset = Vector3.zero;

        txtName.text = _name;

        transform.localScale = Vector3.one;
        transform.position = followObj.position + offset;
        OnClickEvent = _OnClickEvent;
        // Clearing first leaves a single OnClick handler however often Init runs.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnClick);
    }

    private Quaternion prevRotation = Quaternion.identity;
    protected override void LateUpdate()
    {
        base.LateUpdate();
    }

    private void OnClick()
    {
        if (OnClickEvent != null)
        {
            OnClickEvent();
        }
    }
}
