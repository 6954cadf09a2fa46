using System;

/// <summary>
/// Runs the preloading of a battle's objects (actors, their assets) handed over by the battle
/// manager while the loading screen shows; a preload asked for while another runs waits until it
/// has finished.
/// </summary>
public class BattleObjPreloadingController : Singleton<BattleObjPreloadingController>
{
    private bool running = false;
    private Action pending;

    public void controll(Action _preload)
    {
        if (_preload == null)
        {
            return;
        }
        if (running)
        {
            pending += _preload;
            return;
        }
        running = true;
        try
        {
            _preload();
            while (pending != null)
            {
                Action next = pending;
                pending = null;
                next();
            }
        }
        finally
        {
            running = false;
        }
    }
}
