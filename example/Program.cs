using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the player: registers the scenes, loads the one named (default: the showroom) and runs
/// the frames asked for (default 300).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : Scenes.Showroom);
        Player.Step(args.Length > 1 ? int.Parse(args[1]) : 300);
        Debug.Log("Ran " + Time.frameCount + " frames of " + SceneManager.GetActiveScene().name);
        return 0;
    }
}
