/*
 * Extension methods that play an AudioSource at the volume in GameManager.Instance.data: sounds
 * with a chosen pitch, or music.
 */
using UnityEngine;

public static class AudioExtentions
{
    public static void Play(this AudioSource audioSource, float pitch)
    {
        audioSource.volume = GameManager.Instance.data.sounds;
        audioSource.pitch = pitch;
        audioSource.Play();
    }

    public static void PlayAsMusic(this AudioSource audioSource)
    {
        audioSource.volume = GameManager.Instance.data.music;
        audioSource.Play();
    }
}
