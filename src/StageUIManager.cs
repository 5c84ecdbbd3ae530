/*
 * Stage HUD singleton. It shows money, the record distance and three upgrade rows, spawns
 * short-lived UI prefabs under one holder, and runs the ad bonus countdown. Initialize binds the
 * upgrade callbacks. The LevelUp and GetMoney methods receive the new total and roll the displayed
 * money toward it. Tutorial flags, slow-down power and money are written straight to PlayerPrefs
 * here.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using CommonLibrary;

public class StageUIManager : SingletonMonoBehaviour<StageUIManager>
{
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private Text moneyText;
    [SerializeField]
    private Text recordDistanceText;
    [SerializeField]
    private Image hpGaugeBGImage;
    [SerializeField]
    private Image hpGaugeFGImage;
    [SerializeField]
    private Text hpText;
    [SerializeField]
    private LevelUpButtonController blowLevelUpButtonController;
    [SerializeField]
    private LevelUpButtonController slowdownLevelUpButtonController;
    [SerializeField]
    private LevelUpButtonController carLevelUpButtonController;
    [SerializeField]
    private GetMoneyController getMoneyUIPrefab;
    [SerializeField]
    private GameOverUIController gameOverUIPrefab;
    [SerializeField]
    private BlownDistanceController blownDistanceControllerPrefab;
    [SerializeField]
    private RectTransform uiHolderTr;
    [SerializeField]
    private Text boostTimeText;
    [SerializeField]
    private GameObject boostBtn;
    /// <summary>
    /// Seconds of bonus left. UnityAdsManager sets it, and it is reduced both in Update and by the
    /// time spent paused.
    /// </summary>
    public float boostTime;

    public Camera UiCamera => uiCamera;

    private int currentHp;
    private BlownDistanceController blownDistanceController;

    public GameObject TutoPanel;
    public GameObject[] HitTutoBg;

    public Image SoundBtnImg;
    public Sprite[] SoundSpr;
    bool SoundOnFlag=true;

    /// <summary>
    /// Each slow-down level-up cuts both of these by one fifteenth of their current value.
    /// </summary>
    public float SlowDownPowerNow;
    public float DistanceSlowDownPowerRateNow=0.1f;

    public void Initialize(int totalMoney, float recordDistance, int blowingPowerLevel, int slowDownPowerLevel, int carLevel,
                           System.Action onBlowingPowerLevelUpClicked, System.Action onSlowDownPowerLevelUpClicked, System.Action onCarLevelUpClicked)
    {
        moneyText.text = string.Format("${0}", totalMoney);
        recordDistanceText.text = string.Format("{0:f2}m", recordDistance);
        blowLevelUpButtonController.SetUp(blowingPowerLevel, SettingsScriptableObject.Instance.GetNextBlowingPowerLevelUpCost(blowingPowerLevel), () =>
        {
            onBlowingPowerLevelUpClicked();
        });
        slowdownLevelUpButtonController.SetUp(slowDownPowerLevel, SettingsScriptableObject.Instance.GetNextSlowDownLevelUpCost(slowDownPowerLevel), () =>
        {
            onSlowDownPowerLevelUpClicked();
        });
        carLevelUpButtonController.SetUp(carLevel, SettingsScriptableObject.Instance.GetNextCarLevelUpCost(carLevel), () =>
        {
            onCarLevelUpClicked();
        });

        // The tutorial panel appears while the TUTO key is missing or 0; nothing in this class
        // sets that key.
        if (PlayerPrefs.GetInt("TUTO", 0) == 0)
        {
            TutoPanel.SetActive(true);
        }

        // Restores the persisted slow-down power, with 2.8 on a first run.
        SlowDownPowerNow = PlayerPrefs.GetFloat("SLOW_DOWN_POWER_NOW", 2.8f);

    }

    /// <summary>
    /// Set when the app pauses; the default value means no pause has happened yet.
    /// </summary>
    private System.DateTime outTime;

    void Update()
    {
        if (boostTime > 0)
        {
            boostTime -= Time.deltaTime;
            int time = 0;
            // Rounds the seconds with "F0" and parses the result; for example 125.6 becomes "126",
            // which is 2 minutes and 6 seconds.
            if (int.TryParse(boostTime.ToString("F0"), out time))
            {
                // Seconds under 10 get a leading zero, so 126 shows as "BONUS:2:06".
                if (time % 60 >= 10)
                {
                    boostTimeText.text = "BONUS:" + (time / 60) + ":" + (time % 60);
                }
                else
                {
                    boostTimeText.text = "BONUS:" + (time / 60) + ":0" + (time % 60);
                }
            }


            // The boost button stays hidden while a bonus is running and reappears once boostTime
            // reaches zero or below.
            boostBtn.SetActive(false);
        }
        else
        {
            boostTimeText.text = string.Empty;
            boostBtn.SetActive(true);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            outTime = System.DateTime.Now;
        }
        else if (outTime != default(System.DateTime))
        {
            // Time spent paused is taken off the bonus, so it keeps counting down while the app is
            // in the background; an unpause before any pause takes nothing off.
            boostTime -= (float)(System.DateTime.Now - outTime).TotalSeconds;
        }
    }

    bool skipFlag = false;
    /// <summary>
    /// Toggles between triple speed and normal speed by changing the global time scale.
    /// </summary>
    public void PushSkipBtn()
    {
        if (!skipFlag)
        {
            Time.timeScale = 3f;
            skipFlag = true;
        }
        else
        {
            Time.timeScale = 1f;
            skipFlag = false;
        }
    }
    public void PushTutoBtn()
    {
        TutoPanel.SetActive(false);

        if(Application.systemLanguage==SystemLanguage.Japanese)
        {
            // HitTutoBg[1] is the Japanese tutorial and HitTutoBg[0] is used for every other
            // language.
            HitTutoBg[1].SetActive(true);
        }
        else
        {
            HitTutoBg[0].SetActive(true);
        }
    }


    public void GetMoney(int getMoney, int totalMoney)
    {
        // totalMoney already includes the gain; with 500 total and 120 gained, the counter rolls
        // up from 380.
        var beforeMoney = totalMoney - getMoney;
        RollTotalMoney(beforeMoney, totalMoney);

        var getMoneyController = Instantiate(getMoneyUIPrefab, uiHolderTr, false);
        getMoneyController.Setup(getMoney);
    }

    public void LevelUpBlowingPower(int level, int totalMoney, int usedMoney)
    {
        // totalMoney is the amount left after spending; with 200 left after spending 300, the
        // counter rolls down from 500.
        var beforeMoney = totalMoney + usedMoney;
        RollTotalMoney(beforeMoney, totalMoney);

        blowLevelUpButtonController.UpdateInfo(level, SettingsScriptableObject.Instance.GetNextBlowingPowerLevelUpCost(level));
    }
    public void LevelUpSlowDownPower(int level, int totalMoney, int usedMoney)
    {
        var beforeMoney = totalMoney + usedMoney;
        RollTotalMoney(beforeMoney, totalMoney);
        slowdownLevelUpButtonController.UpdateInfo(level, SettingsScriptableObject.Instance.GetNextSlowDownLevelUpCost(level));

        // From the default, 2.8 becomes about 2.613 and 0.1 becomes about 0.0933; only
        // SlowDownPowerNow is saved, so the distance rate restarts at 0.1 on each load.
        SlowDownPowerNow = SlowDownPowerNow - (SlowDownPowerNow / 15);
        DistanceSlowDownPowerRateNow = DistanceSlowDownPowerRateNow - (DistanceSlowDownPowerRateNow / 15);

        // On the first slow-down level-up, the flag is stored and the scene object named
        // "LVUPTuto" is found by name and hidden.
        if(PlayerPrefs.GetInt("LVUPTUTO",0)==0)
        {
            PlayerPrefs.SetInt("LVUPTUTO", 1);
            GameObject.Find("LVUPTuto").gameObject.SetActive(false);
        }

        PlayerPrefs.SetFloat("SLOW_DOWN_POWER_NOW",SlowDownPowerNow);
    }
    public void LevelUpCar(int level, int totalMoney, int usedMoney)
    {
        var beforeMoney = totalMoney + usedMoney;
        RollTotalMoney(beforeMoney, totalMoney);

        carLevelUpButtonController.UpdateInfo(level, SettingsScriptableObject.Instance.GetNextCarLevelUpCost(level));
    }

    public void ShowGameOver(System.Action onContinueButtonClicked)
    {
        var gameOverUI = Instantiate(gameOverUIPrefab, uiHolderTr, false);
        gameOverUI.Setup(() =>
        {
            onContinueButtonClicked();
        });
    }

    public void CreateBlownDistance(float distance)
    {
        // Only one distance readout exists at a time; an older one is destroyed before its
        // replacement is created.
        if (blownDistanceController != null)
        {
            Destroy(blownDistanceController.gameObject);
        }
        blownDistanceController = Instantiate(blownDistanceControllerPrefab, uiHolderTr, false);
        blownDistanceController.UpdateInfo(distance);
        var rectTr = blownDistanceController.GetComponent<RectTransform>();
        rectTr.anchoredPosition = new Vector2(0, 0);
    }

    public void UpdateBlownDistance(float distance)
    {
        if (blownDistanceController != null)
        {
            blownDistanceController.UpdateInfo(distance);
        }
    }

    public void HideBlownDistance(bool isNewRecord)
    {
        if (blownDistanceController != null)
        {
            blownDistanceController.Hide(isNewRecord);
        }
    }

    //距離を更新
    public void UpdateRecordDistance(float distance)
    {
        // A review request is made once, the first time the record passes 4; the REVIEWED flag
        // stops it from repeating.
        if (distance > 4 && PlayerPrefs.GetInt("REVIEWED", 0) == 0)
        {
            GameObject.Find("ReviewManager").GetComponent<ReviewManager>().RequestReview();
            PlayerPrefs.SetInt("REVIEWED", 1);
        }

        recordDistanceText.text = string.Format("{0:f2}m", distance);
    }

    private void RollTotalMoney(int beforeMoney, int afterMoney)
    {
        // On completion the text is set to the exact final amount, so the display ends on
        // afterMoney whatever the counter emitted last.
        this.NumberCountAsObservable(beforeMoney, afterMoney, 0.5f)
            .Subscribe(m =>
            {
                moneyText.text = string.Format("${0}", m);
            }, () =>
            {
                moneyText.text = string.Format("${0}", afterMoney);
            });
        // The saved value is GameManager's current total, not the afterMoney argument.
        PlayerPrefs.SetInt("TOTALMONEY", GameManager.Instance.PlayerInfo.TotalMoney);
    }


    public void PushSoundBtn()
    {
        // Muting sets the global listener volume, which silences all audio; sprite 0 marks muted
        // and sprite 1 marks sound on.
        if (SoundOnFlag == true)
        {
            SoundOnFlag = false;
            AudioListener.volume = 0;
            SoundBtnImg.sprite = SoundSpr[0];
        }
        else
        {
            SoundOnFlag = true;
            AudioListener.volume = 1;
            SoundBtnImg.sprite = SoundSpr[1];
        }
    }
}
