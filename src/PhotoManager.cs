/*
 * Saves a still from a chosen camera to a named folder on the desktop. CapturePhoto restarts a
 * coroutine that waits for the end of the frame and renders the camera into a temporary render
 * texture of photoSize. It then reads the pixels back, encodes them as PNG or JPG and writes them
 * under a timestamped name. OnSaving is raised just before the write and OnFinish once the file
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.IO;

public class PhotoManager : MonoBehaviour
{
    public Camera photoCamera;
    public UnityEvent OnSaving;
    public UnityEvent OnFinish;


    public Vector2 photoSize = new Vector2(1920f, 1080f);
    public ImageType imageType = ImageType.jpg;
    [Range(1, 100)]
    public int jpgQuality = 90;

    public enum ImageType
    {
        png,
        jpg
    }

    public void CapturePhoto()
    {
        // A second call cancels a capture still in progress, so only the latest one runs.
        StopAllCoroutines();
        StartCoroutine(DoPhoto());
    }

    IEnumerator DoPhoto()
    {
        yield return new WaitForEndOfFrame();

        int width = (int)photoSize.x;
        int height = (int)photoSize.y;

        Camera camera = photoCamera;
        RenderTexture rt = new RenderTexture(width, height, 24);
        camera.targetTexture = rt;
        camera.Render();

        RenderTexture.active = rt;
        // RGB24 drops alpha. ReadPixels copies from the active render texture set just above.
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenShot.Apply();

        byte[] bytes;

        if (imageType == ImageType.png)
            bytes = screenShot.EncodeToPNG();
        else
            bytes = screenShot.EncodeToJPG(jpgQuality);

        string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify), "Mellavio");
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        OnSaving.Invoke();
        string filename = "Mellavio-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + "." + imageType.ToString();
        string path = Path.Combine(folderPath, filename);
        File.WriteAllBytes(path, bytes);
        Debug.Log("PHOTO(" + path + ")");

        // The camera target and the active texture are cleared before the temporaries are
        // destroyed, so the camera draws to the screen again.
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        Destroy(screenShot);

        while (!File.Exists(path))
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        Debug.Log("Photo Finish");
        OnFinish.Invoke();
    }
}
