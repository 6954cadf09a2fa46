/// <summary>
/// How a valuables row shows: not owned, owned, or owned and ready to unlock.
/// </summary>
public enum ValuablesItemType
{
    NotUnlock,      //未解锁
    Unlock,         //已解锁
    ReadyToUnlock,  //可解锁
}
