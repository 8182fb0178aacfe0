/*
 * Raises and lowers the spikes in an endless DOTween loop. onEnabled fires just before they rise,
 * and onDisabled fires just after they lower. With inverse set, the cycle starts raised with the
 * collider on; otherwise it starts lowered with the collider off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Spike : MonoBehaviour
{
    public Transform spikes;
    [SerializeField] private bool inverse = false;
    [SerializeField] float enabledY;
    [SerializeField] private UnityEvent onEnabled;
    [SerializeField] private UnityEvent onDisabled;
    [SerializeField] private float hideTime = 0.2f;
    [SerializeField] private float showTime = 0.1f;
    [SerializeField] private float enabledTime = 1;
    [SerializeField] private float disabledTime = 1.5f;
    [SerializeField] private float disabledY = -0.3f;

    private void Start() {
        var position = spikes.localPosition;
        // enabledY has no initializer, so it is 0 unless set in the Inspector.
        position.y = inverse ? enabledY : disabledY;
        GetComponent<Collider>().enabled = inverse;
        spikes.localPosition = position;
        
        if(inverse) {
            // One cycle lasts enabledTime + hideTime + disabledTime + showTime, which is 1 + 0.2 +
            // 1.5 + 0.1 = 2.8 s with the defaults. Inverse only changes where the cycle starts.
            DOTween.Sequence().AppendInterval(enabledTime)
                .Append(spikes.DOLocalMoveY(disabledY, hideTime).SetEase(Ease.InOutSine))
                .AppendCallback(onDisabled.Invoke)
                .AppendInterval(disabledTime)
                .AppendCallback(onEnabled.Invoke)
                .Append(spikes.DOLocalMoveY(enabledY, showTime).SetEase(Ease.OutBounce))
                .SetLoops(-1);
        }
        else {
            DOTween.Sequence().AppendInterval(disabledTime)
                .AppendCallback(onEnabled.Invoke)
                .Append(spikes.DOLocalMoveY(enabledY, showTime).SetEase(Ease.OutBounce))
                .AppendInterval(enabledTime)
                .Append(spikes.DOLocalMoveY(disabledY, hideTime).SetEase(Ease.InOutSine))
                .AppendCallback(onDisabled.Invoke)
                .SetLoops(-1);

        }
    }
}
