/// <summary>
/// Property (ActorPropertyType) numbers with a meaning of their own: from AttackPercent (21) on,
/// property values are stored in ten-thousandths (percent), below it as flat values.
/// </summary>
public enum PropertyDefine
{
    AttackPercent = 21,
}
