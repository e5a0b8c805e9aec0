/*
 * Cheat-only tool: F5 saves a screenshot without the UI canvas and F6 toggles that canvas. When
 * cheats are off the component disables itself in OnEnable, so Update never polls keys.
 */
using System.Collections;
using System.IO;
using Belmera.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Screenshoter : MonoBehaviour
{
    private Canvas canvas;
    private void OnEnable()
    {
        if (!Cheats.Enabled)
        {
            enabled = false;
            return;
        }
        canvas = GetComponent<Canvas>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            TakePicture();
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            SwitchUI();
        }
    }

    private void SwitchUI()
    {
        canvas.enabled = !canvas.enabled;
    }

    private void TakePicture()
    {
        StartCoroutine(CaptureScreenshot());
    }

    IEnumerator CaptureScreenshot()
    {
        canvas.enabled = false;
        // Waiting for the end of the frame lets the frame render without the canvas before the
        // pixels are read.
        yield return new WaitForEndOfFrame();
        string path = $"{Application.streamingAssetsPath}/Screenshots/{SceneManager.GetActiveScene().name}_{Screen.width}x{Screen.height}.png";
        Texture2D texture2D = new Texture2D(Screen.width, Screen.height);
        texture2D.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture2D.Apply();
        var bytes = texture2D.EncodeToPNG();
        Destroy(texture2D);
        try
        {
            // The file name holds only the scene and resolution, so repeated shots overwrite one
            // file; the canvas is re-enabled even if writing throws, and also when F6 had hidden
            // it.
            File.WriteAllBytes(path, bytes);
        }
        finally
        {
            canvas.enabled = true;
        }
    }
}
