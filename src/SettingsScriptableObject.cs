/*
 * Holds the game's tuning values as one asset that Instance loads from Resources under the name
 * Settings. It exposes them as read-only properties plus level-based formulas for blow power,
 * upgrade costs, car count, spawn interval and money. PlayerController reads it for movement,
 * knockback, payouts and upgrades. The two prefab properties pick a random list entry on every
 * read.
 */
using UnityEngine;
using CommonLibrary;
using System.Linq;

[CreateAssetMenu(fileName = "Settings", menuName = "ScriptableObjects/Create Settings")]
public class SettingsScriptableObject : ScriptableObject
{
    /// <summary>
    /// Nothing in this class assigns instance, so while it is null every Instance read calls
    /// Resources.Load, which yields null when no asset named Settings sits under a Resources
    /// folder.
    /// </summary>
    private static SettingsScriptableObject instance = null;
    public static SettingsScriptableObject Instance
    {
        get
        {
            return instance ? instance : Resources.Load<SettingsScriptableObject>("Settings");
        }
    }

    /// <summary>
    /// Move multiplies deltaTime by Fps, so this should match the running frame rate for animation
    /// speed to scale near 1.
    /// </summary>
    [SerializeField, Header("FPS")]
    private int fps = 30;

    public int Fps => fps;

    [SerializeField, Header("プレイヤープレハブ")]
    private System.Collections.Generic.List<Transform> playerPrefabList;

    /// <summary>
    /// Orders by fresh random Guid keys and takes the first entry, so each read may return a
    /// different prefab, or null for an empty list. PlayerController reads it once in Start.
    /// </summary>
    public Transform PlayerPrefab => playerPrefabList.OrderBy(x => System.Guid.NewGuid()).FirstOrDefault();

    /// <summary>
    /// GetBlowingPower is initialBlowingPower + level × blowingUpRate, so level 10 gives 5 + 2 = 7;
    /// PlayerController then multiplies it by 5 before calling Blow.
    /// </summary>
    [SerializeField, Header("初期吹っ飛び力")]
    private int initialBlowingPower = 5;

    [SerializeField, Header("吹っ飛び力上昇係数")]
    private float blowingUpRate = 0.2f;

    /// <summary>
    /// GetNextBlowingPowerLevelUpCost floors initialBlowingUpCost + level² × blowingUpCostRate, so
    /// level 10 costs 100 + 10 = 110.
    /// </summary>
    [SerializeField, Header("初期吹っ飛び力アップコスト")]
    private int initialBlowingUpCost = 100;

    [SerializeField, Header("吹っ飛び力アップコスト上昇係数")]
    private float blowingUpCostRate = 0.1f;

    [SerializeField, Header("初期減速力")]
    private float initialSlowDownPower = 5f;

    [SerializeField, Header("減速力減少係数")]
    private float slowDownReduceRate = 0.2f;

    /// <summary>
    /// GetNextSlowDownLevelUpCost uses level to the power 3.8, so level 2 costs floor(110 + 13.93 ×
    /// 0.15) = 112, and the cost climbs far faster than the other curves.
    /// </summary>
    [SerializeField, Header("初期減速力ダウンコスト")]
    private int initialSlowDownCost = 110;

    [SerializeField, Header("減速力ダウンコスト上昇係数")]
    private float slowDownCostUpRate = 0.15f;

    /// <summary>
    /// GetMaxCarCount floors initialCarCount + level × carCountUpRate, so level 3 gives floor(4.5)
    /// = 4.
    /// </summary>
    [SerializeField, Header("一度に画面内に表示する車の数の初期値")]
    private int initialCarCount = 3;

    [SerializeField, Header("一度に画面内に表示する車の数の上昇係数")]
    private float carCountUpRate = 0.5f;

    /// <summary>
    /// GetCarAppearDuration subtracts level × carAppearDurationDownRate, so level 10 gives 3
    /// seconds and level 25 reaches 0.
    /// </summary>
    [SerializeField, Header("車の出現間隔初期値")]
    private float initialCarAppearDuration = 5f;

    [SerializeField, Header("車の出現間隔短縮係数")]
    private float carAppearDurationDownRate = 0.2f;

    /// <summary>
    /// GetNextCarLevelUpCost floors initialCarLevelUpCost + level² × carLevelUpCostUpRate, so level
    /// 10 costs 120 + 25 = 145.
    /// </summary>
    [SerializeField, Header("初期車出現レベルアップコスト")]
    private int initialCarLevelUpCost = 120;

    [SerializeField, Header("車出現レベルアップコスト上昇係数")]
    private float carLevelUpCostUpRate = 0.25f;

    /// <summary>
    /// Compared against impactVec.sqrMagnitude in Hit, so it is a squared speed.
    /// </summary>
    [SerializeField, Header("吹っ飛んでいる最中、無敵になる速度閾値")]
    private float unHittableSpeedWhenHit = 0.2f;

    /// <summary>
    /// Also compared against a squared magnitude; it both stops the knockback motion and triggers
    /// the get-up wait.
    /// </summary>
    [SerializeField, Header("吹っ飛ばされた後、プレイヤーが停止したと判断する速度閾値")]
    private float playerJudgeStopSpeed = 0.1f;

    /// <summary>
    /// GetDistanceSlowDownPower returns this value for any distance; it is added to slowDownPower
    /// in the knockback Lerp factor.
    /// </summary>
    [SerializeField, Header("吹っ飛んでいる距離に応じてかかる減速力初期値")]
    private float initialDistanceSlowDownPower;

    [SerializeField, Header("吹っ飛んでいる距離に応じてかかる減速力係数")]
    private float initialDistanceSlowDownPowerRate = 0.01f;

    [SerializeField, Header("レベルアップ時のパーティクル")]
    private Transform lvupParticlePrefab;

    [SerializeField, Header("轢かれたときのパーティクル")]
    private Transform hitParticlePrefab;

    [SerializeField, Header("車のエンジン音")]
    private SoundData carEngineSound;

    [SerializeField, Header("轢かれたときの音")]
    private SoundData hitSound;

    [SerializeField, Header("レベルアップ音")]
    private SoundData levelupSound;

    [SerializeField, Header("壁にぶつかったときの音")]
    private SoundData wallHitSound;

    /// <summary>
    /// GetMoney floors minGetMoney + (distance × 100)^1.02 × distanceGetMoneyRate, so a distance of
    /// 1 gives floor(100 + 109.65 × 0.8) = 187.
    /// </summary>
    [SerializeField, Header("最低獲得額")]
    private int minGetMoney = 100;

    [SerializeField, Header("吹っ飛び距離獲得額係数")]
    private float distanceGetMoneyRate = 0.8f;

    [SerializeField, Header("プレイヤーの走る速度")]
    private float playerMoveSpeed = 0.03f;

    /// <summary>
    /// Seconds between the player settling and the get-up animation; the delayed call ignores
    /// timeScale.
    /// </summary>
    [SerializeField, Header("プレイヤーが轢かれた後停止してから起き上がるまでの時間")]
    private float playerWakeUpDuration = 3;

    [SerializeField, Header("カメラのプレイヤーからの相対位置")]
    private Vector3 cameraOffsetPos = new Vector3(-2, 1, -2);

    [SerializeField, Header("カメラのプレイヤーからの相対注視点")]
    private Vector3 cameraOffsetAim = new Vector3(0, 1, 2);

    [SerializeField, Header("カメラの回転速度")]
    private float cameraRotationSpeed = 0.02f;

    [SerializeField, Header("車のスピード")]
    private float carMoveSpeed = 0.05f;

    [SerializeField, Header("轢かれた扱いにする最小のスピード")]
    private float carMinHitSpeed = 0.1f;

    [SerializeField, Header("車プレハブ")]
    private System.Collections.Generic.List<CarController> carPrefabList;

    /// <summary>
    /// Range only limits the inspector slider to 0–1.
    /// </summary>
    [SerializeField, Header("車の、プレイヤー検知時の減速係数(0.0-1.0"), Range(0, 1)]
    private float carSpeedDownRate = 0.1f;

    [SerializeField, Header("車がプレイヤーを轢いたあとに完全停止するまでの時間"), Range(0, 1)]
    private float carSpeedDownDurationAfterHit = 1.25f;

    [SerializeField, Header("車がプレイヤーを轢いたあとの待機時間")]
    private float carWaitDurationAfterHit = 1f;

    [SerializeField, Header("車の、プレイヤー検知が外れたときの増速係数(0.0-1.0"), Range(0, 1)]
    private float carSpeedUpRate = 0.5f;

    public float PlayerMoveSpeed => playerMoveSpeed;
    public float PlayerWakeUpDuration => playerWakeUpDuration;
    public Vector3 CameraOffsetPos => cameraOffsetPos;
    public Vector3 CameraOffsetAim => cameraOffsetAim;
    public float CameraRotationSpeed => cameraRotationSpeed;
    /// <summary>
    /// Same random pick as PlayerPrefab, evaluated on every read.
    /// </summary>
    public CarController CarPrefab => carPrefabList.OrderBy(x => System.Guid.NewGuid()).FirstOrDefault();
    public int InitialCarCount => initialCarCount;
    public float InitialCarAppearDuration => initialCarAppearDuration;
    public float CarMoveSpeed => carMoveSpeed;
    public float CarMinHitSpeed => carMinHitSpeed;
    public float CarSpeedDownRate => carSpeedDownRate;
    public float CarSpeedDownDurationAfterHit => carSpeedDownDurationAfterHit;
    public float CarWaitDurationAfterHit => carWaitDurationAfterHit;
    public float CarSpeedUpRate => carSpeedUpRate;
    public float UnHittableSpeedWhenHit => unHittableSpeedWhenHit;
    public float PlayerJudgeStopSpeed => playerJudgeStopSpeed;
    public Transform LvupParticlePrefab => lvupParticlePrefab;
    public Transform HitParticlePrefab => hitParticlePrefab;
    public SoundData CarEngineSound => carEngineSound;
    public SoundData HitSound => hitSound;
    public SoundData LevelupSound => levelupSound;
    public SoundData WallHitSound => wallHitSound;

    // ==========
    // プレイヤーの吹っ飛び力を獲得する
    // 現在のレベルに応じた吹っ飛び力を計算する
    // ==========
    public float GetBlowingPower(int level) => initialBlowingPower + level * blowingUpRate;

    // ==========
    // 吹っ飛び力の次のレベルアップに何円必要かを計算して返す
    // ==========
    public int GetNextBlowingPowerLevelUpCost(int level) =>
        Mathf.FloorToInt(initialBlowingUpCost + Mathf.Pow(level, 2f) * blowingUpCostRate);

    // ==========
    // プレイヤーの減速力を獲得する
    // ==========
    public float GetSlowDownPower(int level)
    {
        // The level argument is not used; the value comes from StageUIManager's current
        // SlowDownPowerNow.
        return StageUIManager.Instance.SlowDownPowerNow;
    }

    // ==========
    // プレイヤーの減速力の次のレベルアップに何円必要かを計算して返す
    // ==========
    public int GetNextSlowDownLevelUpCost(int level) =>
        Mathf.FloorToInt(initialSlowDownCost + Mathf.Pow(level, 3.8f) * slowDownCostUpRate);
        

    // ==========
    // 最大の車の数を獲得する
    // 現在のレベルに応じた最大の車の数を計算する
    // ==========
    public int GetMaxCarCount(int level) => Mathf.FloorToInt(initialCarCount + level * carCountUpRate);

    // ==========
    // 現在の車の出現間隔を獲得する
    // 現在のレベルに応じた車の出現間隔を計算する
    // ==========
    public float GetCarAppearDuration(int level) => initialCarAppearDuration - level * carAppearDurationDownRate;

    // ==========
    // 車の出現レベルの次のレベルアップに何円必要かを計算して返す
    // ==========
    public int GetNextCarLevelUpCost(int level) =>
        Mathf.FloorToInt(initialCarLevelUpCost + Mathf.Pow(level, 2f) * carLevelUpCostUpRate);

    // ==========
    // プレイヤーが轢かれた時にどのくらいのお金を獲得できるかを取得する
    // ==========
    public int GetMoney(float distance) =>
        Mathf.FloorToInt(minGetMoney + Mathf.Pow(distance * 100, 1.02f) * distanceGetMoneyRate);

    // ==========
    // 吹っ飛んでいる距離に応じた減速力を取得する
    // ==========
    public float GetDistanceSlowDownPower(float distance) => initialDistanceSlowDownPower;
}
