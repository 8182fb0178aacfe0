/*
 * Saves a numbered PNG screenshot each time P is pressed.
 */
using UnityEngine;

public class Screenshoter : MonoBehaviour
{
    int i = 0;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            ScreenCapture.CaptureScreenshot("screenshot" + i++ + ".png");
        }
    }
}
