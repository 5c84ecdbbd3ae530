/*
 * Keeps one persistent manager object that loads the setting and player records from PlayerPrefs
 * once, supplies defaults when none are stored, and writes both back when the app pauses. The
 * Instance getter creates the object on first use, runs Initialize (sound manager creation,
 * language check, LoadData) and keeps it alive across scene loads. Callers change SettingInfo and
 * PlayerInfo in place, so SaveData stores whatever they changed. Start polls every frame and fires
 * InitializedEvent once it has handlers.
 */
　using UnityEngine;
 using UniRx;
 using UniRx.Triggers;
 using System;
 
 namespace CommonLibrary
 {
     /// <summary>
     /// ゲーム管理クラス.
     /// </summary>
     public class GameManager : MonoBehaviour
     {
         private static GameManager instance;
         private SettingInfo settingInfo;
         private PlayerInfo playerInfo;
         private bool isJapanese;
         //インスタンスのプロパティ
         public static GameManager Instance
         {
             get
             {
                 if (instance == null)
                 {
                     instance = new GameObject(typeof(GameManager).ToString()).AddComponent<GameManager>();
                     // Initialize runs inside the getter, so the data is already loaded when the
                     // first caller gets the instance.
                     instance.Initialize();
                     DontDestroyOnLoad(instance);
                 }
                 return instance;
             }
         }
         public SettingInfo SettingInfo
         {
             get { return settingInfo; }
         }
         public PlayerInfo PlayerInfo
         {
             get { return playerInfo; }
         }
         public bool IsJapanese
         {
             get { return isJapanese; }
         }
         /// <summary>
         /// Guards LoadData so that later calls keep the in-memory records instead of reloading
         /// them over unsaved changes.
         /// </summary>
         private bool isDataLoaded = false;
         /// <summary>
         /// 初期化が終了した時のイベント
         /// 一回だけ走ったときイベントがnullになる
         /// </summary>
         public event System.Action InitializedEvent;

         public void Initialize()
         {
             SingletonMonoBehaviour<SoundManager>.CreateInstance();
             //ローカライズ
             isJapanese = Application.systemLanguage == SystemLanguage.Japanese;
             LoadData();
         }
         void Start()
         {
             // The check runs on every frame, not only the first, so a handler added later still
             // fires on the following frame; clearing the event afterwards makes each handler run
             // once.
             this.UpdateAsObservable()
                 .Where(_ => InitializedEvent != null)
                 .Subscribe(_ =>
                 {
                     InitializedEvent();
                     InitializedEvent = null;
                 });
         }
         public void LoadData()
         {
             //1回しか読み込まない
             if (!isDataLoaded)
             {
                 isDataLoaded = true;
                 settingInfo = PlayerPrefsUtils.LoadClass<SettingInfo>(Define.PLAYERPREFS_KEY_SETTING);
                 // Null means nothing was stored under the key, so defaults apply: both volumes
                 // 0.5, and ads not removed for the player record.
                 if (settingInfo == null)
                 {
                     settingInfo = new SettingInfo();
                     settingInfo.BgmVolume = 0.5f;
                     settingInfo.SeVolume = 0.5f;
                 }
                 playerInfo = PlayerPrefsUtils.LoadClass<PlayerInfo>(Define.PLAYERPREFS_KEY_PLAYERINFO);
                 if (playerInfo == null)
                 {
                     playerInfo = new PlayerInfo();
                     playerInfo.IsAdsRemoved = false;
                 }
             }

         }
         public void SaveData()
         {
             PlayerPrefsUtils.SaveClass(Define.PLAYERPREFS_KEY_SETTING, settingInfo);
             PlayerPrefsUtils.SaveClass(Define.PLAYERPREFS_KEY_PLAYERINFO, playerInfo);
         }
         void OnApplicationPause(bool pauseStatus)
         {
             // Saves only when the app goes to the background, not when it comes back.
             if (pauseStatus)
             {
                 SaveData();
             }
         }

     }
 }
