// Stand-in for DOTween (no registry serves it): the tween runner, DOTween.To and DOTween.Sequence.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public static class DOTween
    {
        // Tweens that run on their own; a tween appended to a sequence is taken out of this list.
        private static readonly List<Tween> running = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            running.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            running.Remove(tween);
        }

        // Called by the engine's Host once per frame, after Update. Tweens made during this call
        // are not in the snapshot, so they start at the next one.
        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in running.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (!(tween.link is null) && !tween.link)
                {
                    tween.Kill();
                    continue;
                }
                tween.elapsed += tween.ignoreTimeScale ? unscaledDeltaTime : deltaTime;
                try
                {
                    if (tween.Render(tween.elapsed))
                    {
                        tween.Kill();
                    }
                }
                catch (Exception e)
                {
                    // Safe mode: the error is reported and only this tween dies.
                    Debug.LogWarning("DOTween safe mode: a tween's callback or setter threw, the tween is killed: "
                        + e.GetType().Name + ": " + e.Message);
                    tween.Kill();
                }
            }
        }

        internal static void Reset()
        {
            foreach (var tween in running)
            {
                tween.killed = true;
            }
            running.Clear();
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var sequence = new Sequence();
            sequence.AppendInterval(delay);
            sequence.AppendCallback(callback);
            sequence.ignoreTimeScale = ignoreTimeScale;
            return sequence;
        }
    }
}
