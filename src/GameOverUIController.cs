/*
 * Game-over panel that runs the caller's continue callback when its continue button is clicked,
 * listening through OnClickAsObservableWithTime with 1f.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CommonLibrary;

public class GameOverUIController : MonoBehaviour
{
    [SerializeField]
    private Button continueButton;
    public void Setup(System.Action onContinueButtonClicked)
    {
        continueButton.OnClickAsObservableWithTime(1f)
            .Subscribe(_ =>
            {
                onContinueButtonClicked();
            });
    }
}
