/*
 * Raises and lowers a wall on a timer. Start puts the wall at disabledY and, if enableOnStart is
 * set, waits firstDelay before an endless cycle. Each loop waits disabledTime, raises the wall
 * with onEnabled, holds for enabledTime, lowers it and fires onDisabled; DoUp does a single raise
 * only.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class UpDownWall : MonoBehaviour
{
    public Transform wall;
    [SerializeField] private float firstDelay;
    public bool enableOnStart = true;
    [SerializeField] private float hideTime = 0.2f;
    [SerializeField] private Ease hideEase = Ease.Linear;
    [SerializeField] private float showTime = 0.1f;
    [SerializeField] private Ease showEase = Ease.Linear;

    [SerializeField] private float enabledTime = 1f;
    [SerializeField] private float disabledTime = 1.5f;
    [SerializeField] private float enabledY;
    [SerializeField] private float disabledY = -0.3f;
    [SerializeField] private UnityEvent onEnabled;
    [SerializeField] private UnityEvent onDisabled;
    private Sequence cycle;

    void Start()
    {
        var local = wall.localPosition;
        local.y         = disabledY;
        wall.localPosition = local;
        if (enableOnStart)
            cycle = DOTween.Sequence().AppendInterval(firstDelay).AppendCallback(Do);
    }

    void Do()
    {
        // One loop lasts disabledTime + showTime + enabledTime + hideTime; with the defaults that
        // is 1.5 + 0.1 + 1 + 0.2 = 2.8 s.
        cycle = DOTween.Sequence().AppendInterval(disabledTime).AppendCallback(onEnabled.Invoke).Append(wall.DOLocalMoveY(enabledY, showTime).SetEase(showEase)).AppendInterval(enabledTime).Append(wall.DOLocalMoveY(disabledY, hideTime).SetEase(hideEase)).AppendCallback(onDisabled.Invoke).SetLoops(-1);
    }

    public void DoUp()
    {
        // This sequence is not kept in cycle, so OnDestroy does not kill it.
        DOTween.Sequence().AppendInterval(disabledTime).AppendCallback(onEnabled.Invoke).Append(wall.DOLocalMoveY(enabledY, showTime).SetEase(showEase));
    }

    void OnDestroy()
    {
        // The endless cycle is not tied to the wall, so it is killed with it.
        cycle.Kill();
    }
}
