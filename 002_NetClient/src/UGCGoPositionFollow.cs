/*
 * Lowers this object below its starting height by Curvature times the squared horizontal distance
 * to the camera pivot's parent, so farther objects sink more and the ground looks curved. It
 * recomputes only on frames when that parent has moved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCGoPositionFollow : MonoBehaviour
{
    Vector3 oldPos = Vector3.zero;//跟随物体上一个坐标
    public bool IsInworld;
    public float Curvature = 0.002f;
    private Transform mUGCCameraPovitParent;
    private Transform mCacheTranform;
    private float mOriginalPosY;//原始坐标y

    void Start()
    {
        Curvature = IsInworld ? 0.002f : 0.002f;

        mUGCCameraPovitParent = IsInworld ? SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.CameraPivot.parent : SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.GoUGCCameraPivot.transform.parent;
        mCacheTranform = transform;
        // The starting Y is captured once and is the base every drop is measured from.
        mOriginalPosY = mCacheTranform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = mUGCCameraPovitParent.position;
        if (pos != oldPos)
        {
			Vector3 selfPos = mCacheTranform.position;
            float xVar = (pos.x - selfPos.x) * (pos.x - selfPos.x) * Curvature;
            float zVar = (pos.z - selfPos.z) * (pos.z - selfPos.z) * Curvature;
            // Example: 10 units away on X and level on Z at 0.002 gives 0.2 below mOriginalPosY.
            float yVar = -xVar - zVar;
            mCacheTranform.position = selfPos.SetY(mOriginalPosY + yVar);
            oldPos = pos;
        }
    }
}
