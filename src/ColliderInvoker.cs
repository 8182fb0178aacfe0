/*
 * On any trigger entry, fires the inspector UnityEvent and then broadcasts messengerEvent through
 * Messenger, with this transform as the argument when sendTransform is set.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class ColliderInvoker : MonoBehaviour {

    public string messengerEvent;
    public bool sendTransform;
    public UnityEvent onEnter;

    private void OnTriggerEnter(Collider other)
    {
        onEnter.Invoke();
        if (sendTransform)
        {
            Messenger.Invoke(messengerEvent, transform);
        }
        else
        {
            Messenger.Invoke(messengerEvent);
        }
    }
}
