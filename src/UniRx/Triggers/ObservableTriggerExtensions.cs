/*
 * Turns a component's frame updates into a stream of interpolated values. ProgressAsObservable
 * emits the elapsed fraction of duration each frame, then exactly 1 and completion, and the public
 * methods map that fraction with Mathf.Lerp from from to to.
 */
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        public enum TweenEaseType
        {
            Linear,
        }

        /// <summary>
        /// fromからtoまでdurationかけて毎フレーム値を返し、最後にtoを返して完了します
        /// </summary>
        public static IObservable<float> TweenAsObservable(this Component component, float from, float to, float duration, TweenEaseType easeType, bool ignoreTimeScale)
        {
            // Linear is the only ease type.
            return ProgressAsObservable(component, duration, ignoreTimeScale)
                .Select(rate => Mathf.Lerp(from, to, rate));
        }

        public static IObservable<float> NumberCountAsObservable(this Component component, float from, float to, float duration)
        {
            return ProgressAsObservable(component, duration, false)
                .Select(rate => Mathf.Lerp(from, to, rate));
        }

        public static IObservable<int> NumberCountAsObservable(this Component component, int from, int to, float duration)
        {
            // Casting truncates toward zero: 0 to 10 at rate 0.667 gives 6.
            return ProgressAsObservable(component, duration, false)
                .Select(rate => (int)Mathf.Lerp(from, to, rate));
        }

        /// <summary>
        /// 経過の割合を 0.0 to 1.0 で毎フレーム返します. The last value is exactly 1.
        /// </summary>
        private static IObservable<float> ProgressAsObservable(Component component, float duration, bool ignoreTimeScale)
        {
            return Observable.Create<float>(observer =>
            {
                var time = 0f;
                // Each subscription gets its own time, starting at zero. With duration 0.05 and
                // 1/30 s frames, 0.033 yields 0.667, then 0.067 fails TakeWhile, so 1 is sent and
                // the stream completes.
                return component.UpdateAsObservable()
                    .Select(_ => time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
                    .TakeWhile(t => t < duration)
                    .Subscribe(t => observer.OnNext(t / duration), () =>
                    {
                        observer.OnNext(1f);
                        observer.OnCompleted();
                    });
            });
        }
    }
}
