// Stand-in for the NGUI-style SpringPosition component as this game uses it (NGUI is not in the
// project): Begin springs an object to a position. It does not ease over time: on the engine's next
// frame the object is at the target (world or local position), the component switches itself off
// and calls onFinished. Switching it off first (enabled = false) stops a pending move.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace = false;
    public OnFinished onFinished;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength, bool worldSpace = false, OnFinished onFinished = null)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.worldSpace = worldSpace;
        sp.onFinished = onFinished;
        if (!sp.enabled) sp.enabled = true;
        return sp;
    }

    void Update()
    {
        if (worldSpace) transform.position = target;
        else transform.localPosition = target;
        enabled = false;
        OnFinished finished = onFinished;
        if (finished != null) finished();
    }
}
