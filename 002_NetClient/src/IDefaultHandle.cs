/// <summary>
/// Exposes one parameterless action that opens a function list.
/// </summary>
public interface IDefaultHandle
{
    void OpenFunctionList();
}
