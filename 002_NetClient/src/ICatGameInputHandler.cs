/// <summary>
/// Marks a battle state that takes player or AI input. The kinds of input are the interfaces
/// derived from it (ICatMoveHandler, ISkillHandler ...); UnderControlManager decides by the kind
/// whether a controlled actor may take it.
/// </summary>
public interface ICatGameInputHandler
{
}
