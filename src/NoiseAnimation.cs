/*
 * Makes the object pulse forever, adding scale over time seconds then removing it; blendable
 * tweens let other scale tweens run alongside.
 */
using UnityEngine;
using DG.Tweening;

public class NoiseAnimation : MonoBehaviour
{
    [SerializeField] private float time;
    [SerializeField] private Vector3 scale;

    void Start()
    {
        DOTween.Sequence()
            .Append(transform.DOBlendableScaleBy(scale, time).SetEase(Ease.InOutSine))
            .Append(transform.DOBlendableScaleBy(-scale, time).SetEase(Ease.InOutSine))
            .SetLoops(-1);
    }
}
