/// <summary>
/// The prompt for network questions (reconnect, retry): the generic two-button prompt on its own
/// prefab, so it can stand over an open ConfirmCancelWin. It closes under its own name, which is
/// its type name.
/// </summary>
public class NetConfirmCancelWin : ConfirmCancelWin
{
}
