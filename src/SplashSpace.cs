/*
 * Fades the splash Image's alpha with a DOTween sequence after an optional delay. The object is
 * activated first so the fade is visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SplashSpace : MonoBehaviour
{
    [SerializeField] Image splash;

    public void FadeOut(float delay = 0f, float fadeTime = 0.25f)
    {
        gameObject.SetActive(true);
        // Once the fade to transparent ends, the object is deactivated.
        DOTween.Sequence()
            .AppendInterval(delay)
            .Append(
                splash
                    .DOFade(0, fadeTime)
                    .SetEase(Ease.InOutQuad)
            ).AppendCallback(() => gameObject.SetActive(false));
    }

    /// <summary>
    /// FadeIn leaves the object active, so the image stays shown until a later FadeOut.
    /// </summary>
    public void FadeIn(float delay = 0f, float fadeTime = 0.25f)
    {
        gameObject.SetActive(true);
        DOTween.Sequence()
            .AppendInterval(delay)
            .Append(
                splash
                    .DOFade(1, fadeTime)
                    .SetEase(Ease.InOutQuad)
            );
    }
}
