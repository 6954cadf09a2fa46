using System;
using System.Collections.Generic;

namespace Promises {

    /// <summary>
    /// A promise represents a future result of an operation.
    /// 
    /// Promises can be pending, resolved or rejected, and
    /// multiple listeners can be registered to take action
    /// when the promise is resolved or rejected.
    /// 
    /// You can chain promises using <code>Then</code> to 
    /// transform result of one promise to another and allow
    /// asynchronous processing to be joined together.
    /// </summary>
    public interface Promise {
        /// <summary>
        /// Registers a callback method which is to be called (without result) when the promise is resolved.
        /// 
        /// The callback will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callback">The callback action to call (without result) when the promise is resolved.</param>
        /// <returns>This promise instance.</returns>
        Promise Done(Action callback);

        /// <summary>
        /// Registers a callback method which is to be called (without result) when the promise is rejected.
        ///  
        /// The callback will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callback">The callback method to call (without result) when the promise is rejected.</param>
        /// <returns>This promise instance.</returns>
        Promise Fail(Action callback);

        /// <summary>
        /// Registers a callback method which is to be called (without result) when the promise is either resolved or rejected.
        /// 
        /// The callback will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callback">The callback method to call (without result) when the promise is either resolved or rejected.</param>
        /// <returns>This promise instance.</returns>
        Promise Always(Action callback);

        /// <summary>
        /// Chains a get-next-promise method which is to be called (without result) after the promise is resolved.
        /// 
        /// The callback will be called via the dispatcher.
        /// </summary>
        /// <param name="getNextPromise">The callback method to call to get the next promise (without result).</param>
        /// <returns>A new promise instance which may be chained.</returns>
        Promise Then(Func<Promise> getNextPromise);

        /// <summary>
        /// Chains a get-next-promise method which is to be called (with type conversion) after the promise is resolved.
        /// 
        /// The callback will be called via the dispatcher.
        /// </summary>
        /// <param name="getNextPromise">The callback method to call to get the next promise (with type conversion).</param>
        /// <returns>A new promise instance which may be chained.</returns>
        Promise<T> Then<T>(Func<Promise<T>> getNextPromise);

        /// <summary>
        /// Determines whether this promise is rejected.
        /// </summary>
        /// <value><c>true</c> if this  promise is rejected; otherwise, <c>false</c>.</value>
        bool IsRejected { get; }

        /// <summary>
        /// Determines whether this promise is resolved.
        /// </summary>
        /// <value><c>true</c> if this promise is resolved; otherwise, <c>false</c>.</value>
        bool IsResolved { get; }

        /// <summary>
        /// Determines whether this promise is resolved or rejected.
        /// </summary>
        /// <value><c>true</c> if this promise is resolved or rejected; otherwise, <c>false</c>.</value>
        bool IsFulfilled { get; }
    }

    /// <summary>
    /// A promise represents a future result of an operation.
    /// </summary>
    public interface Promise<T> : Promise {
        /// <summary>
        /// Registers a callback method which is to be called when the promise is resolved.
        /// 
        /// The callback will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callback">The callback action to call when the promise is resolved.</param>
        /// <returns>This promise instance.</returns>
        new Promise<T> Done(Action<T> callback);

        /// <summary>
        /// Registers a list of callback methods which are to be called when the promise is resolved.
        /// 
        /// The callbacks will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callbacks">The callback actions to call when the promise is resolved.</param>
        /// <returns>This promise instance.</returns>
        new Promise<T> Done(IEnumerable<Action<T>> callbacks);

        /// <summary>
        /// Registers a callback method which is to be called when the promise is rejected.
        /// 
        /// The callback will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callback">The callback method to call when the promise is rejected.</param>
        /// <returns>This promise instance.</returns>
        new Promise<T> Fail(Action<T> callback);

        /// <summary>
        /// Registers a list of callback methods which are to be called when the promise is rejected.
        /// 
        /// The callbacks will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callbacks">The callback methods to call when the promise is rejected.</param>
        /// <returns>This promise instance.</returns>
        new Promise<T> Fail(IEnumerable<Action<T>> callbacks);

        /// <summary>
        /// Registers a callback method which is to be called when the promise is either resolved or rejected.
        /// 
        /// The callback will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callback">The callback method to call when the promise is either resolved or rejected.</param>
        /// <returns>This promise instance.</returns>
        new Promise<T> Always(Action<T> callback);

        /// <summary>
        /// Registers a list of callback methods which are to be called when the promise is either resolved or rejected.
        /// 
        /// The callbacks will always be called via the dispatcher.
        /// 
        /// A callback will only be called once.
        /// </summary>
        /// <param name="callbacks">The callback methods to call when the promise is either resolved or rejected.</param>
        /// <returns>This promise instance.</returns>
        new Promise<T> Always(IEnumerable<Action<T>> callbacks);
    }
}
