// Stand-in for DOTween (no registry serves it): Tween, Tweener (a float from its start value to an
// end value, linear) and Sequence (appended tweens, intervals and callbacks, one after another).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float elapsed;
        internal bool ignoreTimeScale;
        internal bool killed;
        internal UnityEngine.GameObject link;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal abstract float Duration { get; }

        // Shows the tween at the given time since its start; true once it has reached its end.
        internal abstract bool Render(float position);

        internal void Kill()
        {
            killed = true;
            DOTween.Remove(this);
        }
    }

    public static class TweenExtensions
    {
        // Tweens play on their own; Play only hands the tween back.
        public static T Play<T>(this T tween) where T : Tween
        {
            return tween;
        }

        // The tween is killed once the linked object is destroyed.
        public static T SetLink<T>(this T tween, UnityEngine.GameObject gameObject) where T : Tween
        {
            tween.link = gameObject;
            return tween;
        }
    }

    public class Tweener : Tween
    {
        private readonly DOGetter<float> getter;
        private readonly DOSetter<float> setter;
        private readonly float endValue;
        private readonly float duration;
        private bool started;
        private float startValue;

        internal Tweener(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool Render(float position)
        {
            if (!started)
            {
                started = true;
                startValue = getter();
            }
            if (position >= duration)
            {
                setter(endValue);
                return true;
            }
            // Progress here is linear for every tween, while DOTween eases new tweens with OutQuad
            // by default, so mid-tween values in this stub differ from the library's.
            setter(startValue + (endValue - startValue) * (position / duration));
            return false;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Item> items = new List<Item>();
        private float duration;

        internal Sequence()
        {
        }

        internal override float Duration
        {
            get { return duration; }
        }

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            items.Add(new Item { start = duration, duration = tween.Duration, tween = tween });
            duration += tween.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            items.Add(new Item { start = duration, duration = interval });
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        internal override bool Render(float position)
        {
            foreach (var item in items)
            {
                if (item.done)
                {
                    continue;
                }
                if (position < item.start)
                {
                    return false;
                }
                if (item.tween != null)
                {
                    if (!item.tween.Render(Math.Min(position - item.start, item.duration)))
                    {
                        return false;
                    }
                    item.done = true;
                }
                else if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                }
                else if (position < item.start + item.duration)
                {
                    return false;
                }
                else
                {
                    item.done = true;
                }
            }
            return true;
        }

        private sealed class Item
        {
            public float start;
            public float duration;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }
    }
}
