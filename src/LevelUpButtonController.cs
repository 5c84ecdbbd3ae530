/*
 * Drives one upgrade row. SetUp fills the level and cost texts and binds the click to a callback,
 * and UpdateInfo rewrites both texts after a level-up. The title prefix depends on the system
 * language, so level 3 reads "Blowing Power:Lv.3" in English.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CommonLibrary;

public class LevelUpButtonController : MonoBehaviour
{
    [SerializeField]
    private Button levelUpButton;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text levelUpCostText;
    public void SetUp(int level, int levelUpCost, System.Action onClicked)
    {
        levelText.text = string.Format(SetTitleStr() + ":Lv.{0}", level);
        levelUpCostText.text = string.Format("${0}", levelUpCost);
        // Every call adds another click subscription, so SetUp is for one-time binding and
        // UpdateInfo is for later refreshes.
        levelUpButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                onClicked();
            });
    }

    public void UpdateInfo(int level, int nextLevelUpCost)
    {
        levelText.text = string.Format(SetTitleStr() + ":Lv.{0}", level);
        levelUpCostText.text = string.Format("${0}", nextLevelUpCost);
    }

    //表示する言語によるタイトルデータの切り替え
    private string SetTitleStr()
    {
        string s = "Blowing Power";
        SystemLanguage language = Application.systemLanguage;

        // Only Japanese replaces the title; every other language keeps the English default.
        switch (language)
        {
            case SystemLanguage.Japanese:
                s = "吹っ飛び力";
                break;
        }
        return s;

    }
}
