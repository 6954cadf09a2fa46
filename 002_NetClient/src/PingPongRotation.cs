/*
 * Swings the local rotation back and forth around OriginalEuler on each axis, with all axes driven
 * by the same Time.time * Speed.
 */
using UnityEngine;


public class PingPongRotation : MonoBehaviour
{
    public float Speed;
    public Vector3 OriginalEuler = Vector3.zero;
    public float AmplitudeX = 20.0f;
    public float AmplitudeY = 20.0f;
    public float AmplitudeZ = 20.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void LateUpdate()
    {
        float x = 0;
        // PingPong runs from 0 to A and back, shifted by -A/2, so AmplitudeX 20 swings from -10 to
        // +10 degrees; near-zero amplitudes are skipped and that axis stays at 0.
        if (Mathf.Abs(AmplitudeX) > 0.00001f)
        {
            x = -AmplitudeX * 0.5f + Mathf.PingPong(Time.time * Speed, AmplitudeX);
        }

        float y = 0;
        if (Mathf.Abs(AmplitudeY) > 0.00001f)
        {
            y = -AmplitudeY * 0.5f + Mathf.PingPong(Time.time * Speed, AmplitudeY);
        }

        float z = 0;
        if (Mathf.Abs(AmplitudeZ) > 0.00001f)
        {
            z = -AmplitudeZ * 0.5f + Mathf.PingPong(Time.time * Speed, AmplitudeZ);
        }

        transform.localEulerAngles = OriginalEuler + new Vector3(x, y, z);
    }
}
