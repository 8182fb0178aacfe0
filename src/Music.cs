/*
 * Keeps one music player alive across scene loads: the first Music to wake persists and becomes
 * Instance, while any later copy finds another and destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
    AudioSource source;

    public static Music Instance { get; private set; }

    void Awake()
    {
        var ms = FindObjectsOfType<Music>();
        if (ms.Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        this.source = GetComponent<AudioSource>();

        Instance = this;
        // Ignoring listener volume leaves the stored music setting and SetVolume as the only level
        // controls.
        this.source.ignoreListenerVolume = true;
        // GameManager.Instance must already be set here.
        this.source.volume = GameManager.Instance.data.music;
    }


    public void SetVolume(float volume)
    {
        source.volume = volume;
    }

    public static bool IsReady => Instance != null;
}
