/// <summary>
/// Runs the preloading of battle objects that NetBattleMgr.PreLoad hands over, at once.
/// </summary>
public class BattleObjPreloadingController : Singleton<BattleObjPreloadingController>
{
    public void controll(System.Action _preload)
    {
        if (_preload != null)
        {
            _preload();
        }
    }
}
