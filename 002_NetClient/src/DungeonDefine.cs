using UnityEngine;

/// <summary>
/// 副本显示设置
/// A component the dungeon stages add to themselves. It holds how big the floating
/// numbers are drawn (a scale, 1 = as designed) and where over an actor they start
/// (BloodPositionType: 0 feet, 1 mount point, 2 half the height, 3 hit point).
/// </summary>
public class DungeonDefine : SingletonMonoBehaviour<DungeonDefine>
{
    public float BloodSize = 1f;        //伤害数字
    public float AddBloodSize = 1f;     //治疗数字
    public float PlayerCritSize = 1f;   //我方暴击数字
    public float MobCritSize = 1f;      //怪物暴击数字
    public float EnemyBloodSize = 1f;   //敌方伤害数字
    public int BloodPositionType = 0;
}
