/*
 * Each frame places this object on the follow target and turns it toward the point target on the
 * horizontal plane, doing nothing while either is unset.
 */
using UnityEngine;

/// <summary>
/// 【提示】指向Boss
/// </summary>
public class PointToBoss : MonoBehaviour
{
    public GameObject followTarget;
    public GameObject pointTarget;


    void Update()
    {
        if (followTarget != null && pointTarget != null)
        {
            gameObject.transform.position = followTarget.transform.position;
            gameObject.transform.rotation = Quaternion.LookRotation(pointTarget.transform.position.SetY(0) - followTarget.transform.position.SetY(0));
        }
    }
}
