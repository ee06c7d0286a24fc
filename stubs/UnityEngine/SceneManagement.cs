// Stand-in for the Unity engine: the UnityEngine.SceneManagement namespace (the game only imports it;
// scenes are built through PlayerLoop and Application.LoadLevelAsync).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
