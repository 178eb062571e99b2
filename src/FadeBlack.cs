/*
 * Fades a UI Image to opaque, invokes and clears the static OnFadeBlack handlers, then fades back
 * to transparent and disables the image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeBlack : MonoBehaviour
{
    public delegate void OnFadeBlackEvent();
    public static event OnFadeBlackEvent OnFadeBlack;

    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    public void StartFadeBlack()
    {
        Utils.Log("FadeIN");
        image.enabled = true;
        // SetUpdate(true) makes the half-second tween ignore Time.timeScale, so it still runs
        // while the game is paused.
        image.DOFade(1, 0.5f).SetUpdate(true).OnComplete(() =>
        {
            DoAction();
        });
    }

    private void DoAction()
    {
        Utils.Log("DoAction");
        if (OnFadeBlack != null)
        {
            OnFadeBlack();
        }
        // Clearing the event means each subscriber fires once and must subscribe again before the
        // next fade.
        OnFadeBlack = null;
        FinishFadeBlack();
    }

    public void FinishFadeBlack()
    {
        Utils.Log("FadeOUT");
        image.DOFade(0, 0.5f).SetUpdate(true).OnComplete(() =>
        {
            DisableImage();
        });
    }

    private void DisableImage()
    {
        image.enabled = false;
    }
}
