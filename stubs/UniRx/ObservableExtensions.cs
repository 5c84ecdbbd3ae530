// Stand-in for UniRx (no registry serves it): Subscribe with onNext and onCompleted.
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new Subscriber<T>(onNext, null));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new Subscriber<T>(onNext, onCompleted));
        }

        // An exception thrown by onNext propagates to whoever sent the value; an error with no
        // handler is rethrown.
        private sealed class Subscriber<T> : IObserver<T>
        {
            private readonly Action<T> onNext;
            private readonly Action onCompleted;
            private bool stopped;

            public Subscriber(Action<T> onNext, Action onCompleted)
            {
                this.onNext = onNext;
                this.onCompleted = onCompleted;
            }

            public void OnNext(T value)
            {
                if (!stopped)
                {
                    onNext(value);
                }
            }

            public void OnCompleted()
            {
                if (stopped)
                {
                    return;
                }
                stopped = true;
                onCompleted?.Invoke();
            }

            public void OnError(Exception error)
            {
                if (stopped)
                {
                    return;
                }
                stopped = true;
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }
    }
}
