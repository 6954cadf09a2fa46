using System;

namespace fsm
{
    /// <summary>
    /// A way from source to target. It is taken once when its trigger is set (the trigger then
    /// clears itself), or whenever its check passes; when() sets the check. With neither, it never
    /// fires. Subclasses may set onCheck to a check of their own.
    /// </summary>
    public class Transition
    {
        public State source;
        public State target;
        public Func<bool> onCheck;
        public bool trigger;

        public Transition when(Func<bool> _onCheck)
        {
            onCheck = _onCheck;
            return this;
        }

        internal bool Passes()
        {
            if (target == null)
            {
                return false;
            }
            if (trigger)
            {
                trigger = false;
                return true;
            }
            return onCheck != null && onCheck();
        }
    }
}
