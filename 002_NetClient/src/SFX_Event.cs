/*
 * Obsolete holder of a skill id, collision flag and hit-event list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Obsolete("不应该在特效上挂帧事件脚本")]
public class SFX_Event : MonoBehaviour
{
    public int SkillId;
    public bool IgnoreUnitCollisions;
    public List<HitData> Events = new List<HitData>();
}
