/*
 * Each frame moves the object along its up axis by sinHeight times a sine of fixed time.
 */
using UnityEngine;

public class SlowBreatheMovement : MonoBehaviour
{
    public float sinSpeed;
    public float sinHeight;

    void Update()
    {
        transform.Translate(new Vector3(0,sinHeight,0) * Mathf.Sin(Time.fixedTime * sinSpeed));
    }
}
