/*
 * Each time the object is enabled, waits for its particle system to stop playing and then calls
 * Release once.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace CommonLibrary
{
	/// <summary>
	/// タップエフェクトを管理する
	/// </summary>
	[RequireComponent(typeof(ParticleSystem))]
	public class TapEffect : PreloadPrefab<TapEffect>
	{
		/// <summary> 有効になったとき </summary>
		void OnEnable()
		{
			ParticleSystem particle = GetComponent<ParticleSystem>();

			this.UpdateAsObservable()
			.Where(_ => false == particle.isPlaying)
			.Take(1)
			.Subscribe(_ =>
			{
				Release();
			});
		}
	}
}
