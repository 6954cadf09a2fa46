using UnityEngine;

/// <summary>
/// 场景机关灯光
/// The lights under this scene object light up only near the main hero. The stage
/// sets centerPoint to the hero; every frame a light is on when it is within lightRange of it
/// (on the ground plane), so the lit area travels with the hero.
/// </summary>
public class MechLightManager : SingletonMonoBehaviour<MechLightManager>
{
    //灯光中心（主角）
    public Transform centerPoint;
    //亮灯范围
    public float lightRange = 15f;

    private Light[] lights;

    protected override void Awake()
    {
        base.Awake();
        lights = GetComponentsInChildren<Light>(true);
    }

    private void Update()
    {
        if (centerPoint == null)
        {
            return;
        }
        Vector3 center = centerPoint.position;
        float rangeSqr = lightRange * lightRange;
        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i] == null)
            {
                continue;
            }
            Vector3 diff = lights[i].transform.position - center;
            diff.y = 0f;
            bool inRange = diff.sqrMagnitude <= rangeSqr;
            if (lights[i].enabled != inRange)
            {
                lights[i].enabled = inRange;
            }
        }
    }
}
