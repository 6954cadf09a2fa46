/*
 * Copies a target's rotation onto this object in LateUpdate, after the target has moved this
 * frame. Start picks the target according to m_targetType. Vertical zeroes the x angle and
 * Horizontal zeroes the y angle.
 */
using UnityEngine;


/// <summary>
/// 背景看向主相机
/// </summary>
public class LookAtEx : MonoBehaviour {

	public Transform m_target;
	public enum TargetType
	{
		Custom,
		MainCamera,
		OrbitFollowCameraCtrl,
	}
	public TargetType m_targetType = TargetType.Custom;
	public enum RotateType
	{
		Straight,
		Vertical,
		Horizontal,
	}
	public RotateType m_rotateType = RotateType.Straight;
	
	void Start () {
		switch(m_targetType)
		{
		case TargetType.Custom:
			break;
		case TargetType.MainCamera:
            m_target = Camera.main.transform;
			break;
		case TargetType.OrbitFollowCameraCtrl:
			 // If the orbit camera singleton is missing at Start, the inspector target is kept and
			 // no later lookup happens.
			 if (OrbitFollowCameraCtrl.Instance != null)
             {
                //目标是OrbitFollow相机
                 m_target = OrbitFollowCameraCtrl.Instance.cam.transform;
             }
			break;
		}

	}
	
	void LateUpdate () {

		if (m_target == null) 
		{
			return;
		}
		switch(m_rotateType)
		{
		case RotateType.Straight:
			transform.rotation = m_target.rotation;
			break;
		case RotateType.Vertical:
			transform.eulerAngles = new Vector3(0,m_target.eulerAngles.y,m_target.eulerAngles.z);
			break;
		case RotateType.Horizontal:
			transform.eulerAngles = new Vector3(m_target.eulerAngles.x,0,m_target.eulerAngles.z);
			break;
		}
	}

}
