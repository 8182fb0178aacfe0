/*
 * Pops in up to three diamonds one after another: Init first hides all three by zeroing their
 * scale, then starts one DOTween sequence per earned diamond, staggered half a second apart with
 * rising sound pitch.
 */
using UnityEngine;
using DG.Tweening;

public class AnimatedDiamondsGroup : MonoBehaviour
{
    [SerializeField] private Transform diamond0;
    [SerializeField] private Transform diamond1;
    [SerializeField] private Transform diamond2;
    [SerializeField] private AudioSource sound = null;

    private const float value = 1.1f;
    private const float time = 0.3f;

    public void Init(int diamonds)
    {
        diamond0.localScale = Vector3.zero;
        diamond1.localScale = Vector3.zero;
        diamond2.localScale = Vector3.zero;

        if (diamonds > 0)
            Animate(diamond0, 0.75f, 1f);

        if (diamonds > 1)
            Animate(diamond1, 1.25f, 1.125f);

        if (diamonds > 2)
            Animate(diamond2, 1.75f, 1.25f);
    }

    public void Animate(Transform tform, float delay, float pitch)
    {
        // Each sequence waits, plays the sound, overshoots to 1.1 scale in 0.225 s, then settles
        // to 1 in 0.075 s; SetUpdate(true) keeps it running while Time.timeScale is zero.
        DOTween.Sequence()
            .AppendInterval(delay)
            .AppendCallback(() => {
                sound.Play(pitch);
            })
            .Append(tform.DOScale(Vector3.one * value, time / 4f * 3f).SetEase(Ease.OutSine))
            .Append(tform.DOScale(Vector3.one, time / 4f).SetEase(Ease.InSine))
            .SetUpdate(true);
    }
}
