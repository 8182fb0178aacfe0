/*
 * Keeps the most recently awakened Sound in a static property, and sets global volume through
 * AudioListener.volume.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public static Sound Instance {
        get;
        private set;
    }
    
    public static bool IsReady {
        get { return Instance != null; }
    }

    private void Awake() {
        Instance = this;
    }

    public void SetVolume(float volume) {
        AudioListener.volume = volume;
    }
}
