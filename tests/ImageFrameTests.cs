/*
 * Tests the picture frame in the showroom scene. The constructor finds the frame, its renderer's
 * material, its handle child and the brand panel, then clicks the frame's front, so every test
 * starts with the handle selected. The tests pan, scale and turn the picture through the transform
 * gizmo, load a picture file with Ctrl+Enter, clear it with Delete, and watch the brand panel
 * slide in and out.
 */
using System;
using System.IO;
using RLD;
using UnityEngine;
using Xunit;

public class ImageFrameTests : SceneTest
{
    readonly ImageFrame frame;
    readonly Material material;
    readonly Transform handle;
    readonly BrandPanel brand;
    static readonly Vector3 FrameFront = new Vector3(-2, 1, -0.01f);

    public ImageFrameTests() : base(Scenes.Showroom)
    {
        frame = Find<ImageFrame>();
        material = frame.GetComponent<Renderer>().material;
        handle = frame.GetComponentInChildren<ImageHandle>().transform;
        brand = Find<BrandPanel>();
        Click(FrameFront);
    }

    static void Drag(GizmoDragChannel channel, Vector3 amount)
    {
        Find<RTObjectSelection>().TransformGizmo.Drag(channel, amount);
        // One step lets the frame apply the handle's new transform to its material.
        Player.Step();
    }

    [Fact]
    public void GizmoPansAndZoomsThePictureButDoesNotTurnIt()
    {
        Assert.Equal(new[] { handle.gameObject }, Find<RTObjectSelection>().SelectedObjects);
        // The z part of the drag is dropped, so only x moves the handle.
        Drag(GizmoDragChannel.Offset, new Vector3(0.2f, 0, -0.1f));
        Near(new Vector3(0.2f, 0, 0), handle.localPosition);
        Drag(GizmoDragChannel.Scale, Vector3.one);
        Near(new Vector3(2, 2, 1), handle.localScale);
        // Doubling the handle halves the texture scale, and the x offset is 0.1 above the y
        // offset, which is the 0.2 pan times the new 0.5 scale.
        Near(new Vector3(0.5f, 0.5f, 0), material.mainTextureScale);
        Near(new Vector3(0.6f, 0.5f, 0), material.mainTextureOffset);
        Drag(GizmoDragChannel.Rotation, new Vector3(0, 0, 45));
        // The rotation drag leaves the handle unturned.
        Near(Quaternion.identity, handle.localRotation);

        Find<RTObjectSelectionHelper>().ResetImageFrame();
        Player.Step();
        Near(Vector3.zero, handle.localPosition);
        Near(Vector3.one, handle.localScale);
        Near(Vector3.zero, material.mainTextureOffset);
    }

    /// <summary>
    /// The answer is fed to standard input as one line while Ctrl+Return is pressed, and Console.In
    /// is restored afterwards, so the picker reads the path from the console here.
    /// </summary>
    static void ChooseFile(string answer)
    {
        TextReader stdin = Console.In;
        Console.SetIn(new StringReader(answer + "\n"));
        Input.SetKey(KeyCode.LeftControl, true);
        Press(KeyCode.Return);
        Input.SetKey(KeyCode.LeftControl, false);
        Console.SetIn(stdin);
    }

    [Fact]
    public void CtrlEnterLoadsTheChosenPictureAndCancelChangesNothing()
    {
        string path = Path.Combine(Path.GetTempPath(), "frame-test.png");
        File.WriteAllBytes(path, new Texture2D(3, 2).EncodeToPNG());
        // An empty answer cancels, and a .txt path that was never written loads nothing, so the
        // frame keeps its empty texture.
        ChooseFile("");
        ChooseFile(Path.ChangeExtension(path, ".txt"));
        Assert.Equal(frame.voidTexture, material.mainTexture);

        ChooseFile(path);
        Assert.Equal((3, 2), (material.mainTexture.width, material.mainTexture.height));
        // The brand panel's sprite shares the frame's new texture.
        Assert.Equal(material.mainTexture, brand.image.sprite.texture);
        File.Delete(path);
    }

    [Fact]
    public void DeleteClearsThePictureAndKeepsTheProduct()
    {
        frame.SetImage(new Texture2D(3, 2));
        Press(KeyCode.Delete);
        Assert.Equal(frame.voidTexture, material.mainTexture);
        Assert.NotNull(Find("Poster"));
    }

    [Fact]
    public void AFrameAtTheSceneRootGetsAHandle()
    {
        // The frame has no parent here; after one step it must have created its own handle child.
        var loose = new GameObject("Loose Frame", typeof(MeshRenderer), typeof(BoxCollider), typeof(ImageFrame));
        Player.Step();
        Assert.NotNull(loose.GetComponentInChildren<ImageHandle>());
    }

    [Fact]
    public void SelectingTheFrameSlidesTheBrandPanelInAndOthersOut()
    {
        Player.Step(30);
        Assert.Equal((Vector2)brand.showPosition, brand.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal("Front", brand.title.text);
        Assert.Equal(frame.voidTexture, brand.image.sprite.texture);

        // A click at another point of the scene moves the panel back to its hide position.
        Click(new Vector3(0, 0.775f, 0));
        Player.Step(30);
        Assert.Equal((Vector2)brand.hidePosition, brand.GetComponent<RectTransform>().anchoredPosition);
    }
}
