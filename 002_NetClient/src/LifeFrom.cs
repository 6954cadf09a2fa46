/// <summary>
/// 生命基数计算方法
/// </summary>
public enum LifeFrom
{
    /// <summary>
    /// Chooses whose life the base is taken from.
    /// </summary>
    self = 0, // 自身

    caster = 1, // 施法者

    Owner = caster, // the one who owns (gave) the buff: ActorBuffManager reads it like ShieldEffect reads caster
}
