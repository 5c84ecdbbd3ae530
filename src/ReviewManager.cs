using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class ReviewManager : MonoBehaviour
{
    [SerializeField, Header("-----各OSのID-----")]
    private int _iosID;
    [SerializeField]
    private string _androidID;

    public void RequestReview ()
    {
        #if UNITY_IOS
		Device.RequestStoreReview ();
        #elif UNITY_ANDROID
		// Android用審査画面遷移処理
        string url = "market://details?id=" + _androidID;
		Application.OpenURL (url);
        #endif
    }
}
