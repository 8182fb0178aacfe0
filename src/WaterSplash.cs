/*
 * When something enters the box trigger, this moves the particle effect to the box's point nearest
 * that object and plays the sound and the particles.
 */
using UnityEngine;

public class WaterSplash : MonoBehaviour
{
    public ParticleSystem splash;
    public AudioSource source;

    BoxCollider coll;

    void Awake()
    {
        coll = GetComponent<BoxCollider>();
    }

    void OnTriggerEnter(Collider other)
    {
        splash.transform.position = coll.ClosestPoint(other.transform.position);
        source.Play();
        splash.Play();
    }
}
