// Stand-in for UniRx (no registry serves it): Observable.Create and the operators the scripts call.
using System;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return Chain<T, T>(subscribe, () => (relay, value) => relay.Next(value));
        }

        /// <summary>
        /// Here, as in the other operators, an exception thrown by a predicate or selector goes
        /// back to whoever sent the value; UniRx operators catch it and pass it downstream as
        /// OnError.
        /// </summary>
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Chain<T, T>(source.Subscribe, () => (relay, value) =>
            {
                if (predicate(value))
                {
                    relay.Next(value);
                }
            });
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return Chain<T, TResult>(source.Subscribe, () => (relay, value) => relay.Next(selector(value)));
        }

        /// <summary>
        /// A count of zero or less here drops every value and never completes; UniRx throws on a
        /// negative count and completes at once on zero.
        /// </summary>
        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Chain<T, T>(source.Subscribe, () =>
            {
                int rest = count;
                return (relay, value) =>
                {
                    if (rest <= 0)
                    {
                        return;
                    }
                    rest--;
                    relay.Next(value);
                    if (rest == 0)
                    {
                        relay.OnCompleted();
                    }
                };
            });
        }

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Chain<T, T>(source.Subscribe, () => (relay, value) =>
            {
                if (predicate(value))
                {
                    relay.Next(value);
                }
                else
                {
                    relay.OnCompleted();
                }
            });
        }

        public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Chain<T, T>(source.Subscribe, () =>
            {
                bool skipping = true;
                return (relay, value) =>
                {
                    if (skipping && predicate(value))
                    {
                        return;
                    }
                    skipping = false;
                    relay.Next(value);
                };
            });
        }

        // Each subscription gets its own relay (and its own operator state from makeOnNext).
        private static IObservable<TOut> Chain<TIn, TOut>(Func<IObserver<TIn>, IDisposable> subscribeUpstream,
            Func<Action<Relay<TIn, TOut>, TIn>> makeOnNext)
        {
            return new AnonymousObservable<TOut>(observer =>
            {
                var relay = new Relay<TIn, TOut>(observer, makeOnNext());
                relay.SetUpstream(subscribeUpstream(relay));
                return relay;
            });
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return subscribe(observer);
        }
    }

    // One link of an operator chain: passes values on, and once it completes, fails or is disposed
    // it stops passing anything and disposes its upstream subscription.
    internal sealed class Relay<TIn, TOut> : IObserver<TIn>, IDisposable
    {
        private readonly IObserver<TOut> downstream;
        private readonly Action<Relay<TIn, TOut>, TIn> onNext;
        private IDisposable upstream;
        private bool stopped;

        public Relay(IObserver<TOut> downstream, Action<Relay<TIn, TOut>, TIn> onNext)
        {
            this.downstream = downstream;
            this.onNext = onNext;
        }

        public void SetUpstream(IDisposable subscription)
        {
            // The upstream may have completed this relay while it was being subscribed.
            if (stopped)
            {
                subscription?.Dispose();
            }
            else
            {
                upstream = subscription;
            }
        }

        public void Next(TOut value)
        {
            if (!stopped)
            {
                downstream.OnNext(value);
            }
        }

        public void OnNext(TIn value)
        {
            if (!stopped)
            {
                onNext(this, value);
            }
        }

        public void OnCompleted()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            try
            {
                downstream.OnCompleted();
            }
            finally
            {
                Dispose();
            }
        }

        public void OnError(Exception error)
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            try
            {
                downstream.OnError(error);
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            stopped = true;
            var subscription = upstream;
            upstream = null;
            subscription?.Dispose();
        }
    }
}
