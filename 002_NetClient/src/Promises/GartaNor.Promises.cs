/*
 * Callback pairs a delegate with the outcome it runs on (always, success or fail) and a flag for
 * whether it yields a return value. Deferred is the generic Deferred closed over Object.
 */
using System;

namespace Promises
{
    internal class Callback
    {
        public Callback(Delegate del, Condition cond, bool returnValue)
        {
            this.Del = del;
            this.Cond = cond;
            this.IsReturnValue = returnValue;
        }

        /// <summary>
        /// Chooses which outcome of the promise makes the stored delegate run.
        /// </summary>
        public enum Condition
        {
            Always,
            Success,
            Fail
        }
        
        public bool IsReturnValue
        {
            get;
            private set;
        }

        public Delegate Del
        {
            get;
            private set;
        }

        public Condition Cond
        {
            get;
            private set;
        }
    }

    public class Deferred : Deferred<Object>
    {
        public Deferred()
        {
        }
    }
}
