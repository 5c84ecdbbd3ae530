// Stand-in for UniRx (no registry serves it): the subscriber list behind the triggers and UI events.
using System;
using System.Collections.Generic;

namespace UniRx
{
    // Messages go to a snapshot of the subscribers, so subscribing or disposing during a message is
    // safe: a new subscriber gets the next message, a disposed one gets nothing more. Once completed,
    // a new subscriber is completed at once.
    internal sealed class Stream<T> : IObservable<T>
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();
        private bool completed;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (completed)
            {
                observer.OnCompleted();
                return new Subscription(null, observer) { removed = true };
            }
            var subscription = new Subscription(this, observer);
            subscriptions.Add(subscription);
            return subscription;
        }

        public void OnNext(T value)
        {
            foreach (var subscription in subscriptions.ToArray())
            {
                if (!subscription.removed)
                {
                    subscription.observer.OnNext(value);
                }
            }
        }

        public void OnCompleted()
        {
            if (completed)
            {
                return;
            }
            completed = true;
            var snapshot = subscriptions.ToArray();
            subscriptions.Clear();
            foreach (var subscription in snapshot)
            {
                if (!subscription.removed)
                {
                    subscription.removed = true;
                    subscription.observer.OnCompleted();
                }
            }
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Stream<T> owner;
            public readonly IObserver<T> observer;
            public bool removed;

            public Subscription(Stream<T> owner, IObserver<T> observer)
            {
                this.owner = owner;
                this.observer = observer;
            }

            public void Dispose()
            {
                if (removed)
                {
                    return;
                }
                removed = true;
                owner.subscriptions.Remove(this);
            }
        }
    }
}
