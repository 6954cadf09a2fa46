/// <summary>
/// Two tap handlers open SmelterViewWin. SmithySubject closes ResourceWin and MainWin first and
/// then opens it. SmeltSubject opens it and closes those two windows in the callback given to
/// OpenWindow.
/// </summary>
public interface ISmithy
{
}

public interface ISmelt
{
}
/// <summary>
/// 冶炼厂
/// </summary>
public class SmithySubject : IBuildingHandle, ISmithy
{
    public void Execute(BuildingBase _building)
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin");

        Singleton<UIWindowController>.Instance.CloseWindow("MainWin");

        Singleton<UIWindowController>.Instance.OpenWindow("SmelterViewWin", null);
    }
}

public class SmeltSubject : IBuildingHandle, ISmelt
{
    public void Execute(BuildingBase _building)
    {
        // Here the other windows close only after the open callback runs.
        Singleton<UIWindowController>.Instance.OpenWindow("SmelterViewWin", null, (UIBaseWindow win) =>
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin");

            Singleton<UIWindowController>.Instance.CloseWindow("MainWin");
        });
    }
}
