/*
 * Shows a tap effect at each left-button press. On first access, Instance loads the
 * TapEffectManager prefab from Resources and keeps the copy across scene loads. Start preloads the
 * effect and then checks input every frame. Nothing happens until IsActive is set, because it
 * defaults to false.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

using System.Linq;

namespace CommonLibrary
{
	/// <summary>
	/// タップエフェクトを管理する
	/// </summary>
	public class TapEffectManager : MonoBehaviour
	{
		// *** シングルトン処理 ***

		/// <summary>
		/// インスタンス
		/// </summary>
		static TapEffectManager instance;

		/// <summary>
		/// インスタンスを取得する
		/// </summary>
		public static TapEffectManager Instance
		{
			get
			{
				if (null == instance)
				{
					instance = Instantiate(Resources.Load<TapEffectManager>("TapEffectManager"));
					DontDestroyOnLoad(instance);
				}
				return instance;
			}
		}

		/// <summary> カメラ </summary>
		[SerializeField]
		Camera targetCamera;

		/// <summary> タップエフェクト </summary>
		[SerializeField]
		TapEffect tapEffectBase;

		/// <summary> 入力を受け付けるかを返す </summary>
		public bool IsActive { get; set; }

		void Start()
		{
			// プリロード
			tapEffectBase.Load(transform, 5, false);

			// タップ処理
			this.UpdateAsObservable()
			.Where(_ => IsActive && Input.GetMouseButtonDown(0))
			.Select(_ => targetCamera.ScreenToWorldPoint(Input.mousePosition))
			.Subscribe(pos =>
			{
				// Input.mousePosition has a z of 0, so the converted point lies at the camera's
				// own depth; this moves it one world unit along z.
				pos.z += 1;
				tapEffectBase.GetPrefab(pos, Quaternion.identity);
			});

			// ドラッグ処理
			this.UpdateAsObservable()
			.Where(_ => IsActive && Input.GetMouseButton(0))
			.Select(_ => targetCamera.ScreenToWorldPoint(Input.mousePosition))
			.Subscribe(pos =>
			{
				pos.z += 1;
			});

			// ボタンを離した処理
			this.UpdateAsObservable()
			.Where(_ => IsActive && Input.GetMouseButtonUp(0))
			.Subscribe(_ =>
			{
			});
		}
	}
}
