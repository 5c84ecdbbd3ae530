using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CommonLibrary
{
	/// <summary>
	/// 画面遷移を管理する
	/// </summary>
	public class TransitionManager : MonoBehaviour
	{
		// *** シングルトン処理 ***

		/// <summary>
		/// インスタンス
		/// </summary>
		static TransitionManager instance;

		/// <summary>
		/// インスタンスを取得する
		/// </summary>
		public static TransitionManager Instance
		{
			get
			{
				if (null == instance)
				{
					instance = Instantiate(Resources.Load<TransitionManager>("TransitionManager"));
					DontDestroyOnLoad(instance);
				}
				return instance;
			}
		}

		/// <summary>
		/// アニメーター
		/// </summary>
		[SerializeField]
		Animator animator;

		/// <summary>
		/// フェードアウト
		/// </summary>
		/// <param name="sceneName"> 遷移先のシーン名 </param>
		public static void FadeOut(string sceneName)
		{
			// 遷移を開始する
			FadeOut(() => {
				// The fader stays visible through the scene load until FadeIn is called.
				SceneManager.LoadSceneAsync(sceneName);
			});
		}
		/// <summary>
		/// フェードアウト
		/// </summary>
		/// <param name="completedEvent"> 演出完了時の処理 </param>
		public static void FadeOut(Action completedEvent)
		{
			// The overlay is activated first, because an inactive animator's object does not play.
			Instance.animator.gameObject.SetActive(true);
			Instance.animator.Play("FadeOut");
			// Each call adds a new subscription, and completedEvent must not be null here.
			Instance.animator.EndAsObservable().Subscribe((_) => {
				completedEvent();
			});
		}

		/// <summary>
		/// フェードイン
		/// </summary>
		/// <param name="completedEvent"> 演出完了時の処理 </param>
		public static void FadeIn(Action completedEvent = null)
		{
			Instance.animator.Play("FadeIn");
			Instance.animator.EndAsObservable().Subscribe((_) => {
				// Hidden only after the fade-in ends, so the overlay covers the screen until then.
				Instance.animator.gameObject.SetActive(false);
				// 表示された処理
				completedEvent?.Invoke();
			});
		}
	}
}
