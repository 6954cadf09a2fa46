/// <summary>
/// The battle buttons, numbered as the lists of buttons to light up hold them (1 to 6).
/// </summary>
public enum PlayerInput
{
    普攻 = 1,
    技能1 = 2,
    技能2 = 3,
    技能3 = 4,
    必杀 = 5,
    必杀移动 = 6,
}
