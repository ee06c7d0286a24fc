using UnityEngine;

/// <summary>
/// The start: does the host's part and no more. It registers the scene builders, builds the first
/// scene and runs the frames in real time until the game quits. Off a genuine Android package the
/// anti-tamper check (HackCheck) refuses, shows its warning and quits after 5 seconds; that is the
/// correct result here.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        PlayerLoop.LoadScene(Scenes.LogoScene);
        PlayerLoop.Run();
    }
}
