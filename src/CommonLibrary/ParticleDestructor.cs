/*
 * Checks every frame whether the sibling ParticleSystem has stopped playing, and the first time it
 * has, destroys a chosen target object, or this GameObject when none is set.
 */
namespace CommonLibrary
{
    using System;
    using System.Linq;
    using UnityEngine;
    using UniRx;
    using UniRx.Triggers;

    /// <summary>
    /// パーティクルの再生終了後にオブジェクトを破壊するクラス
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleDestructor : MonoBehaviour
    {
        [SerializeField] private GameObject destructorTarget;

        // Use this for initialization
        void Start()
        {
            // パーティクルを取得
            var particle = GetComponent<ParticleSystem>();

            // Take(1) ends the subscription after the first frame with no playback, so Destroy is
            // issued once; a system already idle on its first update is destroyed right away.
            this.UpdateAsObservable()
                .Where(_ => !particle.isPlaying)
                .Take(1)
                .Subscribe(_ =>
                {
                    if (null == this.destructorTarget)
                    {
                        this.destructorTarget = this.gameObject;
                    }

                    // 指定したオブジェクトを削除
                    Destroy(destructorTarget);
                });
        }
    }
}
