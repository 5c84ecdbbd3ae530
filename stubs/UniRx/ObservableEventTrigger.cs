// Stand-in for UniRx (no registry serves it): ObservableEventTrigger, pointer-down as a stream.
using System;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// Handles only pointer-down, unlike UniRx's ObservableEventTrigger, which also covers the
    /// other EventSystems handlers.
    /// </summary>
    public class ObservableEventTrigger : ObservableTriggerBase, IPointerDownHandler
    {
        [NonSerialized]
        private Stream<PointerEventData> pointerDown;

        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDown?.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnPointerDownAsObservable()
        {
            return pointerDown ?? (pointerDown = new Stream<PointerEventData>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            pointerDown?.OnCompleted();
        }
    }
}
