using UnityEngine;

/// <summary>
/// A component that owns a state machine. Subclasses build their states under stateMachine
/// (usually in Init or Awake), call Tick from their Update, and start or stop the machine with
/// StartFSM and StopFSM.
/// </summary>
public class FSMBase : MonoBehaviour
{
    public fsm.Machine stateMachine = new fsm.Machine();

    /// <summary>
    /// Makes sure there is a machine to build states under; subclasses that override this build
    /// their states here.
    /// </summary>
    public virtual void Init()
    {
        if (stateMachine == null)
        {
            stateMachine = new fsm.Machine();
        }
    }

    /// <summary>
    /// Enters the machine's initial state; does nothing while it already runs.
    /// </summary>
    public void StartFSM()
    {
        if (stateMachine != null)
        {
            stateMachine.Start();
        }
    }

    /// <summary>
    /// Leaves the active state; the next StartFSM begins again at the initial state.
    /// </summary>
    public void StopFSM()
    {
        if (stateMachine != null)
        {
            stateMachine.Stop();
        }
    }

    public void RestartFSM()
    {
        StopFSM();
        StartFSM();
    }

    /// <summary>
    /// One machine step; called from the subclass's Update.
    /// </summary>
    protected void Tick()
    {
        if (stateMachine != null)
        {
            stateMachine.Update();
        }
    }
}
