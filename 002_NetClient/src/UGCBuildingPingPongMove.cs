using UnityEngine;

/// <summary>
/// Idle bob of a UGC building model: while enabled it moves up and down along its local y axis,
/// back and forth over amplitude once every period seconds. Disabling it (as the editors do while
/// a building is dragged or placed) puts the model back where it started.
/// </summary>
public class UGCBuildingPingPongMove : MonoBehaviour
{
    //上下浮动距离
    public float amplitude = 0.2f;
    //往返一次的时间
    public float period = 2f;

    private Vector3 startLocalPosition;
    private float time;

    private void Awake()
    {
        startLocalPosition = transform.localPosition;
    }

    private void OnEnable()
    {
        time = 0f;
    }

    private void Update()
    {
        if (period <= 0f)
        {
            return;
        }
        time += Time.deltaTime;
        float offset = Mathf.PingPong(time * 2f * amplitude / period, amplitude);
        transform.localPosition = startLocalPosition + Vector3.up * offset;
    }

    private void OnDisable()
    {
        transform.localPosition = startLocalPosition;
    }
}
