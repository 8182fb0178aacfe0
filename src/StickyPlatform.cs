/*
 * When a PlayerController enters the trigger, it stops in place with its direction cleared, then
 * onPress fires; other colliders are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class StickyPlatform : MonoBehaviour {
    [SerializeField] private UnityEvent onPress;
    
    void Start() {
        
    }

    private void OnTriggerEnter(Collider other) {
        var player = other.GetComponent<PlayerController>();
        if(player == null) {
            return;
        }
        
        player.Stop();
        onPress.Invoke();
    }
}
