using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotShareManager : MonoBehaviour {
    public static ScreenshotShareManager instance;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Captures the finished frame to a file, then hands the file and the text to the share sheet.
    /// </summary>
    public IEnumerator share(string text) {
        yield return new WaitForEndOfFrame();
        string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
        ScreenCapture.CaptureScreenshot(path);
        ShareSheet.Share(text, path);
    }
}
