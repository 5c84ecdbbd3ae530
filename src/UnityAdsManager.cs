/*
 * Rewarded-ad flow. The boost button opens a panel, and choosing key 1 there plays a rewarded
 * video. A fully watched video sets StageUIManager's bonus timer to 300 seconds; skipped or failed
 * videos are only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdsManager : MonoBehaviour
{
    private void StartUnityAds()
    {
        Advertisement.Initialize("YOUR_GAME_ID", false);
    }

    //リワードの広告を再生
    public void ShowRewardedAd()
    {
        // If no rewarded video is ready, the call does nothing and gives no reward.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
        }
    }

    //動画の再生を管理
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                //広告を見たのでボーナスを付与
                StageUIManager.Instance.boostTime = 300;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    public GameObject BoostPanel;
    public void PushBoostBtn()
    {
        BoostPanel.SetActive(true);
    }
    public void PushBoostPanelBtn(int key)
    {
        if (key == 1)
        {
            ShowRewardedAd();
        }
        // The panel closes for every key, whether or not an ad was requested.
        BoostPanel.SetActive(false);

    }
}
