/*
 * Plays background music, sound effects, voices and 3D sounds through AudioSource components it
 * adds to its own game object or to a target. BGM uses a main and a sub source. The PlayBgm
 * overloads fade out the current source and then start the new track on the main source. For
 * intro/loop assets, Update swaps the two sources near the end mark so that the loop section
 * repeats with a crossfade. The BgmDataScriptableObject overload sets the sample marks, the
 * switching flag and desirableVolume, and Update reads them; setting endLengthSamples to 0 turns
 * the swapping off. Short sounds reuse idle channels, and volumes are scaled by the player's
 * settings on GameManager.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

using System.Linq;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace CommonLibrary
{
	public class SoundManager : SingletonMonoBehaviour<SoundManager>
	{
		// ライブラリ定数.
		const float CrossFadeDuration = 0.5f;

		// BGMのAudioSource.
		private AudioSource bgmSrcMain;
		/// <summary>
		/// Created by the first intro/loop PlayBgm call, so it stays null until then.
		/// </summary>
		private AudioSource bgmSrcSub;

		// 再生中のBGM.
		private SoundData bgmData;
		// SE・ボイス用のチャンネル一覧.
		private List<AudioSource> channelList = new List<AudioSource>();

		// イントロとループ演出した時のBGM.
		private BgmDataScriptableObject playingBgmData;
		/// <summary>
		/// Sample positions are clip frequency times the asset's seconds; the worked numbers are in
		/// the intro/loop PlayBgm.
		/// </summary>
		private int introLengthSamples;
		private int endLengthSamples;
		// クロスフェード演出を開始するタイミング.
		private int introLengthStartCrossFadeSamples;
		private int endLengthStartCrossFadeSamples;
		// メインのBGMオーディオソースを再生中か.
		private bool isBGMAudioSourceMain = true;
		// クロスフェード中か.
		private bool isBGMAudioSourceSwitching = false;


		// BGMの目標音量
		float desirableVolume;

		/// <summary> 現在再生中のBGMオーディオソース </summary>
		public AudioSource CurrentBgmSrc { get { return isBGMAudioSourceMain ? bgmSrcMain : bgmSrcSub; } }

		/// <summary> 再生中でない方のBGMオーディオソース </summary>
		public AudioSource TheOtherBgmSrc { get { return !isBGMAudioSourceMain ? bgmSrcMain : bgmSrcSub; } }

		/// <summary> AudioSourceのチャンネル </summary>
		private AudioSource GetChannel
		{
			// Returns the first channel that is not playing, or adds a new one when all are busy;
			// nothing in this class removes channels, so the list grows to the largest number of
			// overlapping sounds.
			get
			{
				// 再生中でない最初の要素を取得する.
				AudioSource audioSource = channelList.FirstOrDefault(l => false == l.isPlaying);
				if (null == audioSource) {
					audioSource				= gameObject.AddComponent<AudioSource>();
					audioSource.volume		= 1;
					audioSource.loop		= false;
					channelList.Add(audioSource);
				}
				return audioSource;
			}
		}

		/// <summary>
		/// Runs before the first scene loads, so the instance exists before any scene code asks for
		/// it.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void OnInitializeLoad()
		{
			CreateInstance();
		}

		private void Update()
		{
			// BGMのクロスフェード演出が走らないものは処理をスキップする.
			if (this.endLengthSamples == 0) {
				return;
			}
			
			var currentSrc = CurrentBgmSrc;
			// The switching flag keeps this from starting a second swap on each later frame while
			// the old source is still fading out.
			if (currentSrc != null && currentSrc.isPlaying && currentSrc.timeSamples >= endLengthStartCrossFadeSamples && isBGMAudioSourceSwitching == false) {
				isBGMAudioSourceSwitching = true;

				// The old source is stopped only after its fade reaches zero, and only then can
				// the next swap start.
				Fade(currentSrc, 0, CrossFadeDuration, () => {
					currentSrc.Stop();
					isBGMAudioSourceSwitching = false;
				});
				
				AudioSource nextSrc = TheOtherBgmSrc;
				// Both sources sit 0.25 s before their marks, so the new source reaches the intro
				// mark at the moment the old one reaches the end mark.
				nextSrc.timeSamples		= introLengthStartCrossFadeSamples;
				nextSrc.volume			= 0;
				nextSrc.Play();
				Fade(nextSrc, desirableVolume, CrossFadeDuration);

				isBGMAudioSourceMain = !isBGMAudioSourceMain;	// BGMオーディオソースを反転する.
			}
		}

		/// <summary>
		/// <para> BGMの再生処理 </para>
		/// </summary>
		/// <param name="data"> BGMデータ </param>
		public void PlayBgm(SoundData data)
		{
			// Compares references, so passing the data already recorded, or null while nothing is
			// recorded, does nothing.
			if (bgmData == data) { return; }

			// Clearing these stops Update's loop crossfades of an intro/loop BGM.
			endLengthSamples	= 0;
			playingBgmData		= null;

			// With no previous BgmData the fade-out time is 0, so the callback runs at once.
			bgmSrcMain = bgmSrcMain ?? this.gameObject.AddComponent<AudioSource>();

			// 前のが終わってから流す
			var fadeOutTime		= bgmData != null ? bgmData.FadeOutTime : 0f;
			// The current source fades out, and the new BGM plays on the main source. The new data
			// is recorded only after the old BGM has faded out.
			FadeOut(CurrentBgmSrc, fadeOutTime, () => {
				bgmData = data;
				isBGMAudioSourceMain = true;
				Play(bgmSrcMain, bgmData, true);
			});
		}
		/// <summary>
		/// Plays a plain clip on loop with no intro/loop swapping, and returns the main source even
		/// before the crossfade has started it.
		/// </summary>
		public AudioSource PlayBgm(AudioClip clip, float volumeRate = 1f, float duration = CrossFadeDuration)
		{
			bgmSrcMain = bgmSrcMain ?? this.gameObject.AddComponent<AudioSource>();
			// Only the main source's clip is compared, so a clip already playing there is left
			// alone, with its intro/loop crossfades if it has them.
			if (bgmSrcMain.clip == clip) { return bgmSrcMain; }

			introLengthSamples	= 0;
			endLengthSamples	= 0;
			playingBgmData		= null;

			// For example, volumeRate 0.5 with a BgmVolume setting of 0.8 gives a target of 0.4.
			desirableVolume = volumeRate * GameManager.Instance.SettingInfo.BgmVolume;

			// クロスフェード
			Fade(CurrentBgmSrc, 0, duration, () => {
				// Runs once the current source reaches zero, or at once if it has no clip, as on
				// the very first call.
				bgmSrcMain.clip = clip;
				bgmSrcMain.loop = true;
				bgmSrcMain.Play();
				Fade(bgmSrcMain, desirableVolume, duration, null);
				isBGMAudioSourceMain = true; // クロスフェードとオーディオソースの切り替え
			});

			return bgmSrcMain;
		}
		/// <summary>
		/// Assets with an EndLength of 0 fall back to the plain looping clip overload.
		/// </summary>
		public AudioSource PlayBgm(BgmDataScriptableObject bgmData, float volumeRate = 1f, float duration = CrossFadeDuration)
		{
			if (bgmData.EndLength == 0) {
				return PlayBgm(bgmData.Bgm, volumeRate, duration);
			}
			bgmSrcMain = bgmSrcMain ?? this.gameObject.AddComponent<AudioSource>();
			bgmSrcSub = bgmSrcSub ?? this.gameObject.AddComponent<AudioSource>();

			// すでにBGMが流れている場合そのまま再生、アタッチされているBGMの曲名が同じ時もそのまま
			if (playingBgmData != null && playingBgmData.Bgm.name.Equals(bgmData.Bgm.name)) {
				// Matches by clip name, so a different asset using the same clip keeps playing and
				// its intro/loop lengths are not applied.
				return CurrentBgmSrc;
			}

			desirableVolume		= volumeRate * GameManager.Instance.SettingInfo.BgmVolume;
			playingBgmData		= bgmData;

			Fade(CurrentBgmSrc, 0, duration, () => {
				// Plays without looping, because the repeat comes from Update swapping sources at
				// the end mark.
				bgmSrcMain.clip		= playingBgmData.Bgm;
				bgmSrcMain.timeSamples         = 0;
				bgmSrcMain.loop     = false;
				bgmSrcMain.volume   = 0;
				bgmSrcMain.Play();
				Fade(bgmSrcMain, desirableVolume, duration, null);

				// 初期化
				isBGMAudioSourceSwitching	= false;
				isBGMAudioSourceMain		= true; //クロスフェードとオーディオソースの切り替え

				// イントロとアウトロの長さをサンプル数で指定
				introLengthSamples = (int)(playingBgmData.Bgm.frequency * playingBgmData.IntroLength);
				// サンプル周波数 例 : 44100[Hz]
				endLengthSamples = (int)(playingBgmData.Bgm.frequency * playingBgmData.EndLength);

				// ループの前後数Samples前にフェード演出を開始する。
				introLengthStartCrossFadeSamples = introLengthSamples - (int)(0.25f * playingBgmData.Bgm.frequency);
				// At 44100 Hz with IntroLength 2 and EndLength 60, the marks are 88200 and 2646000
				// samples, and the crossfade starts 11025 samples earlier, at 77175 and 2634975.
				endLengthStartCrossFadeSamples = endLengthSamples - (int)(0.25f * playingBgmData.Bgm.frequency);

				// クロスフェード用BGMの設定を行う。
				bgmSrcSub.clip			= playingBgmData.Bgm;
				// Update sets this position again to the intro crossfade start before it plays the
				// sub source.
				bgmSrcSub.timeSamples	= introLengthSamples;
				bgmSrcSub.loop			= false;
			});

			return bgmSrcMain;
		}

		/// <summary>
		/// BGMを止める
		/// </summary>
		public void StopBgm(Action completedEvent = null)
		{
			// Only SoundData BGM supplies a fade-out time; after the clip or asset overloads, BGM
			// stops at once.
			var fadeOutTime		= bgmData != null ? bgmData.FadeOutTime : 0f;
			// Clearing this stops Update's loop crossfades, so a stopped BGM does not fade back in.
			endLengthSamples	= 0;
			// The source is only brought to zero volume, not stopped.
			Fade(CurrentBgmSrc, 0, fadeOutTime, () => {
				bgmData			= null;
				playingBgmData	= null;
				completedEvent?.Invoke();
			});
		}

		public void ChangeBgmVolume(float volumeRate = 1f)
		{
			// Also changes the target used by later loop crossfades.
			desirableVolume			= volumeRate * GameManager.Instance.SettingInfo.BgmVolume;
			if (CurrentBgmSrc != null) {
				CurrentBgmSrc.volume	= desirableVolume;
			}
		}
		/// <summary>
		/// Uses the same target that the loop crossfades use, so the volume stays the same across
		/// later swaps.
		/// </summary>
		public void FadeBgmVolume(float volumeRate, float duration = CrossFadeDuration, Action completedEvent = null)
		{
			desirableVolume			= volumeRate * GameManager.Instance.SettingInfo.BgmVolume;

			var bgm					= CurrentBgmSrc;
			if (bgm != null) {
				Fade(CurrentBgmSrc, desirableVolume, duration, completedEvent);
			}
		}
		/// <summary>
		/// Acts only on the main source, and only after a SoundData PlayBgm has recorded its data.
		/// </summary>
		public void FadeInBgm(float fadeInTime)
		{
			if (bgmSrcMain != null && bgmData != null) {
				FadeIn(bgmSrcMain, bgmData, fadeInTime);
			}
		}
		public void FadeOutBgm(float fadeOutTime)
		{
			if (bgmSrcMain != null && bgmData != null) {
				FadeOut(bgmSrcMain, fadeOutTime);
			}
		}

		/// <summary>
		/// The volume set here stays, because Play is called without fading.
		/// </summary>
		public AudioSource PlayVoice(SoundData data)
		{
			var channel				= GetChannel;
			channel.volume			= GameManager.Instance.SettingInfo.VoiceVolume;
			Play(channel, data);
			return channel;
		}
		public AudioSource PlaySe(SoundData data)
		{
			var channel				= GetChannel;
			// For example, a SeVolume setting of 0.8 and a LocalVolume of 0.5 give 0.4.
			channel.volume			= GameManager.Instance.SettingInfo.SeVolume * data.LocalVolume;
			Play(channel, data);
			return channel;
		}
		/// <summary>
		/// Uses the SE volume setting, like PlaySe.
		/// </summary>
		public AudioSource PlayJingle(SoundData data)
		{
			var channel				= GetChannel;
			channel.volume			= GameManager.Instance.SettingInfo.SeVolume * data.LocalVolume;
			Play(channel, data);
			return channel;
		}

		/// <summary>
		/// <para> 3Dセットプレイ </para>
		/// <para> 引数以外のセットを返り値でセットする。 </para>
		/// </summary>
		/// <param name="data"> </param>
		/// <param name="targetTr"> 3D SEのトランスフォーム 位置情報 </param>
		/// <param name="isLoop"> ループするかどうか </param>
		/// <returns></returns>
		public AudioSource Play3DSound(SoundData data, Transform targetTr, bool isLoop = false)
		{
			// Adds a new AudioSource to the target on each call, and nothing here removes it.
			AudioSource channel		= targetTr.gameObject.AddComponent<AudioSource>();

			channel.clip			= data.Clip;
			channel.loop            = isLoop;
			channel.volume			= GameManager.Instance.SettingInfo.SeVolume;
			channel.spatialBlend	= 1f;	// 反響
			channel.rolloffMode		= AudioRolloffMode.Linear;
			// With fully 3D blending and linear rolloff, the sound fades to silence at 10 units
			// from the listener.
			channel.maxDistance		= 10f;
			channel.Play();

			return channel;
		}

		// *** 再生系 ***

		/// <summary> SoundDataの再生処理 </summary>
		private void Play(AudioSource src, SoundData data, bool isFade = false, Action completedEvent = null)
		{
			if (null != data) {
				src.clip		= data.Clip;
				src.loop		= data.IsLoop;
				src.pitch		= data.LocalPitch;
				src.outputAudioMixerGroup = data.LocalMixerGroup;

				src.Play();
				if (isFade) {
					// The fade ends at LocalVolume scaled by the player's BGM volume setting.
					FadeIn(src, data, data.FadeInTime, completedEvent);
				}

			} else {
				// With no data the source is left as it was, and only the callback runs.
				completedEvent?.Invoke();
			}
		}


		// *** フェード系 ***

		/// <summary> フェードイン演出開始 </summary>
		private void FadeIn(AudioSource src, SoundData data, float fadeInTime, Action completedEvent = null)
		{
			if (null == data) { return; }

			// For a fade time above zero, the values from NumberCountAsObservable are written to
			// the volume and the callback runs when it completes; otherwise the volume is set at
			// once.
			float soundVolume = data.LocalVolume * GameManager.Instance.SettingInfo.BgmVolume;
			if (0 < fadeInTime) {
				this.NumberCountAsObservable(0, soundVolume, fadeInTime)
				.Subscribe(rate => {
					src.volume = rate;
				}, () => {
					completedEvent?.Invoke();
				});

			} else {
				src.volume = soundVolume;
                completedEvent?.Invoke();
            }
		}

		/// <summary> フェードアウト演出 </summary>
		private void FadeOut(AudioSource src, float fadeOutTime, Action completedEvent = null)
		{
			// Fades from the source's present volume, whatever it is.
			float soundVolume = src.volume;
			if (0f < fadeOutTime) {
				this.NumberCountAsObservable(soundVolume, 0, fadeOutTime)
				.Subscribe(rate => {
					src.volume = rate;
				}, () => {
					completedEvent?.Invoke();
				});
			} else {
				src.volume = 0;
				completedEvent?.Invoke();	// 完了次第
			}
		}

		/// <summary>
		/// クロスフェード演出
		/// </summary>
		/// <param name="audioSource">演出対象AudioSouce</param>
		/// <param name="endVolume">演出終了時の音量</param>
		/// <param name="duration">演出時間</param>
		/// <param name="completedEvent">演出終了時コールバック</param>
		private void Fade(AudioSource audioSource, float endVolume, float duration = CrossFadeDuration, Action completedEvent = null)
		{
			// クロスフェード対象が無い場合は終了
			if (audioSource == null || audioSource.clip == null) {
				// Completes at once, so callers that chain a playback step still run it when
				// nothing was playing.
				completedEvent?.Invoke();
				return;
			}

			// クロスフェード演出
			if (duration > 0) {
				// time grows by unscaled frame time, so fades keep running while Time.timeScale is
				// 0; the completion handler then sets the exact end volume that the Lerp stops
				// short of.
				var time		= 0f;
				var nowVolume	= audioSource.volume;
				this.UpdateAsObservable()
				.TakeWhile(_ => time < duration)
				.Subscribe(_ => {
					audioSource.volume	= Mathf.Lerp(nowVolume, endVolume, time / duration);
					time				+= Time.unscaledDeltaTime;
                }, () => {
					audioSource.volume	= endVolume;
					completedEvent?.Invoke();
				});

			} else {
				audioSource.volume		= endVolume;
				completedEvent?.Invoke();
			}
		}
	}
}
