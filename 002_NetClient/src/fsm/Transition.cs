using System;

namespace fsm
{
    /// <summary>
    /// A way from source to target, taken when onCheck answers true. Subclasses set onCheck (often
    /// to a trigger-or-condition check); with no check the transition never fires by itself.
    /// </summary>
    public class Transition
    {
        public State source;
        public State target;
        public Func<bool> onCheck;

        internal bool Passes()
        {
            return target != null && onCheck != null && onCheck();
        }
    }
}
