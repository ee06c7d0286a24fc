using UnityEngine;
using UnityEngine.UI;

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

        // No renderer stands in here: the texts on the screen when the game quit are printed.
        foreach (string canvas in new[] { "/LoadingCanvas", "/Canvas" })
        {
            GameObject root = GameObject.Find(canvas);
            if (root == null)
            {
                continue;
            }
            foreach (Text text in root.transform.GetComponentsInChildren<Text>())
            {
                System.Console.WriteLine("[Screen] " + text.text);
            }
        }
    }
}
