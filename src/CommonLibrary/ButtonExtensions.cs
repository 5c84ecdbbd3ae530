using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace CommonLibrary
{
    public static class ButtonExtensions
    {
        /// <summary>
        /// The clicks, less those within the given seconds of the last one let through.
        /// </summary>
        public static IObservable<Unit> OnClickAsObservableWithTime(this Button button, float seconds)
        {
            var lastTime = float.NegativeInfinity;
            return button.OnClickAsObservable()
                .Where(_ =>
                {
                    if (Time.unscaledTime - lastTime < seconds)
                    {
                        return false;
                    }
                    lastTime = Time.unscaledTime;
                    return true;
                });
        }
    }
}
