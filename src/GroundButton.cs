/*
 * A pressure plate. A trigger entry moves the panel by offsetY, plays a sound and raises
 * onPressed; an exit moves it back and raises onUnpressed. With onePress set, the first press
 * latches and exits are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class GroundButton : MonoBehaviour
{
    [SerializeField]
    private bool onePress;
    [SerializeField]
    private Transform panel;
    [SerializeField]
    private float offsetY;
    [SerializeField]
    private UnityEvent onPressed;
    [SerializeField]
    private UnityEvent onUnpressed;
    [SerializeField]
    private AudioSource press;
    [SerializeField]
    private AudioSource unpress;

    private bool pressed;

    private void OnTriggerEnter(Collider other)
    {
        // Only onePress ever sets pressed, so without it every entry presses again.
        if (pressed) return;
        if (onePress) pressed = true;
        // Blendable moves add together, so press and release tweens that overlap sum their offsets
        // instead of replacing one another.
        panel.DOBlendableLocalMoveBy(new Vector3(0f, offsetY, 0f), 0.1f).SetEase(Ease.Linear);
        press.Play();
        onPressed.Invoke();
    }

    private void OnTriggerExit(Collider other)
    {
        if (onePress) return;
        panel.DOBlendableLocalMoveBy(new Vector3(0f, -offsetY, 0f), 0.1f).SetEase(Ease.Linear);
        unpress.Play();
        onUnpressed.Invoke();
    }
}
