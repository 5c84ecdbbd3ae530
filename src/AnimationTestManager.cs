/*
 * Manual test harness for the player's animations: each of four UI buttons fires one trigger on
 * the shared Animator. Start subscribes every click stream once, and each trigger name has to
 * match a trigger parameter in the Animator controller for its transition to run.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class AnimationTestManager : MonoBehaviour
{
    [SerializeField]
    private Button runButton;
    [SerializeField]
    private Button getupButton1;
    [SerializeField]
    private Button getupButton2;
    [SerializeField]
    private Button hitButton;
    [SerializeField]
    private Animator playerAnimator;

    // Start is called before the first frame update
    void Start()
    {
        // Each subscription lives as long as the button, so no disposal is needed when this
        // component goes away with it.
        runButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                playerAnimator.SetTrigger("Run");
            });
        getupButton1.OnClickAsObservable()
            .Subscribe(_ =>
            {
                playerAnimator.SetTrigger("GetUp1");
            });
        getupButton2.OnClickAsObservable()
            .Subscribe(_ =>
            {
                playerAnimator.SetTrigger("GetUp2");
            });
        hitButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                playerAnimator.SetTrigger("Hit");
            });
    }
}
