// The host's part: the layout pass of the engine's UI, for the scroll contents that the editor lays
// out with a layout group: children in a row about the centre, the first at the right, and the
// content first placed from its scroll's normalized position (0 the first child, 1 the last).
using UnityEngine;
using UnityEngine.UI;

public class Layout : MonoBehaviour
{
    public const float Spacing = 300;
    int laidOut;

    void LateUpdate()
    {
        var n = transform.childCount;
        if (n == laidOut) return;
        for (int i = 0; i < n; i++) transform.GetChild(i).localPosition = new Vector3(((n - 1) / 2f - i) * Spacing, 0, 0);
        if (laidOut == 0)
        {
            var position = transform.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition;
            ((RectTransform)transform).anchoredPosition = new Vector2((position - 0.5f) * (n - 1) * Spacing, 0);
        }
        laidOut = n;
    }
}
