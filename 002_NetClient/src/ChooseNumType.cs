/// <summary>
/// How many of a material the combine window takes per choice: one, ten, or all owned.
/// </summary>
public enum ChooseNumType
{
    ChooseOne,
    ChooseTen,
    ChooseAll,
}
