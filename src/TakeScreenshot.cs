/*
 * Saves a screenshot when K is pressed, counting up until it finds a screenshotN.png name that
 * does not already exist.
 */
using System.IO;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
    int screenshotCount;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            string filename;
            do
            {
                screenshotCount++;
                filename = "screenshot" + screenshotCount + ".png";
            }
            while (File.Exists(filename));
            ScreenCapture.CaptureScreenshot(filename);
        }
    }
}
