/*
 * Drives the player character: Start spawns a model picked from the settings, wires FixedUpdate
 * streams for animation speed and knockback motion, and hands three upgrade callbacks to the stage
 * UI. Move walks the character only while isMovable is set. Hit turns the player toward the car
 * that struck it and launches a knockback through Blow. It also subscribes a one-shot chain that
 * waits for the flight to settle, plays a get-up animation, pays money for blownDistance, updates
 * the record and restores control. impactVec, blownDistance, isBlowing and isMovable are the
 * shared state tying these streams together, and OnControllerColliderHit bounces impactVec off
 * walls.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using CommonLibrary;
using System;

public class PlayerController : MonoBehaviour
{
    /// <summary>移動可能かどうか</summary>
    private bool isMovable = true;

    /// <summary>吹っ飛んでいるかどうか</summary>
    private bool isBlowing;

    /// <summary>現在の吹っ飛び力</summary>
    private Vector3 impactVec = Vector3.zero;

    /// <summary>吹っ飛んで行った距離</summary>
    private float blownDistance;

    /// <summary>現在のスピード</summary>
    private float currentSpeed;

    /// <summary>自身のTransform</summary>
    private Transform tr;

    /// <summary>生成したキャラのTransform</summary>
    private Transform playerTr;

    /// <summary>アニメーター</summary>
    private Animator animator;

    /// <summary>キャラクターコントローラー</summary>
    private CharacterController characterController;

    /// <summary>自プレイヤーの減速力</summary>
    private float slowDownPower;

    /// <summary>吹っ飛んでいる状態から走れる状態に戻すDisposable</summary>
    private IDisposable blownWakeUpDisposable;

    /// <summary>
    /// AdDelayHitCount rises only on the first impact of a flight (in Blow), while AdDelayTime
    /// gathers seconds in Update. Both are reset together when the payout calls IM.ShowInste after
    /// at least 3 counted hits and 120 seconds.
    /// </summary>
    private int AdDelayHitCount = 0;
    private float AdDelayTime = 0;
    private InsteManager IM;

    private void Start()
    {
        // Found by name once, so Start throws if no active object named InsteManager exists or it
        // lacks that component.
        IM = GameObject.Find("InsteManager").GetComponent<InsteManager>();

        // Cached transform used by Move, Hit and the level-up particles.
        tr = transform;

        // プレハブ化時に生成したプレイヤーに設定に応じた
        // プレイヤーを生成し、親子関係に設定
        playerTr = Instantiate(
            SettingsScriptableObject.Instance.PlayerPrefab,
            transform,
            false);

        // アニメーター取得
        animator = playerTr.GetComponent<Animator>();

        // The CharacterController must sit on this same object, because both Move and the
        // knockback stream drive it.
        characterController = GetComponent<CharacterController>();

        //アニメーションのMoveスピード設定
        this.FixedUpdateAsObservable()
            .Subscribe(_ =>
            {
                // Runs every fixed step in every state, so Speed holds whatever Move wrote last;
                // Move only writes currentSpeed while isMovable.
                animator.SetFloat("Speed", currentSpeed);
            });

        // 吹っ飛んでいる中の処理
        this.FixedUpdateAsObservable()
            .Where(x => impactVec.sqrMagnitude > SettingsScriptableObject.Instance.PlayerJudgeStopSpeed)
            .Subscribe(_ =>
            {
                // 吸っ飛び力を現在位置に反映
                Vector3 blowingMoveVec = impactVec * Time.deltaTime;
                // The stream only runs while impactVec.sqrMagnitude is above PlayerJudgeStopSpeed.
                // The constant downward term keeps the controller pressed to the ground during
                // flight. Worked step: impactVec (10,0,0) and deltaTime 0.02 move 0.2 units, and
                // blownDistance gains 0.2² × 4 = 0.16, the squared step length rather than the
                // length. With a Lerp factor of 0.02 × 5 = 0.1, the force then drops to (9,0,0).
                characterController.Move(blowingMoveVec + Vector3.up * -9.8f);

                // 現在の減速力取得(distanceが増えるほど減速力が増す)
                float distanceSlowDownPower = SettingsScriptableObject.Instance.GetDistanceSlowDownPower(blownDistance);

                // 吸っ飛び力の更新(物理演算っぽく見せかける用)
                impactVec = Vector3.Lerp(impactVec, Vector3.zero, Time.deltaTime * (slowDownPower + distanceSlowDownPower));

                // 吹っ飛び距離を計算
                // 少数計算の誤差が出るので距離は大きく表示してごまかしてます
                blownDistance += blowingMoveVec.sqrMagnitude * 4;

                // 吹っ飛んで行った距離を更新
                SingletonMonoBehaviour<StageUIManager>.Instance.UpdateBlownDistance(blownDistance);
            });

        // UI表示
        SingletonMonoBehaviour<StageUIManager>.Instance.Initialize(
            GameManager.Instance.PlayerInfo.TotalMoney,
            GameManager.Instance.PlayerInfo.RecordDistance,
            GameManager.Instance.PlayerInfo.BlowingPowerLv,
            GameManager.Instance.PlayerInfo.SlowDownPowerLv,
            GameManager.Instance.PlayerInfo.CarLv,
            () =>
            {
                // Each callback reads the current level and money at click time. It buys only when
                // the cost is affordable and isMovable is true, so no upgrade happens while the
                // player is knocked down.
                int lvupCost = SettingsScriptableObject.Instance.GetNextBlowingPowerLevelUpCost(
                    GameManager.Instance.PlayerInfo.BlowingPowerLv);

                if (lvupCost <= GameManager.Instance.PlayerInfo.TotalMoney && isMovable)
                {
                    LevelUpBlowingPower(lvupCost);
                }
            },
            () =>
            {
                // Same gate as the blowing-power callback, using the slow-down level and its cost
                // curve.
                int lvupCost = SettingsScriptableObject.Instance.GetNextSlowDownLevelUpCost(
                    GameManager.Instance.PlayerInfo.SlowDownPowerLv);

                if (lvupCost <= GameManager.Instance.PlayerInfo.TotalMoney && isMovable)
                {
                    LevelUpSlowDownPower(lvupCost);
                }
            },
            () =>
            {
                // Same gate again, using the car level and its cost curve.
                int lvupCost = SettingsScriptableObject.Instance.GetNextCarLevelUpCost(
                    GameManager.Instance.PlayerInfo.CarLv);

                if (lvupCost <= GameManager.Instance.PlayerInfo.TotalMoney && isMovable)
                {
                    LevelUpCar(lvupCost);
                }
            });
    }

    private void Update()
    {
        // Keeps growing every frame until the payout in Hit resets it to zero.
        AdDelayTime += Time.deltaTime;
    }

    /// <summary>
    /// currentSpeed is sqrMagnitude × deltaTime × Fps. At the configured frame rate the last two
    /// terms cancel to about 1, so a direction of length 0.5 gives 0.25.
    /// </summary>
    public void Move(Vector3 direction)
    {
        // 移動可能な時のみ行動できる
        if (isMovable)
        {
            // 歩いている時のみアニメーションの速度を設定する
            currentSpeed = direction.sqrMagnitude * Time.deltaTime * SettingsScriptableObject.Instance.Fps;
            // A zero direction keeps the previous facing instead of building a rotation from a
            // zero vector.
            if (direction != Vector3.zero)
            {
                tr.rotation = Quaternion.LookRotation(direction);
            }
            direction.y = -9.8f;
            characterController.SimpleMove(direction);
        }
    }

    /// <summary>プレイヤーが轢かれた時に呼ぶ関数</summary>
    public bool Hit(Vector3 hitPosition, float carPower)
    {
        // Rejects the hit while the player is still blowing with force at or below
        // UnHittableSpeedWhenHit. For example, with a threshold of 0.2 and sqrMagnitude 0.15, it
        // returns false. A hit when not blowing, or during fast flight, is accepted and
        // re-launches the player.
        if (isBlowing && impactVec.sqrMagnitude <= SettingsScriptableObject.Instance.UnHittableSpeedWhenHit)
        {
            return false;
        }

        // プレイヤーとぶつかった車を向く
        Vector3 lookAtPos = hitPosition;
        // Flattening y turns LookAt into a yaw-only turn and makes the later blow direction
        // horizontal, pointing away from the car.
        lookAtPos.y = tr.position.y;
        tr.LookAt(lookAtPos);
        animator.SetTrigger("Hit");
        // Blocks Move and the UI upgrade callbacks until the get-up chain sets this back to true.
        isMovable = false;

        // 起き上がり待ちの購読を解除
        blownWakeUpDisposable?.Dispose();
        // Dropping the previous wait means a chained hit restarts the settle detection, so the
        // outer trigger fires once per settled flight.
        blownWakeUpDisposable = null;

        // プレイヤーが吹っ飛び終わって停止した時に行動できるようにする
        blownWakeUpDisposable = this.FixedUpdateAsObservable()
            .Where(x => isBlowing && impactVec.sqrMagnitude <= SettingsScriptableObject.Instance.PlayerJudgeStopSpeed )
            .Take(1)
            .Subscribe(_ =>
            {
                // Fires once, when isBlowing is set and the force has decayed to
                // PlayerJudgeStopSpeed or below. The delayed call then waits PlayerWakeUpDuration
                // seconds, and its final true argument makes it ignore Time.timeScale.
                DOVirtual.DelayedCall(SettingsScriptableObject.Instance.PlayerWakeUpDuration, () =>
                {
                    // After forcing the GetUp1 state, the inner subscription waits until layer 0
                    // reports Idle before giving control back.
                    animator.Play("GetUp1");

                    //アニメーションが終わったらisMovable = trueにする。
                    animator.FixedUpdateAsObservable()
                        .Where(x => animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                        .Take(1)
                        .Subscribe(__ =>
                        {
                           // These two flags are reset only here, so from Hit until the get-up
                           // animation reaches Idle the player cannot move and still counts as
                           // blowing.
                           isMovable = true;
                            isBlowing = false;

                            // Shows the language-matched level-up tutorial once TUTO is 1 and
                            // LVUPTUTO is still 0. LVUPTUTO is not written in this class, and
                            // GameObject.Find only finds an active LVUPTuto.
                            if(PlayerPrefs.GetInt("LVUPTUTO", 0) == 0 && PlayerPrefs.GetInt("TUTO", 0) == 1) {
                            if(Application.systemLanguage == SystemLanguage.Japanese)
                            {
                            GameObject.Find("LVUPTuto").transform.Find("ContentJp").gameObject.SetActive(true);
                            }else{
                            GameObject.Find("LVUPTuto").transform.Find("ContentEn").gameObject.SetActive(true);
                                }
                            }

                        });

                    // プレイヤーが手に入れることの出来るお金を取得
                    int getMoney = SettingsScriptableObject.Instance.GetMoney(blownDistance);

                    // 獲得額2倍
                    if(SingletonMonoBehaviour<StageUIManager>.Instance.boostTime > 0)
                    {
                        // The doubling happens before the total is updated, so a payout of 140
                        // adds 280 while boostTime is above zero.
                        getMoney *= 2;
                    }

                    // Both conditions must hold: at least 3 counted hits and 120 accumulated
                    // seconds since the last reset.
                    if(AdDelayHitCount >= 3 && AdDelayTime >= 120){ //前回から2分経っていて
                        AdDelayTime = 0;
                        AdDelayHitCount = 0;
                        IM.ShowInste();
                        Debug.Log("インステ表示！");
                    }

                    // プレイヤーが手に入れたお金を加算
                    GameManager.Instance.PlayerInfo.TotalMoney += getMoney;

                    // 手に入れたお金を反映する演出のObservable
                    SingletonMonoBehaviour<StageUIManager>.Instance.GetMoney(
                        getMoney,
                        GameManager.Instance.PlayerInfo.TotalMoney);

                    // 現時点で最高の吹っ飛び距離を記録できれば記録を更新する
                    bool isRecord = GameManager.Instance.PlayerInfo.RecordDistance < blownDistance;

                    // Compared before blownDistance is cleared; a new record is stored in
                    // PlayerInfo, the UI and PlayerPrefs key RECORD.
                    if (isRecord)
                    {
                        GameManager.Instance.PlayerInfo.RecordDistance = blownDistance;
                        SingletonMonoBehaviour<StageUIManager>.Instance.UpdateRecordDistance(blownDistance);
                        PlayerPrefs.SetFloat("RECORD", blownDistance);
                    }

                    SingletonMonoBehaviour<StageUIManager>.Instance.HideBlownDistance(isRecord);
                    // Cleared only after the payout. Hits chained before this point keep adding to
                    // the same distance, and the combined flight is paid once.
                    blownDistance = 0;
                }, true);
            });

        // プレイヤーを吹っ飛ばす
        Vector3 blowingVec = (tr.position - lookAtPos).normalized;

        // プレイヤーの吹っ飛び力を考慮する
        float power = SettingsScriptableObject.Instance.GetBlowingPower(
            GameManager.Instance.PlayerInfo.BlowingPowerLv);

        // プレイヤーの吹っ飛び力を考慮する power暫定5倍されてる
        Blow(blowingVec * power * 5);

        // 吹っ飛んでいるときのパーティクルをだす
        Transform hitParticlePrefab = Instantiate(SettingsScriptableObject.Instance.HitParticlePrefab);
        // The particle is left unparented, so it stays at the impact point half a unit above the
        // player.
        hitParticlePrefab.position = tr.position + Vector3.up * 0.5f;

        // UI上の吹っ飛んで行った距離を表示
        SingletonMonoBehaviour<StageUIManager>.Instance.CreateBlownDistance(blownDistance);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySe(SettingsScriptableObject.Instance.HitSound);

        // True tells the caller the hit was accepted and a knockback started.
        return true;
    }

    /// <summary>吹っ飛ぶ力をレベルアップさせる</summary>
    public void LevelUpBlowingPower(int cost)
    {
        // No affordability check here; the Start callbacks compare cost with TotalMoney before
        // calling.
        GameManager.Instance.PlayerInfo.BlowingPowerLv++;
        GameManager.Instance.PlayerInfo.TotalMoney -= cost;

        // レベルアップ時のパーティクルを作る
        Transform lvupParticlePrefab = Instantiate(
            SettingsScriptableObject.Instance.LvupParticlePrefab,
            tr, false);
        // The particle is parented to the player, so it follows the character half a unit above
        // its origin.
        lvupParticlePrefab.localPosition = Vector3.up * 0.5f;

        // レベルアップ&残金の演出
        SingletonMonoBehaviour<StageUIManager>.Instance.LevelUpBlowingPower(
            GameManager.Instance.PlayerInfo.BlowingPowerLv,
            GameManager.Instance.PlayerInfo.TotalMoney, cost);
    }

    /// <summary>減速力をレベルアップさせる</summary>
    public void LevelUpSlowDownPower(int cost)
    {
        GameManager.Instance.PlayerInfo.SlowDownPowerLv++;
        GameManager.Instance.PlayerInfo.TotalMoney -= cost;

        // レベルアップ時のパーティクルを作る
        Transform lvupParticlePrefab = Instantiate(
            SettingsScriptableObject.Instance.LvupParticlePrefab,
            tr, false);
        lvupParticlePrefab.localPosition = Vector3.up * 0.5f;

        // レベルアップ&残金の演出
        SingletonMonoBehaviour<StageUIManager>.Instance.LevelUpSlowDownPower(
            GameManager.Instance.PlayerInfo.SlowDownPowerLv,
            GameManager.Instance.PlayerInfo.TotalMoney, cost);
    }

    /// <summary>
    /// Same sequence as the other two upgrades, applied to CarLv.
    /// </summary>
    public void LevelUpCar(int cost)
    {
        GameManager.Instance.PlayerInfo.CarLv++;
        GameManager.Instance.PlayerInfo.TotalMoney -= cost;

        // レベルアップ時のパーティクルを作る
        Transform lvupParticlePrefab = Instantiate(
            SettingsScriptableObject.Instance.LvupParticlePrefab,
            tr, false);
        lvupParticlePrefab.localPosition = Vector3.up * 0.5f;

        // レベルアップ&残金の演出
        SingletonMonoBehaviour<StageUIManager>.Instance.LevelUpCar(
            GameManager.Instance.PlayerInfo.CarLv,
            GameManager.Instance.PlayerInfo.TotalMoney, cost);
    }

    /// <summary>吹っ飛び力を受けた時に呼ぶ関数</summary>
    void Blow(Vector3 impactVec)
    {
        // 最初に吹っ飛ぶ時だけ吹っ飛び力を初期化して、それ以外はそのまま引き継ぐ
        if (!isBlowing)
        {

            // Counted only when a flight begins; hits chained while isBlowing is set do not add to
            // it.
            AdDelayHitCount++;
            
            // The first knockback completes the hit tutorial. TUTO becomes 1 only if the
            // language-matched background object is found active, and that object is then hidden.
            if(PlayerPrefs.GetInt("TUTO", 0) == 0){
                if(Application.systemLanguage == SystemLanguage.Japanese){
                    if(GameObject.Find("HitTutoBgJp") != null){
                        PlayerPrefs.SetInt("TUTO", 1);
                        GameObject.Find("HitTutoBgJp").gameObject.SetActive(false);
                    }
                }else{
                    if(GameObject.Find("HitTutoBgEn") != null){
                        PlayerPrefs.SetInt("TUTO", 1);
                        GameObject.Find("HitTutoBgEn").gameObject.SetActive(false);
                    }
                }
            }
        }
        // slowDownPower is re-read on every blow, and impactVec is replaced rather than added to,
        // so a chained hit overrides the remaining force.
        isBlowing = true;
        slowDownPower = SettingsScriptableObject.Instance.GetSlowDownPower(
            GameManager.Instance.PlayerInfo.SlowDownPowerLv);
        this.impactVec = impactVec;
    }

    /// <summary>何かに当たったときに呼ばれる関数</summary>
    private void OnControllerColliderHit(ControllerColliderHit c)
    {
        // 壁に当たった時
        if (c.collider.tag.Equals("Wall") && isBlowing)
        {
            // 進行方向の法線ベクトルを取得
            Vector3 normal = c.transform.forward;

            // 入射ベクトルと法線ベクトルの内積を求める
            float ip = Mathf.Abs(Vector3.Dot(impactVec, normal));

            // 反射ベクトルを求める
            Vector3 refVec = impactVec + 2 * normal * ip;

            // 反射ベクトルを自信の移動ベクトルで更新
            impactVec = refVec;

            // 壁に当たった演出
            animator.SetTrigger("Hit");
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySe(SettingsScriptableObject.Instance.WallHitSound);
        }
    }
}
