using UnityEngine;

/// <summary>
/// Runs the state machine of one world-map chapter island (pass, draw line, unlock, next
/// chapter); it sits on the island object and steps the machine every frame.
/// </summary>
public class ChapterStateMgr : MonoBehaviour
{
    /// <summary>
    /// The chapter's machine; the chapter adds its states and sets initState.
    /// </summary>
    public fsm.Machine stateMachine = new fsm.Machine();

    void Update()
    {
        stateMachine.Update();
    }

    /// <summary>
    /// Starts the machine again from its initial state.
    /// </summary>
    public void RestartFSM()
    {
        stateMachine.Stop();
        stateMachine.Start();
    }

    public void StopFSM()
    {
        stateMachine.Stop();
    }

    void OnDestroy()
    {
        stateMachine.Stop();
    }
}
