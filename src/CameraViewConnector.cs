/*
 * Passes a boolean view choice to the CameraFollower on the main camera, so a UI event can switch
 * its mode.
 */
using UnityEngine;

public class CameraViewConnector : MonoBehaviour
{
    public void SetType(bool type)
    {
        Camera.main.GetComponent<CameraFollower>().SetUsingType(type);
    }
}
