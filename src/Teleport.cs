/*
 * When this teleport is active, it moves an entering player to the linked point's position and
 * tells the point to Blink. Blink makes the point skip its next entry, so the arriving player is
 * not sent straight back. The skip is used up only if the point itself is active.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class Teleport : MonoBehaviour
{
    [SerializeField] private bool isActive = false;
    [SerializeField] private Teleport point;
    [SerializeField] private UnityEvent onBlinked;
    
    private bool ignoreTrigger = false;
    
    public void Blink() {
        onBlinked.Invoke();
        ignoreTrigger = true;
    }

    private void OnTriggerEnter(Collider other) {
        if(!isActive) {
            return;
        }

        if(ignoreTrigger) {
            ignoreTrigger = false;
            return;
        }

        var player = other.GetComponent<PlayerController>();

        if(player == null) {
            return;
        }
        
        player.Translate(point.transform.position);
        point.Blink();
    }
}
