// Stand-in for UniRx (no registry serves it): Button.OnClickAsObservable.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(listener);
                return new ListenerRemover(() => button.onClick.RemoveListener(listener));
            });
        }

        private sealed class ListenerRemover : IDisposable
        {
            private Action remove;

            public ListenerRemover(Action remove)
            {
                this.remove = remove;
            }

            public void Dispose()
            {
                var action = remove;
                remove = null;
                action?.Invoke();
            }
        }
    }
}
