// Stand-in for ex2D's exEventType and exStaticDebugger (the ex2D library is not in the project).
// The game names exEventType only as a parameter type of EventNode's (empty) event methods.
// DrawCircle hands the circle's segments to Debug.DrawLine, which draws nothing here.
using UnityEngine;

public enum exEventType
{
}

public static class exStaticDebugger
{
    public static void DrawCircle(Quaternion _rot, Vector3 _center, float _radius, Color _color)
    {
        const int segments = 32;
        Vector3 last = _center + _rot * new Vector3(_radius, 0f, 0f);
        for (int i = 1; i <= segments; i++)
        {
            float angle = i * Mathf.PI * 2f / segments;
            Vector3 next = _center + _rot * new Vector3(Mathf.Cos(angle) * _radius, 0f, Mathf.Sin(angle) * _radius);
            Debug.DrawLine(last, next, _color);
            last = next;
        }
    }
}
