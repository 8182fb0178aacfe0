/*
 * Turns a drag into at most one move per drag. Pointer positions are taken in viewport coordinates
 * relative to the drag start and rotated by offsetDegrees. Once the offset reaches minDistance,
 * the larger axis and its sign pick a Side, which is sent as Events.OnPlayerMoved through
 * Messenger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SwipeDetector : MonoBehaviour, IDragHandler, IBeginDragHandler {
    private Vector2 firstPressPos;
    private Vector2 currentSwipe;
    public float offsetDegrees;

    /// <summary>
    /// Measured in viewport units, where the screen spans 0 to 1 on each axis.
    /// </summary>
    public float minDistance = 0.05F;

    Camera camera;

    bool _handled;

    void Start() {
        camera = Camera.main;
    }

    /// <summary>
    /// Rotates counter-clockwise by the given angle; for example, (1, 0) rotated by 90 gives (0,
    /// 1).
    /// </summary>
    public Vector2 Rotate(Vector2 v, float degrees) {
        float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        _handled = false;
        firstPressPos = camera.ScreenToViewportPoint(eventData.position);
    }

    public void OnDrag(PointerEventData eventData) {
        currentSwipe = camera.ScreenToViewportPoint(eventData.position);
        currentSwipe -= firstPressPos;
        currentSwipe = Rotate(currentSwipe, offsetDegrees);

        // _handled is reset only in OnBeginDrag, so any further motion in the same drag sends
        // nothing.
        if (currentSwipe.magnitude < minDistance || _handled)
            return;

        _handled = true;
    
        // When |x| equals |y|, the swipe counts as vertical.
        if (Mathf.Abs(currentSwipe.x) > Mathf.Abs(currentSwipe.y)) {
            if (currentSwipe.x > 0) {
                Messenger.Invoke(Events.OnPlayerMoved, Side.Right);
            } else {
                Messenger.Invoke(Events.OnPlayerMoved, Side.Left);
            }
        } else {
            if (currentSwipe.y > 0) {
                Messenger.Invoke(Events.OnPlayerMoved, Side.Up);
            } else {
                Messenger.Invoke(Events.OnPlayerMoved, Side.Down);
            }
        }
    }
}
