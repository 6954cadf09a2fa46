/*
 * Lowers an object by the square of its horizontal distance from the world camera pivot, giving a
 * curved-world look. The height is always computed from the Y taken in Start, so offsets never add
 * up across frames.
 */
using UnityEngine;

public class WorldGoPositionFollow : MonoBehaviour
{
	private Transform mWorldCameraPovitParent;
	
	private Transform mCacheTransform;
	
	private Vector3 camOldPos = Vector3.zero;
	
	private float mOriginalPosY;
	
	public float Curvature = 0.0012f;
	
	// Use this for initialization
	void Start ()
    {
		mWorldCameraPovitParent = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.GetWorldCamera();
		mCacheTransform = transform;
		mOriginalPosY = mCacheTransform.position.y;
	}
	
	// Update is called once per frame
	void Update ()
    {
		Vector3 newCamPos = mWorldCameraPovitParent.position;
		// Skips the work on frames when the camera has not moved.
		if (newCamPos != camOldPos)
        {
			Vector3 selfPos = mCacheTransform.position;
			// For example, with dx = 10, dz = 0 and Curvature 0.0012, deltaX is 0.12, so the
			// object sits 0.12 below its original Y.
			float deltaX = (newCamPos.x - selfPos.x) * (newCamPos.x - selfPos.x) *Curvature;
			float deltaZ =(newCamPos.z - selfPos.z) * (newCamPos.z - selfPos.z) *Curvature;
			float deltaY = - deltaX - deltaZ;
			
			mCacheTransform.position = Unity.SetY(selfPos, mOriginalPosY + deltaY);
			camOldPos = newCamPos;
		}
	}
}
