/*
 * Moves an object by a local offset with looping DOTween sequences, either back and forth or one
 * way, with optional vertical bobbing. Start builds the movement only if FlyTo has not already
 * done so. FlyTo kills the previous movement and bobbing and rebuilds them, and OnSideChanged
 * fires at the start of each leg.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Monster : MonoBehaviour
{
    public Vector3 point;
    /// <summary>
    /// Units per second; each leg lasts the offset's length divided by this.
    /// </summary>
    [SerializeField] private float speed = 1;
    [SerializeField] private float rotationTime = 0.5f;
    [SerializeField] private FlyType flyType;
    [SerializeField] private Ease flyEase;
    [Header("Offset flying")]
    [SerializeField] private bool offsetFlying;
    [SerializeField] private Ease offsetEase;
    [SerializeField] private UnityEvent OnSideChanged;
    [SerializeField] private float offsetFlyingY = 5;
    [SerializeField] private float offsetFlyingTime = 0.1f;

    /// <summary>
    /// Kept so that a later FlyTo can kill the running loop before it starts another.
    /// </summary>
    Sequence movement;
    Sequence offsetMovement;

    enum FlyType
    {
        PinPong,
        OneSide
    }

    void Start()
    {
        if (movement == null)
            FlyTo(point);
    }

    private void OnPathCompleted()
    {
        
    }
    
    public void FlyTo(Vector3 point)
    {
        if (movement != null)
        {
            movement.Kill();
        }

        // The distance from p to p + point is just the length of point. For example, point (3,0,4)
        // with speed 2 gives 2.5 s per leg.
        var dis = Vector3.Distance(transform.localPosition, point+ transform.localPosition);
        var time = dis / speed;
        if (offsetFlying)
        {
            offsetMovement.Kill();
            // Bobs up by offsetFlyingY and back down, each half taking offsetFlyingTime, forever.
            offsetMovement = DOTween.Sequence().Append(transform.DOBlendableLocalMoveBy(new Vector3(0, offsetFlyingY), offsetFlyingTime).SetEase(offsetEase)).Append(transform.DOBlendableLocalMoveBy(new Vector3(0, -offsetFlyingY), offsetFlyingTime).SetEase(offsetEase)).SetLoops(-1);
        }

        switch (flyType)
        {
            case FlyType.PinPong:
                // Ping-pong moves by point while turning 180 degrees, then by -point while turning
                // another 180, so each loop ends at its start position facing the original way.
                movement  = DOTween.Sequence().AppendCallback(OnSideChanged.Invoke)
                                 .Append(transform.DOBlendableLocalMoveBy(point, time).SetEase(flyEase)).Join(transform.DOBlendableRotateBy(new Vector3(0, 180, 0), rotationTime).SetEase(offsetEase)).AppendCallback(OnSideChanged.Invoke).Append(transform.DOBlendableLocalMoveBy(-point, time).SetEase(flyEase))
                                 .Join(transform.DOBlendableRotateBy(new Vector3(0, 180, 0), rotationTime).SetEase(offsetEase)).SetLoops(-1);
                break;
            case FlyType.OneSide:
                // One-side moves by point, fires OnSideChanged, then takes a zero-length step,
                // looping with no return leg.
                movement = DOTween.Sequence().AppendCallback(OnSideChanged.Invoke).Append(transform.DOBlendableLocalMoveBy(point, time).SetEase(flyEase)).AppendCallback(OnSideChanged.Invoke)
                                  .Append(transform.DOBlendableLocalMoveBy(new Vector3(0, 0), 0)).SetLoops(-1);
                break;
        }
    }
}
