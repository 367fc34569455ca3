/*
 * Loads and unloads scenes additively on top of the first scene, including scenes packed in an
 * asset bundle under streaming assets. It tracks loaded scenes through the scene manager's events
 * so it can refuse to load a scene twice. Every load is announced through the static
 * OnStartLoading event, and inspector actions run on Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.IO;

public class SceneLoader : MonoBehaviour
{
    public static event System.Action<string> OnStartLoading;

    [Tooltip("Akcje do wykonania na starcie")]
    public UnityEvent OnStartActions;

    List<Scene> loadedScenes = new List<Scene>();

    AssetBundle bundle;

    void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    void Start()
    {
        if (OnStartActions != null)
            OnStartActions.Invoke();
    }


    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        loadedScenes.Add(scene);
    }

    void OnSceneUnloaded(Scene scene)
    {
        if (loadedScenes.Contains(scene))
            loadedScenes.Remove(scene);
    }

    public void LoadScene(string sceneName)
    {
        // Listeners are told before the duplicate check, so they also hear about a load that is
        // then refused.
        if (OnStartLoading != null)
            OnStartLoading(sceneName);
        // For a name with no loaded scene, GetSceneByName returns an invalid scene that is not in
        // the list, so loading goes ahead.
        if (loadedScenes.Contains(SceneManager.GetSceneByName(sceneName)))
        {
            Debug.LogWarning("Scene(" + sceneName + ") already loaded");
            return;
        }
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }

    public void UnloadScene(string sceneName)
    {
        // Any exception is caught and ignored, so a name that is unknown or not loaded does
        // nothing.
        try
        {
            SceneManager.UnloadSceneAsync(sceneName);
        }
        catch
        {

        }
    }

    public void UnloadNotFirstScene()
    {
        // Every scene after index 0 is unloaded, and the scene at index 0 stays.
        for (int i = 1; i < SceneManager.sceneCount; i++)
        {
            Debug.LogWarning("UNLOAD: " + SceneManager.GetSceneAt(i).name);
            // Forgotten now, so a scene of the same name can be loaded again before this one goes.
            loadedScenes.Remove(SceneManager.GetSceneAt(i));
            SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i));
        }
    }

    public void ChangeScene(string sceneName)
    {
        UnloadNotFirstScene();
        LoadScene(sceneName);
    }

    public void LoadFirstSceneFromBundle(string bundleName)
    {
        // The previous bundle is let go, keeping what it loaded, so it can be loaded again.
        if (bundle != null)
            bundle.Unload(false);
        try
        {
            bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundleName));
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("LoadBundle(" + bundleName + "): " + e.ToString());
        }

        if (bundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            return;
        }
        string[] scenePaths = bundle.GetAllScenePaths();
        // Only the first scene in the bundle is loaded, and a bundle with no scenes makes this
        // index throw.
        string sceneName = scenePaths[0];

        if (OnStartLoading != null)
            OnStartLoading(sceneName);

        // The load goes by the path taken from the bundle, which stays loaded in the field until
        // the next call.
        SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
    }
}
