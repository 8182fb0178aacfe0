/*
 * A lottery wheel dialog. Show stores the win chance and the callback, and on a first open it
 * resets and spins the arrow. Each spin picks the outcome first, rotates the arrow and its shadow
 * into the matching half of the circle, then either hides and calls back or plays the lose
 * animation. Try-again shows a rewarded video and spins again after it finishes.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class LotoDialog : DialogSingleton<LotoDialog>
{
    [SerializeField] private RectTransform arrow;
    [SerializeField] private RectTransform arrowShadow;
    [SerializeField] private new Animation animation;
    [SerializeField] private float winPropability;

    [SerializeField] private Button again;
    [SerializeField] private AudioSource loto;
    
    private Action back;

    public void OnContinue()
    {
        Hide();
    }

    public void Show(float win, bool firstOpen, Action callback)
    {
        // The retry button is enabled only if a rewarded video is ready when the dialog opens.
        again.interactable = Advertisement.IsReady("rewardedVideo");
        winPropability = win;
        back = callback;
        Show();
        if (firstOpen)
        {
            ResetLoto();
            RotateLoto();
        }
    }

    public void ResetLoto()
    {
        animation.Play("LotoDialog Reset");
        arrow.localEulerAngles = Vector3.zero;
        arrowShadow.localEulerAngles = Vector3.zero;
    }

    public void RotateLoto()
    {
        // The outcome is chosen before any rotation. With win chance 0.5 the split is even; with 0
        // the spin can never win.
        bool win = UnityEngine.Random.value < winPropability;
        var circlesCount = 8;
        // Wins land between 180 and 360 degrees and losses between 0 and 180, so the half the
        // arrow stops in matches the result.
        var angle        = win ? UnityEngine.Random.value * 180 + 180 : UnityEngine.Random.value * 180;
        print("Win - " +win+ " Value - "+angle);
        // Eight full turns are added. For example, a loss at 90 becomes 2970 degrees, spun over
        // 7.2 to 8 seconds.
        angle   += circlesCount * 360;
        var time         = UnityEngine.Random.Range(0.9f, 1f) * circlesCount;
        // Adding minus the angle, less the current angle, always ends at -angle from zero wherever
        // the arrow starts. SetUpdate(true) keeps the spin running while timeScale is 0.
        DOTween.Sequence().AppendInterval(0.5f).Append(arrowShadow.DOLocalRotate(-new Vector3(0, 0, angle) - arrowShadow.localEulerAngles, time, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart)).SetUpdate(true);
        // The arrow tween also plays the spin sound, and when it ends it applies the outcome
        // chosen above.
        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(loto.Play).Append(arrow.DOLocalRotate(-new Vector3(0, 0, angle) - arrow.localEulerAngles, time, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuart)).AppendCallback(() =>
        {
            if (win)
            {
                OnWin();
            }
            else
            {
                OnLose();
            }
        }).SetUpdate(true);
    }

    public void OnWin()
    {
        Hide();
        // back is the callback stored by Show; it runs after the dialog hides.
        back();
    }

    public void OnLose()
    {
        animation.Play("LotoDialog Lose");
    }

    public void OnTryAgain()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions {resultCallback = AdCallbackHandler};
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            print("NOADS");
        }
    }

    void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                // Only a finished video grants another spin; skipped or failed results just log.
                StartCoroutine("Again");
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                break;
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                break;
        }
    }

    IEnumerator Again()
    {
        // After a short wait the wheel resets and spins again with a new random outcome.
        yield return new WaitForSeconds(0.25f);
        ResetLoto();
        RotateLoto();
    }
}
