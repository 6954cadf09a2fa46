/*
 * Counts enemies of other groups that fall inside one skill-shaped area and passes when that count
 * reaches EnemyNum. Each shape measures distance from the caster, or from the target for
 * TargetCircle, less the two actors' collision radii, so a body touching the edge counts as
 * inside. Rectangle, Sector and TargetCircle need a current target and fail without one.
 * SkillRange.None and any unhandled value also fail. Each handled shape records its count in
 * CurEnemy, and with EnemyNum at 0 a handled shape passes even when nobody is in range.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 检测指定范围内存在num个对象 
/// </summary>
[System.Serializable]
public class AICondition_CheckSkillRange : AIConditionNode
{
    /// <summary>
    /// 技能范围类型
    /// </summary>
    [SerializeField]
    public SkillRange rangeType = SkillRange.None;
    /// <summary>
    /// 按圆型区域查找，半径长度
    /// </summary>
    public float CircleLength;
    /// <summary>
    /// 矩形宽
    /// </summary>
    public float RectangleWide;
    /// <summary>
    /// 矩形长
    /// </summary>
    public float RectangleLong;
    /// <summary>
    /// 扇形半径
    /// </summary>
    public float SectorRadius;
    /// <summary>
    /// 扇形角度
    /// </summary>
    public float SectorAngle;
    /// <summary>
    /// 检测数量。
    /// </summary>
    public int EnemyNum;
    /// <summary>
    /// True为右边；false为左边。
    /// </summary>
    public bool IsRight = true;
    /// <summary>
    /// Fetched again on every check rather than kept across stages.
    /// </summary>
    private DungeonStage stage;
    /// <summary>
    /// 当前范围内存活敌人的数量。
    /// </summary>
    private int CurEnemy = 0;

    public AICondition_CheckSkillRange(
        string _name,
        SkillRange _rangeType = SkillRange.None,
        float _circleLength = 0,
        float _rectangleWide = 0,
        float _rectangleLong = 0,
        float _sectorRadius = 0,
        float _sectorAngle = 0,
        int _enemyNum = 0,
        bool _isRight = true)
        : base(_name, false)
    {
        // Both other constructors feed this one; the parameterless one passes SkillRange.None, so
        // an unconfigured node always fails.
        this.rangeType = _rangeType;
        this.CircleLength = _circleLength;
        this.RectangleWide = _rectangleWide;
        this.RectangleLong = _rectangleLong;
        this.SectorRadius = _sectorRadius;
        this.SectorAngle = _sectorAngle;
        this.EnemyNum = _enemyNum;
        this.IsRight = _isRight;
    }

    public AICondition_CheckSkillRange(
        int _skillIndex,
        SkillRange _rangeType,
        float _circleLength, float _rectangleWide,
        float _rectangleLong, float _sectorRadius, float _sectorAngle, int _enemyNum,
        bool _isRight)
        : this("AICondition_CheckSkillRange",
        _rangeType, _circleLength, _rectangleWide,
        _rectangleLong, _sectorRadius, _sectorAngle, _enemyNum, _isRight)
    {

    }
    public AICondition_CheckSkillRange()
        : this("AICondition_CheckSkillRange", SkillRange.None, 0, 0, 0, 0, 0, 0, true)
    {
    }

    protected override bool DoCheckCondition(Actor ActorObj)
    {
        ActorInfo ai = ActorObj.ActorData;
        // The current stage is expected to be a DungeonStage; its battle manager supplies the
        // enemy list used by every branch.
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        List<ActorInfo> enemyActorList = stage.BattleMgr.GetOtherGroupActorList(ai.GroupID,false);
        int enemyInRangeCount = 0;
        switch (rangeType)
        {
            case SkillRange.SideSpecialRectangle:
                {
                    Quaternion offsetRotationLocalPlayer = Quaternion.identity;
                    float angle = IsRight ? 90 : 270;//IsRight = true表示发射方向右边类型技能；false表示发射方向左边类型技能。
                    // Rotating forward by 90 degrees about the up axis points to the actor's right
                    // and 270 to its left, so the strip runs sideways from the caster.
                    offsetRotationLocalPlayer = Quaternion.AngleAxis(angle, Vector3.up);
                    Vector3 PLDirection = offsetRotationLocalPlayer * ActorObj.transform.forward;
                    // The strip runs RectangleLong from the caster's position; RectangleWide is
                    // passed to the collision scan as its width.
                    Vector3 scanRange_End = ai.Position + PLDirection * RectangleLong;

                    for (int i = 0; i < enemyActorList.Count; i++)
                    {
                        float dis = ai.GetDistance(enemyActorList[i].Position);
                        dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, enemyActorList[i].Actor);

                        // Cheap distance rejection before the more costly swept collision scan.
                        if (dis > RectangleLong)
                            continue;
                        bool enemyIn = CollisionHelper.ScanCollide(ai.Position
                            , scanRange_End, RectangleWide, enemyActorList[i].Position
                            , enemyActorList[i].Actor.GetHeight(), enemyActorList[i].Actor.GetRadius());
                        if (enemyIn)
                        {
                            enemyInRangeCount++;
                        }
                    }
                    CurEnemy = enemyInRangeCount;
                    return enemyInRangeCount >= EnemyNum;
                }
            case SkillRange.Circle:
                {
                    for (int i = 0; i < enemyActorList.Count; i++)
                    {
                        float dis = ai.GetDistance(enemyActorList[i].Position);
                        // Example: centres 6 apart with a combined radius of 1.5 give 4.5, which
                        // passes a CircleLength of 5.
                        dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, enemyActorList[i].Actor);

                        if (dis <= CircleLength)
                        {
                            enemyInRangeCount++;
                        }
                    }
                    CurEnemy = enemyInRangeCount;
                    return enemyInRangeCount >= EnemyNum;
                }
            case SkillRange.Rectangle:
                {
                    if (ActorObj.TargetActor != null)
                    {
                        // Direction toward the target, normalised so the strip length is
                        // RectangleLong however far away the target is.
                        Vector3 scanRange_End = (ActorObj.TargetActor.Position - ActorObj.Position).normalized;
                        scanRange_End = scanRange_End * RectangleLong + ActorObj.Position;


                        for (int i = 0; i < enemyActorList.Count; i++)
                        {
                            float dis = ai.GetDistance(enemyActorList[i].Position);
                            dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, enemyActorList[i].Actor);

                            if (dis > RectangleLong)
                                continue;
                            bool enemyIn = CollisionHelper.ScanCollide(ai.Position
                                , scanRange_End, RectangleWide, enemyActorList[i].Position
                                , enemyActorList[i].Actor.GetHeight(), enemyActorList[i].Actor.GetRadius());
                            if (enemyIn)
                            {
                                enemyInRangeCount++;
                            }
                        }
                        CurEnemy = enemyInRangeCount;
                        return enemyInRangeCount >= EnemyNum;
                    }
                }
                // Reached only without a target; falls out to the final false.
                break;
            case SkillRange.Sector:
                {
                    if (ActorObj.TargetActor != null)
                    {
                        // The sector's centre line points from the caster to the target.
                        Vector3 center = ActorObj.TargetActor.Position - ActorObj.Position;
                        for (int i = 0; i < enemyActorList.Count; i++)
                        {
                            float dis = ai.GetDistance(enemyActorList[i].Position);
                            dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, enemyActorList[i].Actor);

                            if (dis > SectorRadius)
                                continue;

                            Vector3 targetpos = enemyActorList[i].Position - ActorObj.Position;
                            // Clamping the dot product keeps Acos defined when float rounding
                            // pushes it slightly past plus or minus one.
                            float faceAngle = Mathf.Acos(Mathf.Clamp(
                                Vector3.Dot(center.normalized, targetpos.normalized),
                                -1f, 1f)) * Mathf.Rad2Deg;
                            // The angle is measured from the centre line, so half of SectorAngle
                            // applies on each side: a 90 degree sector accepts enemies up to 45
                            // degrees off.
                            if (faceAngle <= SectorAngle * 0.5f)
                            {
                                enemyInRangeCount++;
                            }
                        }
                        CurEnemy = enemyInRangeCount;
                        return enemyInRangeCount >= EnemyNum;
                    }
                }
                break;
            case SkillRange.TargetCircle:
                {
                    if (ActorObj.TargetActor != null)
                    {
                        for (int i = 0; i < enemyActorList.Count; i++)
                        {
                            // Distance and radius are taken from the target here, so the circle is
                            // centred on it rather than on the caster.
                            float dis = ActorObj.TargetActor.ActorData.GetDistance(enemyActorList[i].Position);
                            dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj.TargetActor, enemyActorList[i].Actor);

                            if (dis <= CircleLength)
                            {
                                enemyInRangeCount++;
                            }
                        }
                        CurEnemy = enemyInRangeCount;
                        return enemyInRangeCount >= EnemyNum;
                    }
                }
                break;
            case SkillRange.TwoRing:
                {
                    int twoRingNum = 0;
                    for (int i = 0; i < enemyActorList.Count; i++)
                    {
                        float dis = ai.GetDistance(enemyActorList[i].Position);
                        // The ring and the radius are both measured from the caster, so this
                        // case does not depend on the current target.
                        dis -= BaseGameObject.GetRadiusBetweenTowObj(ActorObj, enemyActorList[i].Actor);

                        // RectangleLong acts as the inner and RectangleWide as the outer radius,
                        // both inclusive; with 3 and 8 an edge distance of 5 counts and 2 does
                        // not. If the inner value exceeds the outer, nothing can match.
                        if (dis <= RectangleWide && dis >= RectangleLong)
                        {
                            twoRingNum++;
                        }
                    }
                    CurEnemy = twoRingNum;
                    return twoRingNum >= EnemyNum;
                }
        }
        // Shared exit for SkillRange.None, unhandled values and the target-dependent shapes
        // without a target; CurEnemy keeps its previous value in these cases.
        return false;
    }
}
