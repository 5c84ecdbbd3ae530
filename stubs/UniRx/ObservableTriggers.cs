// Stand-in for UniRx (no registry serves it): trigger components that turn engine messages into
// streams; each completes its subscribers when its object is destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
        }

        protected abstract void RaiseOnCompletedOnDestroy();
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        [NonSerialized]
        private Stream<Unit> update;

        private void Update()
        {
            update?.OnNext(Unit.Default);
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            return update ?? (update = new Stream<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            update?.OnCompleted();
        }
    }

    public class ObservableFixedUpdateTrigger : ObservableTriggerBase
    {
        [NonSerialized]
        private Stream<Unit> fixedUpdate;

        private void FixedUpdate()
        {
            fixedUpdate?.OnNext(Unit.Default);
        }

        public IObservable<Unit> FixedUpdateAsObservable()
        {
            return fixedUpdate ?? (fixedUpdate = new Stream<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            fixedUpdate?.OnCompleted();
        }
    }

    public class ObservableLateUpdateTrigger : ObservableTriggerBase
    {
        [NonSerialized]
        private Stream<Unit> lateUpdate;

        private void LateUpdate()
        {
            lateUpdate?.OnNext(Unit.Default);
        }

        public IObservable<Unit> LateUpdateAsObservable()
        {
            return lateUpdate ?? (lateUpdate = new Stream<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            lateUpdate?.OnCompleted();
        }
    }

    public class ObservableTriggerTrigger : ObservableTriggerBase
    {
        [NonSerialized]
        private Stream<Collider> enter;
        [NonSerialized]
        private Stream<Collider> stay;
        [NonSerialized]
        private Stream<Collider> exit;

        private void OnTriggerEnter(Collider other)
        {
            enter?.OnNext(other);
        }

        private void OnTriggerStay(Collider other)
        {
            stay?.OnNext(other);
        }

        private void OnTriggerExit(Collider other)
        {
            exit?.OnNext(other);
        }

        public IObservable<Collider> OnTriggerEnterAsObservable()
        {
            return enter ?? (enter = new Stream<Collider>());
        }

        public IObservable<Collider> OnTriggerStayAsObservable()
        {
            return stay ?? (stay = new Stream<Collider>());
        }

        public IObservable<Collider> OnTriggerExitAsObservable()
        {
            return exit ?? (exit = new Stream<Collider>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            enter?.OnCompleted();
            stay?.OnCompleted();
            exit?.OnCompleted();
        }
    }

    // Named apart from the project's own ObservableTriggerExtensions (src/UniRx/Triggers).
    public static class TriggerComponentExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return GetOrAdd<ObservableUpdateTrigger>(component).UpdateAsObservable();
        }

        public static IObservable<Unit> FixedUpdateAsObservable(this Component component)
        {
            return GetOrAdd<ObservableFixedUpdateTrigger>(component).FixedUpdateAsObservable();
        }

        public static IObservable<Unit> LateUpdateAsObservable(this Component component)
        {
            return GetOrAdd<ObservableLateUpdateTrigger>(component).LateUpdateAsObservable();
        }

        public static IObservable<Collider> OnTriggerEnterAsObservable(this Component component)
        {
            return GetOrAdd<ObservableTriggerTrigger>(component).OnTriggerEnterAsObservable();
        }

        public static IObservable<Collider> OnTriggerStayAsObservable(this Component component)
        {
            return GetOrAdd<ObservableTriggerTrigger>(component).OnTriggerStayAsObservable();
        }

        public static IObservable<Collider> OnTriggerExitAsObservable(this Component component)
        {
            return GetOrAdd<ObservableTriggerTrigger>(component).OnTriggerExitAsObservable();
        }

        private static T GetOrAdd<T>(Component component) where T : Component
        {
            // A null component fails here with an exception; UniRx's extensions return an empty
            // stream when the component or its game object is null.
            var gameObject = component.gameObject;
            var trigger = gameObject.GetComponent<T>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<T>();
            }
            return trigger;
        }
    }
}
