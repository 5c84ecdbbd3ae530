/*
 * Retry button handler wipes all PlayerPrefs, then reloads Stage01.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TortetiaTest : MonoBehaviour
{

    public void PushRetryBtn(){
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Stage01");
    }
}
