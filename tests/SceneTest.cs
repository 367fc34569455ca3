/*
 * Base class for the scene tests. Each constructor resets the player, registers the scenes, loads
 * the named scene and steps one frame, so every test starts from a freshly loaded scene. The
 * helpers turn world points into mouse positions, hold keys across frames, capture console output,
 * and compare floats, vectors and rotations within tolerances. Parallel runs are disabled for the
 * whole assembly because Input, Console.Out and the loaded scene are shared by every test in the
 * process.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads one of the example's scenes in a fresh world and drives it as a user would.</summary>
public abstract class SceneTest
{
    protected SceneTest(string scene)
    {
        Player.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Player.Step();
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// The point the main camera projects, including its depth in z, becomes the mouse position.
    /// </summary>
    protected static void Aim(Vector3 world) => Input.mousePosition = Camera.main.WorldToScreenPoint(world);

    /// <summary>Presses and releases a key or mouse button, a frame each.</summary>
    protected static void Press(KeyCode key, int frames = 1)
    {
        Input.SetKey(key, true);
        Player.Step(frames);
        // The key is held for the requested number of frames, and the release gets one more frame,
        // so a default press takes two frames.
        Input.SetKey(key, false);
        Player.Step();
    }

    protected static void Click(Vector3 world)
    {
        Aim(world);
        Press(KeyCode.Mouse0);
    }

    /// <summary>What the action logged.</summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The finally restores the original writer even if the action throws, but in that case the
        // exception propagates and the captured text is not returned.
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    protected static void Near(float expected, float actual, float tolerance = 1e-3f) =>
        Assert.True(Math.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Quaternion.Angle treats q and -q as the same rotation, and failure messages show Euler
    /// angles for readability.
    /// </summary>
    protected static void Near(Quaternion expected, Quaternion actual, float degrees = 0.1f) =>
        Assert.True(Quaternion.Angle(expected, actual) <= degrees, $"expected {expected.eulerAngles}, got {actual.eulerAngles}");
}
