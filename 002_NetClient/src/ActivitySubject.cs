/*
 * Handles a tap on the activity centre. It sends an activity UI message, closes every window
 * except ActivityWin, and then opens ResourceWin.
 */
using LuaFramework;

public interface IActivity
{
}

/// <summary>
/// 活动中心
/// </summary>
public class ActivitySubject : IBuildingHandle, IActivity
{
    public void Execute(BuildingBase _building)
    {
        AppFacade.Instance.SendMessageCommand("UIMessage", "Activity", true);

        Singleton<UIWindowController>.Instance.CloseAllOtherWindow("ActivityWin");

        Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
    }
}
