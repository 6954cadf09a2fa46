/// <summary>
/// A state that takes every kind of attack input: normal attack, skills, rage skills and the
/// special skill. Actor.GetSkillHandler hands out the current state as this when it accepts
/// them.
/// </summary>
public interface ISkillInputHandler : INormalAttackHandler, ISkillHandler, IRageSkillHandler, ISpecialSkillHandler
{
}
