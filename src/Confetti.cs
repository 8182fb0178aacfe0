/*
 * Plays the audio source and both the left and right confetti particle systems together when
 * PlayConfetti is called.
 */
using UnityEngine;

public class Confetti : MonoBehaviour
{
    [SerializeField] private ParticleSystem leftConfetti;
    [SerializeField] private ParticleSystem rightConfetti;
    [SerializeField] private AudioSource audio;

    void Start ()
    {
		
	}

    public void PlayConfetti()
    {
        audio.Play();
        leftConfetti.Play();
        rightConfetti.Play();
    }
}
