/// <summary>
/// 文本类型
/// </summary>
public enum LabelType
{
    /// <summary>
    /// Friend and enemy types take alternating even and odd values.
    /// </summary>
    FriendHurt = 0, // 友方伤害文本

    EnemyHurt = 1, // 敌方伤害文本

    FriendAmplify = 2, // 友方基础伤害放大文本

    EnemyAmplify = 3, // 敌方基础伤害放大文本

    FriendHeal = 4, // 友方治疗文本

    EnemyHeal = 5, // 敌方治疗文本

    FriendCrit = 6, // 友方暴击文本

    EnemyCrit = 7, // 敌方暴击文本

    FriendParry = 8, // 友方格挡文本

    EnemyParry = 9, // 敌方格挡文本

    Skill = 10, // 技能名字

    Dodge = 11, // 闪避

    Immune = 12, // 免疫

    Prop = 13, // 道具展示内容

    FriendResist = 14, // 友方抵抗文本

    EnemyResist = 15, // 敌方抵抗文本

	/// <summary>
	/// The name is written as it stands and refers to gained gold.
	/// </summary>
	Glod = 16, //获得金币
}
