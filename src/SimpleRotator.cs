/*
 * Spins the object about Y at speed degrees per second.
 */
using UnityEngine;

public class SimpleRotator : MonoBehaviour
{
    public float speed = 10.0f;

    void Start()
    {
    }

    void Update()
    {
        transform.Rotate(new Vector3(0.0f, Time.deltaTime * speed, 0.0f));
    }
}
