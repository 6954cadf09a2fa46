/// <summary>
/// Handles a tavern tap. It closes ResourceWin and MainWin, then opens StarSoulLuckdrawWin with a
/// new StarSoulLuckdrawBiz.
/// </summary>
public interface ITavern
{
}

public class TavernSubject : IBuildingHandle, ITavern
{
    public void Execute(BuildingBase _building)
    {
        Singleton<UIWindowController>.Instance.CloseWindow(WindowName.ResourceWin.ToString(), false);
        Singleton<UIWindowController>.Instance.CloseWindow(WindowName.MainWin.ToString(),false);

        StarSoulLuckdrawBiz biz = new StarSoulLuckdrawBiz();

        Singleton<UIWindowController>.Instance.OpenWindow("StarSoulLuckdrawWin",biz);
    }
}
