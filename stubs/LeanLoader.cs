// Stand-in for the image loader LeanLoader/LLOptions: reads the file and decodes it into a Texture2D,
// then hands it to the onLoad callback; a file that cannot be read or decoded is logged.
using System;
using System.IO;
using UnityEngine;

public class LLOptions
{
    internal Action<Texture2D> onLoad;
    internal bool useCacheAsBackup;

    public LLOptions setOnLoad(Action<Texture2D> onLoad) { this.onLoad = onLoad; return this; }
    public LLOptions setUseCacheAsBackup(bool useCache) { useCacheAsBackup = useCache; return this; }
}

public static class LeanLoader
{
    public static void load(string path, LLOptions options)
    {
        var tex = new Texture2D(2, 2);
        if (!File.Exists(path) || !tex.LoadImage(File.ReadAllBytes(path)))
        {
            Debug.LogError("LeanLoader: cannot load " + path);
            return;
        }
        tex.name = Path.GetFileName(path);
        options.onLoad?.Invoke(tex);
    }
}
