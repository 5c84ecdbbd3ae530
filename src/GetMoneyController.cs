/*
 * Sets the label to the amount with a dollar sign, e.g. 250 shows "$250", then passes the Animator
 * to DestroyWhenFinished for "Show".
 */
using CommonLibrary;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class GetMoneyController : MonoBehaviour
{
    [SerializeField]
    private Text moneyText;

    public void Setup(int getMoney)
    {
        this.moneyText.text = string.Format("${0}", getMoney);

        var animator = this.GetComponent<Animator>();
        animator.DestroyWhenFinished("Show");
    }
}
