/*
 * A collectible that spins forever and can bob down and up. It registers with Messenger on Awake.
 * On trigger entry it plays its particles and sound, shrinks to zero, disables its collider and
 * destroys itself.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Diamond : MonoBehaviour
{
    [SerializeField] private float rotationTime;
    [SerializeField] private ParticleSystem collectionParticle;
    [SerializeField] private AudioSource    sound;

    [Header("Offset flying")]
    [SerializeField] private bool offsetFlying;
    [SerializeField] private Ease offsetEase;
    [SerializeField] private float offsetFlyingY = 5;
    [SerializeField] private float offsetFlyingTime = 0.1f;

    void Awake()
    {
        Messenger.RegisterAll(this);
    }

    void Start()
    {
        if (offsetFlying)
        {
            // Moves down by offsetFlyingY and back up, each leg taking offsetFlyingTime, looping
            // endlessly; blendable moves combine with the rotation below.
            DOTween.Sequence().Append(transform.DOBlendableLocalMoveBy(new Vector3(0, -offsetFlyingY), offsetFlyingTime).SetEase(offsetEase)).Append(transform.DOBlendableLocalMoveBy(new Vector3(0, offsetFlyingY), offsetFlyingTime).SetEase(offsetEase)).SetLoops(-1);
        }
        transform.DOBlendableLocalRotateBy(new Vector3(0, 359), rotationTime, RotateMode.LocalAxisAdd).SetLoops(-1);
    }

    void OnTriggerEnter(Collider other)
    {
        collectionParticle.Play();
        transform.DOScale(Vector3.zero, 0.1f);
        sound.Play();
        // With the collider disabled, a second pickup can't fire during the 5 seconds before the
        // object is destroyed.
        GetComponent<Collider>().enabled = false;
        Destroy(gameObject, 5);
    }
}
