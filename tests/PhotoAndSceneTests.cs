/*
 * Exercises photo capture and scene loading in the showroom scene. The photo test points HOME at a
 * new temporary directory so each capture lands in a folder it can inspect. It checks that
 * OnSaving runs before the file exists and OnFinish one frame later, then decodes a JPEG and a PNG
 * written at a custom size. The scene tests count tagged objects by name after each loader call,
 * with two frames stepped before each count.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PhotoAndSceneTests : SceneTest
{
    public PhotoAndSceneTests() : base(Scenes.Showroom) { }

    [Fact]
    public void CapturePhotoWritesADecodablePhotoIntoTheDesktopFolder()
    {
        string home = Path.Combine(Path.GetTempPath(), "photo-home-" + Guid.NewGuid().ToString("N"));
        // The previous HOME value is kept so the finally block can restore it even when an
        // assertion fails.
        string oldHome = Environment.GetEnvironmentVariable("HOME");
        Environment.SetEnvironmentVariable("HOME", home);
        try
        {
            string folder = Path.Combine(home, "Desktop", "Mellavio");
            var photo = Find<PhotoManager>();
            bool savedBeforeWrite = false, finishedAfterWrite = false;
            // Each listener records the folder's file count at the moment it runs: zero during
            // OnSaving and one at OnFinish.
            photo.OnSaving.AddListener(() => savedBeforeWrite = Directory.GetFiles(folder).Length == 0);
            photo.OnFinish.AddListener(() => finishedAfterWrite = Directory.GetFiles(folder).Length == 1);

            photo.CapturePhoto();
            Player.Step();
            Assert.True(savedBeforeWrite);
            // After one frame OnFinish has not yet seen the file, so the write completes on the
            // second frame.
            Assert.False(finishedAfterWrite);
            Player.Step();
            Assert.True(finishedAfterWrite);

            string file = Directory.GetFiles(folder).Single();
            Assert.Matches(@"Mellavio-\d{8}-\d{6}\.jpg$", file);
            var image = new Texture2D(2, 2);
            Assert.True(image.LoadImage(File.ReadAllBytes(file)));
            Assert.Equal((1920, 1080), (image.width, image.height));

            photo.imageType = PhotoManager.ImageType.png;
            photo.photoSize = new Vector2(64, 32);
            photo.CapturePhoto();
            Player.Step(2);
            // The image is decoded as RGBA, so Data[3] is the first pixel's alpha; 255 means fully
            // opaque.
            var png = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(Directory.GetFiles(folder, "*.png").Single()), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Assert.Equal((64, 32, 255), (png.Width, png.Height, (int)png.Data[3]));
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            // Deletes the whole temporary tree, including the folder the captures were written to.
            Directory.Delete(home, true);
        }
    }

    /// <summary>
    /// Only objects tagged MellavioObject are counted, so untagged objects with the same name are
    /// ignored.
    /// </summary>
    static int Count(string name) => GameObject.FindGameObjectsWithTag("MellavioObject").Count(g => g.name == name);

    [Fact]
    public void SceneLoaderLoadsUnloadsAndSwapsScenes()
    {
        var loader = Find<SceneLoader>();
        // The Lamp appears only two frames after construction, so it comes from a scene that is
        // still loading when the constructor returns.
        Assert.Equal(0, Count("Lamp"));
        Player.Step(2);
        Assert.Equal(1, Count("Lamp"));

        Assert.Contains("already loaded", Logged(() => loader.LoadScene(Scenes.Second)));
        // Unloading a scene name that isn't loaded must leave the Lamp and both loaded scenes in
        // place.
        loader.UnloadScene("Nowhere");
        Player.Step(2);
        Assert.Equal((1, 2), (Count("Lamp"), SceneManager.sceneCount));

        loader.ChangeScene(Scenes.Third);
        Player.Step(2);
        Assert.Equal((0, 1), (Count("Lamp"), Count("Sofa")));
        // Calling ChangeScene again with the scene already shown must not duplicate it: one Sofa
        // and still two scenes.
        loader.ChangeScene(Scenes.Third);
        Player.Step(2);
        Assert.Equal((1, 2), (Count("Sofa"), SceneManager.sceneCount));

        loader.LoadScene(Scenes.Second);
        Player.Step(2);
        loader.UnloadScene(Scenes.Second);
        Player.Step(2);
        Assert.Equal((0, 1), (Count("Lamp"), Count("Sofa")));

        loader.LoadScene(Scenes.Second);
        Player.Step(2);
        // This leaves only the first scene loaded, and its Table survives.
        loader.UnloadNotFirstScene();
        Player.Step(2);
        Assert.Equal((0, 0, 1), (Count("Lamp"), Count("Sofa"), SceneManager.sceneCount));
        Assert.NotNull(Find("Table"));
    }

    [Fact]
    public void LoaderLoadsTheFirstSceneOfABundle()
    {
        var loader = Find<SceneLoader>();
        Assert.Contains("Failed to load AssetBundle!", Logged(() => loader.LoadFirstSceneFromBundle("missing.bundle")));
        loader.LoadFirstSceneFromBundle("showroom.bundle");
        Player.Step(2);
        Assert.Equal(1, Count("Sofa"));
        // Unlike LoadScene, loading from a bundle a second time adds another copy, giving two
        // sofas.
        loader.LoadFirstSceneFromBundle("showroom.bundle");
        Player.Step(2);
        Assert.Equal(2, Count("Sofa"));
    }
}
