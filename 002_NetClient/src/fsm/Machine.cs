namespace fsm
{
    /// <summary>
    /// The root of a state machine: its child states run between Start and Stop, one step per
    /// Update. Start enters initState; Stop leaves the active state (its exit runs with no next
    /// state); Pause keeps the active state but skips Update until Resume.
    /// </summary>
    public class Machine : State
    {
        private bool running;
        private bool paused;

        public Machine() : base("Machine", null)
        {
        }

        /// <summary>
        /// Does nothing while already running; without an initState nothing becomes active.
        /// </summary>
        public void Start()
        {
            if (running)
            {
                return;
            }
            if (initState == null)
            {
                CatDebugger.LogError("fsm.Machine.Start: no initState");
                return;
            }
            running = true;
            paused = false;
            EnterFrom(null, initState);
        }

        public void Stop()
        {
            if (!running)
            {
                return;
            }
            running = false;
            paused = false;
            ExitTo(this, null);
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        public void Update()
        {
            if (!running || paused)
            {
                return;
            }
            UpdateChildren();
        }
    }
}
