/*
 * Spins the object about local Z by -359 degrees every 5 seconds, forever, on unscaled time.
 */
using DG.Tweening;
using UnityEngine;

public class Rotator : MonoBehaviour
{
    private void Start() {
        transform.DOBlendableLocalRotateBy(new Vector3(0, 0, -359), 5, RotateMode.LocalAxisAdd)
            .SetUpdate(true)
            .SetLoops(-1);
    }
}
