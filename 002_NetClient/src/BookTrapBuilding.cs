/*
 * A trap building that pauses its ping-pong movement while the mouse is held on it and resumes it
 * on release. Each frame it also passes the result of a constructability check to a guide plane
 * found among its children.
 */
using UnityEngine;

public class BookTrapBuilding : UGCEditTrap {
	private Transform mountPoint;
	private bool isMoving = false;	//是否正在移动物体

	private UGCConstructableGuidePlane guidePlane;
	
	private UGCBuildingOptionCtrl confirmCancelBox;

	private UGCBuildingPingPongMove pingPongMove;

	private bool isPress = false;

	protected override void Awake()
	{
		base.Awake();
		// These lookups run once; OnMouseDown, OnMouseUp and Update then expect the guide plane
		// and movement component to be on the prefab.
		guidePlane = gameObject.GetComponentInChildren<UGCConstructableGuidePlane>();
		mountPoint = transform.Find("MountPoint");
		pingPongMove = gameObject.GetComponent<UGCBuildingPingPongMove>();
	}

	public void AddEditTool()
	{
	}
	
	void OnMouseDown()
	{
		isPress = true;
		// Disabling the movement component freezes the building while pressed; OnMouseUp
		// re-enables it.
		pingPongMove.enabled = false;
	}
	
	void OnMouseUp()
	{
		isPress = false;
		pingPongMove.enabled = true;
	}
	
	protected override void Update()
	{
		base.Update();

		if(CheckContructable())
		{
			guidePlane.SetAllowState(true);
		}
		else
		{
			guidePlane.SetAllowState(false);
		}

		if(isPress)
		{
			CatDebugger.Log("移动建筑物todo");
		}
	}

	void FixedUpdate()
	{
	}

    bool CheckContructable()
    {
        return false;
    }
}
