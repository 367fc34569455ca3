// Stand-in for UnityEngine.SceneManagement and AssetBundle. The host registers a builder per scene
// name (its build list); a load runs the builder in the next frame, and an unload destroys the roots
// that the scene's builder made. A bundle file is a text file, one scene path a line; a file loads once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int handle { get; internal set; }
        public string name { get; internal set; }
        public bool IsValid() => handle != 0;
        public bool isLoaded { get { int h = handle; return h != 0 && SceneManager.loaded.Any(s => s.handle == h); } }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<Action> pending = new List<Action>();
        static int nextHandle = 1;
        static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Host: adds a scene to the build list.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => loaded[index];
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.name == name);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            string name = Path.GetFileNameWithoutExtension(sceneName);
            pending.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (Scene s in loaded.ToList()) Unload(s);
                var scene = new Scene { handle = nextHandle++, name = name };
                loaded.Add(scene);
                if (mode == LoadSceneMode.Single || !active.IsValid()) active = scene;
                Engine.buildingScene = scene.handle;
                // A name with no builder still gives a loaded, empty scene here; Unity logs an
                // error and loads nothing for a scene that is not in the build list.
                try { if (builders.TryGetValue(name, out Action build)) build(); }
                finally { Engine.buildingScene = 0; }
                op.isDone = true;
                sceneLoaded?.Invoke(scene, mode);
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            pending.Add(() => { if (scene.isLoaded) Unload(scene); op.isDone = true; });
            return op;
        }

        static void Unload(Scene scene)
        {
            foreach (GameObject root in Engine.objects.Where(g => g.transform.parent == null && g.sceneHandle == scene.handle).ToList())
                Object.Destroy(root);
            Engine.FlushDestroys();
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(scene);
        }

        internal static void ProcessPending()
        {
            List<Action> now = pending.ToList();
            pending.Clear();
            foreach (Action a in now) a();
        }

        internal static void Clear()
        {
            builders.Clear(); loaded.Clear(); pending.Clear();
            active = default(Scene);
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
        /// <summary>
        /// Only isDone is kept; Unity's AsyncOperation also has progress, allowSceneActivation and
        /// a completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }

    public class AssetBundle : Object
    {
        static readonly HashSet<string> loadedFiles = new HashSet<string>();
        string[] scenePaths;
        string file;

        static AssetBundle() { Engine.Resetting += loadedFiles.Clear; }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            string file = Path.GetFullPath(path);
            if (!loadedFiles.Add(file))
            {
                Debug.LogError("AssetBundle " + path + " is already loaded");
                return null;
            }
            return new AssetBundle { name = Path.GetFileName(path), file = file, scenePaths = File.ReadAllLines(path).Where(l => l.Trim() != "").ToArray() };
        }

        public string[] GetAllScenePaths() => scenePaths.ToArray();

        /// <summary>Frees the file for another load; scenes already loaded from it stay.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            // unloadAllLoadedObjects is ignored; in Unity, true also destroys the objects loaded
            // from the bundle.
            loadedFiles.Remove(file);
            destroyed = true;
        }
    }
}
