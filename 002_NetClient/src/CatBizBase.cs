using System;
using NetClient;

/// <summary>
/// Base of the window presenters (XxxBiz). The opener builds the biz and hands it over with
/// UIWindowController.OpenWindow(name, biz); the window keeps it in windowBiz and disposes it when
/// it closes or is destroyed. While alive, a biz hears of every rebuild of the logic session (a
/// reconnect after a lost connection): OnAfterReconnected runs, and by default raises
/// OnReconnected so the window can redraw.
/// </summary>
public class CatBizBase : IDisposable
{
    /// <summary>
    /// Raised after the logic session was built again; cleared when the biz is disposed.
    /// </summary>
    public event Action OnReconnected;

    private bool isDisposed;

    public CatBizBase()
    {
        LogicSession.Instance.RegSessionBuiltEvent(OnSessionBuilt);
    }

    private void OnSessionBuilt()
    {
        if (!isDisposed)
        {
            OnAfterReconnected();
        }
    }

    /// <summary>
    /// Runs after a reconnect; overrides requery their data and call the base, which raises
    /// OnReconnected.
    /// </summary>
    protected virtual void OnAfterReconnected()
    {
        if (OnReconnected != null)
        {
            OnReconnected();
        }
    }

    /// <summary>
    /// Releases the biz once: it stops hearing of reconnects and OnDispose runs. Windows call this
    /// on every close path, so later calls do nothing.
    /// </summary>
    public void Dispose()
    {
        if (isDisposed)
        {
            return;
        }
        isDisposed = true;
        LogicSession.Instance.UnRegSessionBuiltEvent(OnSessionBuilt);
        OnDispose();
    }

    /// <summary>
    /// Overrides drop their subscriptions and call the base, which drops the window's handlers.
    /// </summary>
    protected virtual void OnDispose()
    {
        OnReconnected = null;
    }
}
