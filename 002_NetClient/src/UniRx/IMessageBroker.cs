/*
 * Publishes messages by type and returns observables for receiving a message type.
 */
using System;

namespace UniRx
{
    public interface IMessageBroker
    {
        void Publish<T>(T message);
        IObservable<T> Receive<T>();
    }

}
