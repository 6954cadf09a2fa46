/*
 * A MonoBehaviour that moves its object straight toward a target transform at 10 units per second.
 * Once the squared distance measured before the step drops below 0.5 (about 0.71 units), it stops
 * the object's EffectCtrl through SFXPlay and drops the target, so it stops moving.
 */
using UnityEngine;

public class BulletSimpleFollow : MonoBehaviour
{
#region 字段及其方法
    private Transform m_Target;
#endregion
    public BulletSimpleFollow()
    {
    }

    public void Initialize(Transform t)
    {
        this.m_Target = t;
    }

    void Update()
    {
        if(m_Target == null)
        {
            return;
        }

        Vector3 m_dir = m_Target.position;
        Vector3 m_toTarget = m_dir - this.transform.position;
        Vector3 m_func = m_toTarget.normalized;
        transform.position += 10f * m_func * Time.deltaTime;
        float sqrDis = Vector3.SqrMagnitude(m_toTarget);
        if (sqrDis < 0.5f)
        {
            Singleton<SFXPlay>.Instance.StopSfx(GetComponent<EffectCtrl>());
            m_Target = null;
        }
    }

    void OnDestroy()
    {
        m_Target = null;
    }
}
