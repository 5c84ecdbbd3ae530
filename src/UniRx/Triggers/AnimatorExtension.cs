/*
 * Extension methods that turn an Animator's per-frame state into observables: the progress of a
 * state, the moment it ends, or the first frame it becomes current. Each stream runs on
 * UpdateAsObservable, ignores frames until the animator is initialized, and completes once the
 * animator is inactive or disabled. DestroyWhenFinished and the WaitForAction overloads build on
 * EndAsObservable to destroy the object or run a callback when a state finishes.
 */
using System;
using System.Linq;
using UnityEngine;

namespace UniRx.Triggers
{
    public static class AnimatorExtension
    {
        /// <summary>
        /// PlayされているStateの経過を 0.0 to 1.0 で返します
        /// </summary>
        public static IObservable<float> PlayProgressAsObservable(this Animator animator, string stateName, int layer = 0)
        {
            // Play is called right away, before the subscription starts, so frames are only
            // observed after the state has been requested.
            animator.Play(stateName, layer);

            return animator.UpdateAsObservable()
                .SkipWhile(_ => !animator.isInitialized)
                .TakeWhile(_ => animator.isActiveAndEnabled)
                .Where(_ => animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName))
                .Select(_ => animator.GetCurrentAnimatorStateInfo(layer).normalizedTime)
                .TakeWhile(time => time <= 1f);
        }

        /// <summary>PlayしてTransitionの繊維の終了を返します</summary>
        public static IObservable<AnimatorStateInfo> PlayAsObservable(this Animator animator, string stateName, int layer = 0)
        {
            animator.Play(stateName, layer);
            return EndAsObservable(animator, stateName, layer);
        }

        /// <summary>Stateを再生状態の終了を返します</summary>
        public static IObservable<AnimatorStateInfo> EndAsObservable(this Animator animator, string stateName = null, int layer = 0)
        {
            // A null or empty stateName matches whatever state is current, so the stream ends when
            // any state completes.
            return animator.UpdateAsObservable()
                .SkipWhile(_ => !animator.isInitialized)
                .TakeWhile(_ => animator.isActiveAndEnabled)
                .Select(_ => animator.GetCurrentAnimatorStateInfo(layer))
                .Where(info=> string.IsNullOrEmpty(stateName) || info.IsName(stateName))
                .Where(info => 1f <= info.normalizedTime)
                .Take(1);
        }

        /// <summary>指定した状態になるまで返します</summary>
        public static IObservable<AnimatorStateInfo> WaitAsObservable(this Animator animator, string stateName, int layer = 0)
        {
            // Fires as soon as the named state becomes current, without waiting for it to finish.
            return animator.UpdateAsObservable()
                .SkipWhile(_ => !animator.isInitialized)
                .TakeWhile(_ => animator.isActiveAndEnabled)
                .Select(_ => animator.GetCurrentAnimatorStateInfo(layer))
                .Where(info => info.IsName(stateName))
                .Take(1);
        }

        /// <summary>再生が終了したらObjectを破棄します</summary>
        public static void DestroyWhenFinished(this Animator animator, string stateName = null)
        {
            // With no stateName given, the object is destroyed after whichever state first reaches
            // its end.
            animator.EndAsObservable(stateName).Subscribe(info => UnityEngine.Object.Destroy(animator.gameObject));
        }

        [Obsolete("`Animator.WaitForAction' is obsolete: `Please use WaitAsObservable'")]
        public static void WaitForAction(this Animator animator, Action CompletedEvent)
        {
            animator.EndAsObservable().Subscribe(info => CompletedEvent());
        }

        [Obsolete("`Animator.WaitForAction' is obsolete: `Please use WaitAsObservable'")]
        public static void WaitForAction(this Animator animator, string stateName, Action CompletedEvent)
        {
            animator.EndAsObservable(stateName).Subscribe(info => CompletedEvent());
        }
    }
}
