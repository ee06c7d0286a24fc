// Stand-in for the Unity engine: the UnityEngine.Assertions namespace (the game only imports it).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
