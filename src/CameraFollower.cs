using UnityEngine;

/// <summary>
/// Sits on the main camera and keeps the offset from the player that it starts with, while its
/// type is on.
/// </summary>
public class CameraFollower : MonoBehaviour
{
    private Transform target;
    [SerializeField]
    private bool usingType = true;

    private Vector3 offset;

    /// <summary>
    /// Follows the player found in the scene.
    /// </summary>
    void Start()
    {
        target = FindObjectOfType<PlayerController>().transform;
        offset = transform.position - target.position;
    }

    void LateUpdate()
    {
        if (usingType)
            transform.position = target.position + offset;
    }

    public void SetUsingType(bool type)
    {
        usingType = type;
    }
}
